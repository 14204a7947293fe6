/*
 * Builds training and test sets through Prep, then writes each set's data and labels to four CSV
 * files with Exporter, printing what each export call returns.
 */
using Microsoft.ML;
using Welvilia.Data;
using Welvilia.Data.Model;
using Welvilia.Data.Services;
using System;

namespace Welvilia.DataTransform
{
    class Program
    {
        static void Main(string[] args)
        {
            MLContext mlContext = new MLContext();

            Importer importer = new Importer("C:\\Data\\Projects\\Example\\Book\\Welvilia\\Welvilia.DataTransform");
            Exporter exporter = new Exporter("C:\\Data\\Projects\\Example\\Book\\Welvilia\\Welvilia.DataTransform\\OutputData");
            // Prep is sized by IntermediateFeatures.MaxSentenceLength.
            Data.Prep prep = new Data.Prep(IntermediateFeatures.MaxSentenceLength);
            
            // The flag picks the set: output from false goes to training.csv and output from true
            // to test.csv, and GetLables below uses the same pairing.
            var input_training = prep.TransformTrainingData(false);
            var input_test = prep.TransformTrainingData(true);

            //Write the training data to file
            Console.WriteLine(exporter.ExportData(input_training, "training.csv"));
            Console.WriteLine(exporter.ExportData(input_test, "test.csv"));

            var input_lables = prep.GetLables(false);
            var test_lables = prep.GetLables(true);

            //Write the control files for training and test lables
            Console.WriteLine(exporter.ExportLabels(input_lables, "training_labels.csv"));
            Console.WriteLine(exporter.ExportLabels(test_lables, "test_labels.csv"));

            // Waits for a key so the console stays open and the printed export results can be
            // read.
            Console.ReadKey();
        }
    }
}
