using System;
using Microsoft.ML;
using Microsoft.ML.Data;

namespace TaxiFair.Trainer
{
    /// <summary>
    /// Console output of transformed rows and regression metrics.
    /// </summary>
    public static class ConsoleHelper
    {
        public static void PrintRegressionMetrics(string name, RegressionMetrics metrics)
        {
            Console.WriteLine($"*************************************************");
            Console.WriteLine($"*       Metrics for {name} regression model");
            Console.WriteLine($"*------------------------------------------------");
            Console.WriteLine($"*       R-squared:     {metrics.RSquared:0.###}");
            Console.WriteLine($"*       Absolute loss: {metrics.MeanAbsoluteError:0.##}");
            Console.WriteLine($"*       Squared loss:  {metrics.MeanSquaredError:0.##}");
            Console.WriteLine($"*       RMS loss:      {metrics.RootMeanSquaredError:0.##}");
            Console.WriteLine($"*************************************************");
        }

        /// <summary>
        /// Fits the pipeline on the data and prints the first rows it yields, each column's name
        /// and value.
        /// </summary>
        public static void PeekDataViewInConsole(MLContext mlContext, IDataView dataView, IEstimator<ITransformer> pipeline, int numberOfRows)
        {
            Console.WriteLine($"===== Peek data in DataView: showing {numberOfRows} rows with the columns =====");

            var transformedData = pipeline.Fit(dataView).Transform(dataView);
            var preview = transformedData.Preview(maxRows: numberOfRows);

            foreach (var row in preview.RowView)
            {
                var lineToPrint = "Row--> ";
                // Columns that a later step replaced under the same name are hidden; only the
                // current ones are printed.
                for (int i = 0; i < row.Values.Length; i++)
                {
                    if (!preview.Schema[i].IsHidden)
                        lineToPrint += $"| {row.Values[i].Key}:{FormatValue(row.Values[i].Value)}";
                }
                Console.WriteLine(lineToPrint + "\n");
            }
        }

        static string FormatValue(object value)
        {
            if (value is VBuffer<float> vector)
            {
                return string.Join(",", vector.DenseValues());
            }
            return value?.ToString();
        }
    }
}
