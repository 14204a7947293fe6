/*
 * Integration tests write review text files into a throwaway folder and import them into a new
 * SQLite database. They then check the stored rows, the failure path, the feature vectors built by
 * Prep and the CSV exports. File names follow id_rating, so 4_10.txt carries rating 10.
 * NewReviewFolder must run before any MLDBContext is created, because it sets the variable that
 * names the database.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.ML;
using Welvilia.Data.Model;
using Welvilia.Data.Persistence.Model;
using Welvilia.Data.Services;
using Xunit;

namespace Welvilia.Data.Tests
{
    /// <summary>
    /// Each test imports review files into a fresh SQLite database named by MLDB_SQLITE, so the
    /// tests of this class run one after another.
    /// </summary>
    public class ReviewDataTests
    {
        static string NewReviewFolder()
        {
            // The Guid keeps each test's folder and database apart from those of every other run.
            var folder = Path.Combine(Path.GetTempPath(), "welvilia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "train"));
            Directory.CreateDirectory(Path.Combine(folder, "test"));
            Environment.SetEnvironmentVariable("MLDB_SQLITE", "Data Source=" + Path.Combine(folder, "ml.db"));
            using (var context = new MLDBContext())
            {
                // Runs the schema script from the test output folder against the new, empty
                // database file.
                context.Database.ExecuteSqlRaw(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ML.sqlite.sql")));
            }
            return folder;
        }

        /// <summary>
        /// Arguments come in pairs of a path relative to the folder and its text, such as
        /// "train/1_8.txt" followed by its content. An odd count throws at i + 1.
        /// </summary>
        static string ImportReviews(params string[] pathsAndTexts)
        {
            var folder = NewReviewFolder();
            for (int i = 0; i < pathsAndTexts.Length; i += 2)
                File.WriteAllText(Path.Combine(folder, pathsAndTexts[i]), pathsAndTexts[i + 1]);

            var importer = new Importer(folder);
            Assert.True(importer.ImportFiles("train", "txt", false));
            Assert.True(importer.ImportFiles("test", "txt", true));
            return folder;
        }

        [Fact]
        public void ImportFillsPredictionsWithNameRatingAndSetAndSkipsEmptyFiles()
        {
            // Expected results: rating 8 comes from 1_8.txt, the text is cut at the tab, the empty
            // 3_5.txt produces no row, and only the file from the test folder is marked Test.
            ImportReviews(
                "train/1_8.txt", "A fine film.\tsecond column",
                "train/2_3.txt", "Not for me.",
                "train/3_5.txt", "",
                "test/4_10.txt", "Best of the year.");

            using (var context = new MLDBContext())
            {
                // Ordering by Id follows import order. Anonymous objects compare by value, so
                // Assert.Equal checks all three fields of each row.
                var rows = context.Predictions.OrderBy(p => p.Id).Select(p => new { p.RawText, p.Sentiment, p.Test }).ToList();
                Assert.Equal(new[] { new { RawText = "A fine film.", Sentiment = 8, Test = false }, new { RawText = "Not for me.", Sentiment = 3, Test = false }, new { RawText = "Best of the year.", Sentiment = 10, Test = true } }, rows);
            }
        }

        [Fact]
        public void ImportOfAFileNamedWithoutRatingFailsPrintsWhyAndKeepsNoReview()
        {
            // Files of a folder are listed before those of its subfolders.
            var folder = NewReviewFolder();
            File.WriteAllText(Path.Combine(folder, "train", "1_8.txt"), "A fine film.");
            Directory.CreateDirectory(Path.Combine(folder, "train", "more"));
            File.WriteAllText(Path.Combine(folder, "train", "more", "unrated.txt"), "No rating in the name.");
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);

            // The second file has no rating after an underscore. The import returns false and
            // prints the exception, and the valid first file is not kept either.
            Assert.False(new Importer(folder).ImportFiles("train", "txt", false));
            Console.SetOut(console);
            Assert.Contains("IndexOutOfRangeException", output.ToString());
            using (var context = new MLDBContext())
            {
                Assert.Empty(context.Reviews);
            }
        }

        [Fact]
        public void LiveTextMapsToVocabularyIndicesPaddedToMaxLength()
        {
            ImportReviews(
                "train/1_9.txt", "Great, great movie!",
                "train/2_2.txt", "A dull movie with a dull plot.",
                "test/3_6.txt", "Great acting but a great story.");

            var prep = new Prep(IntermediateFeatures.MaxSentenceLength);
            var features = new MLContext().Data.CreateEnumerable<IntermediateFeatures>(prep.TransformLiveData("GREAT zebra movie"), false).Single().Features;

            // "great" is the most frequent word; "zebra" has no index and takes the padding value.
            Assert.Equal(100, features.Length);
            // Worked example: "GREAT" matches "great" at index 1 despite its case, "zebra" becomes
            // 0, "movie" gets some nonzero index, and the remaining 97 slots are padding 0.
            Assert.Equal(new[] { 1, 0 }, features.Take(2));
            Assert.NotEqual(0, features[2]);
            Assert.All(features.Skip(3), f => Assert.Equal(0, f));
        }

        [Fact]
        public void ExportLeavesOutShortReviewsAndKeepsLabelsInFeatureOrder()
        {
            // Three training reviews go in, but only two feature lines are expected, because "Too
            // short." is left out.
            var folder = ImportReviews(
                "train/1_2.txt", "A dull movie with a dull plot.",
                "train/2_1.txt", "Too short.",
                "train/3_9.txt", "Great great great movie.",
                "test/4_6.txt", "Great acting but a long story.");

            var prep = new Prep(IntermediateFeatures.MaxSentenceLength);
            var exporter = new Exporter(folder);
            var features = File.ReadAllLines(exporter.ExportData(prep.TransformTrainingData(false), "training.csv"));
            var labels = File.ReadAllLines(exporter.ExportLabels(prep.GetLables(false), "training_labels.csv"));
            var testLabels = File.ReadAllLines(exporter.ExportLabels(prep.GetLables(true), "test_labels.csv"));

            Assert.Equal(2, features.Length);
            Assert.All(features, line => Assert.Equal(100, line.Split('|').Length));
            // Row order is not fixed, so the test first finds the row that starts with three 1s,
            // since "great" has index 1. The other row is then at 1 - great.
            int great = Array.FindIndex(features, line => line.StartsWith("1|1|1|"));
            // Labels are one-hot over ten ratings, with the 1 at rating minus one: 9 gives index
            // 8, 2 gives index 1, and the test review's 6 gives index 5.
            Assert.Equal("0,0,0,0,0,0,0,0,1,0", labels[great]);
            Assert.Equal("0,1,0,0,0,0,0,0,0,0", labels[1 - great]);
            Assert.Equal(new[] { "0,0,0,0,0,1,0,0,0,0" }, testLabels);
        }
    }
}
