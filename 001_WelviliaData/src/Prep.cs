using Microsoft.ML;
using Microsoft.ML.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Welvilia.Data.Model;
using Welvilia.Data.Persistence.Model;

namespace Welvilia.Data
{
    /// <summary>
    /// Turns review text into fixed-length word-index sequences and ratings into one-hot label
    /// vectors, reusing one vocabulary built when the object is constructed.
    /// </summary>
    public class Prep
    {
        MLContext _mlContext;

        /// <summary>
        /// Dictionary mapping <value,index+1>
        /// The index 0 is reserved to padding value.
        /// So, index of value = index of dictionary + 1
        /// </summary>
        Dictionary<string, int> _dictionary;
        int _maxSequenceLenght;
        string _dataPath = @"C:\Data\Projects\Pridevex\Book\Welvilia\Welvilia.Data\Output\";

        /// <summary>
        /// The vocabulary is read from the database here, so constructing this class opens a
        /// database connection and loads every review text.
        /// </summary>
        public Prep(int maxSentenceLength)
        {
            _mlContext = new MLContext();
            _dictionary = BuildDictionary(); // Dizionario parole
            this._maxSequenceLenght = maxSentenceLength; // Dimensione limite sequenza (lunghezza frasi)
        }



        public IDataView TransformLiveData(string toAnalyze)
        {
            // Punctuation is stripped and text lowercased exactly as in BuildDictionary, otherwise
            // words would miss their dictionary keys.
            var predictionFeatures = new[]
            {
                new Prediction_Input(){Sentiment_Text=Regex.Replace(toAnalyze, @"[^\w\s]",string.Empty).ToLower().Trim() }
            };

            IDataView dataview = _mlContext.Data.LoadFromEnumerable(predictionFeatures);
            return MapToDictionary(dataview, this._dictionary, this._maxSequenceLenght); // Da testo a dizionario con numeri
        }


        public IDataView TransformTrainingData(bool test = false)
        {
            using (MLDBContext context = new MLDBContext())
            {

                // Cleaning uses Regex, which cannot be translated to SQL, so ToList pulls the rows
                // first and the cleanup runs in memory.
                var rawReview = context.Predictions.Where(c => c.Test == test).OrderBy(c => c.Id)
                    .Select(c => new Prediction_Input { Sentiment_Text = Regex.Replace(c.RawText, @"[^\w\s]", string.Empty).ToLower().Trim() }).ToList();


                // Cancella i record troppo lunghi o troppo corti
                rawReview = rawReview.Where(c => c.Sentiment_Text.Split(" ").Count() <= _maxSequenceLenght * 3 && c.Sentiment_Text.Split(" ").Count() >= 4 ).ToList();

                var predictionFeatures = rawReview.ToArray();


                IDataView dataview = _mlContext.Data.LoadFromEnumerable(predictionFeatures);
                return MapToDictionary(dataview, this._dictionary, this._maxSequenceLenght); // Da testo a dizionario con numeri
            }
        }


        /// <summary>
        /// Rows are ordered and filtered exactly as in TransformTrainingData so the i-th label matches
        /// the i-th feature row.
        /// </summary>
        public IDataView GetLables(bool test = false)
        {
            using (MLDBContext context = new MLDBContext())
            {
                var rawReview = context.Predictions.Where(c => c.Test == test).OrderBy(c => c.Id).ToList();

                // Cancella i record troppo lunghi o troppo corti
                rawReview = rawReview.Select(c => new { c, count = Regex.Replace(c.RawText, @"[^\w\s]", string.Empty).ToLower().Trim().Split(" ").Count() })
                    .Where(c => c.count <= _maxSequenceLenght * 3 && c.count >= 4)
                    .Select(c => c.c).ToList();




                // Sentiment runs from 1 to 10 and becomes a one-hot vector of 10; rating 7 gives a
                // 1 at index 6. A value outside 1..10 throws.
                var list = rawReview.Select(c => new OutputScores { Prediction = Data.Services.Extensions.DummyArray(10, 0, 1, c.Sentiment-1) }).ToList();

                IDataView dataview = _mlContext.Data.LoadFromEnumerable(list);
                return dataview;
            }
        }


        /// <summary>
        /// Build dictionary from DB. 
        /// The key is the value to map.
        /// The value is the index plus 1, because index 0 is reserved to padding value.
        /// </summary>
        Dictionary<string, int> BuildDictionary() // Usa il db delle frasi per creare dizionario con parole
        {

            using (MLDBContext context = new MLDBContext())
            {
                // Words are split on single spaces, so runs of spaces produce empty-string tokens
                // that can enter the vocabulary.
                string s = string.Join(" ", context.Reviews.Select(c => c.RawText).ToArray());
                s = Regex.Replace(s, @"[^\w\s]", string.Empty).ToLower().Trim();

                // Keeps the 10000 most frequent words; ties keep whatever order the grouping
                // yields.
                var words = s.Split(" ")
                    .GroupBy(x => x)
                    .Select(x => new { Word = x.Key, Count = x.Count() })
                    .OrderByDescending(x => x.Count).Take(10000)
                    .Select(x => x.Word).ToArray()
                    .Distinct().ToArray();

                // Indices start at 1 so that 0 stays free for padding and unknown words.
                return words
        .Select((value, index) => new { value, index })
        .ToDictionary(pair => pair.value, pair => pair.index + 1);
            }



        }

        /// <summary>
        /// Map dataset to the dictionary ignoring words that are not contained within the dictionary
        /// A custom mapping transformer then resizes the mapped features to the proper array dimension.
        /// </summary>
        IDataView MapToDictionary(IDataView data, Dictionary<string, int> dictionary, int maxSentenceLength)
        {
            // Copies the text and resizes the mapped features to the fixed sentence length
            Action<Prediction_Input, IntermediateFeatures> mapAction =
                                    (i, j) =>
                                    {
                                        j.Sentiment_Text = i.Sentiment_Text;

                                        // Array.Resize truncates longer sequences and pads shorter
                                        // ones with 0, the reserved padding index.
                                        int[] backup = i.VariableLengthFeatures;

                                        Array.Resize(ref backup, maxSentenceLength);
                                        j.Features = backup;
                                    };

            // The tokenizer splits on spaces; tokens without a dictionary entry map to 0, the
            // padding value.
            var text_to_array = _mlContext.Transforms.Text.TokenizeIntoWords("TokenizedWords", "Sentiment_Text").
                Append(_mlContext.Transforms.Conversion.MapValue("VariableLengthFeatures", dictionary, "TokenizedWords"));

            // The contract name "Resize" identifies this custom mapping; loading a saved pipeline
            // needs a factory registered under the same name.
            var pipeline = text_to_array.Append(_mlContext.Transforms.CustomMapping(mapAction, "Resize")); // To pad sequence


            IDataView dataview = pipeline.Fit(data).Transform(data);
            return dataview;
        }






    }
}
