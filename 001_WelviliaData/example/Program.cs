using Microsoft.ML;
using Welvilia.Data.Model;
using Welvilia.Data.Services;
using System;
using System.Linq;

namespace Welvilia.Data.Example
{
    /// <summary>
    /// Usage: Welvilia.Data.Example FOLDER TEXT
    /// FOLDER holds the review folders train/ and test/; TEXT is turned into its features.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            MLContext mlContext = new MLContext();

            Importer importer = new Importer(args[0]);
            Console.WriteLine("train imported: " + importer.ImportFiles("train", "txt", false));
            Console.WriteLine("test imported: " + importer.ImportFiles("test", "txt", true));

            Prep prep = new Prep(IntermediateFeatures.MaxSentenceLength);
            var features = mlContext.Data.CreateEnumerable<IntermediateFeatures>(prep.TransformLiveData(args[1]), false).First();
            Console.WriteLine(string.Join<int>('|', features.Features));
        }
    }
}
