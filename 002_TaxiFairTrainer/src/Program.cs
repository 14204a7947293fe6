using System;
using TaxiFair.Model;
using Microsoft.ML;
using Microsoft.ML.Data;
using Microsoft.ML.Trainers;
using System.Linq;
using System.IO;

namespace TaxiFair.Trainer
{
    class Program
    {
        /// <summary>
        /// Resolved against the folder holding the assembly, so this climbs four folders up from
        /// there to find the data.
        /// </summary>
        static string _baseDatasetsRelativePath = @"../../../../TaxiFair.TrainingData";
        static string _trainDataRelativePath = $"{_baseDatasetsRelativePath}/taxi-fare-train.csv";
        static string _testDataRelativePath = $"{_baseDatasetsRelativePath}/taxi-fare-test.csv";

        /// <summary>
        /// C# runs static initializers in textual order, so the relative paths must stay declared
        /// above this line; moved below it, they would still be null here.
        /// </summary>
        static string _trainDataPath = GetAbsolutePath(_trainDataRelativePath);
        static string _testDataPath = GetAbsolutePath(_testDataRelativePath);

        static string _baseModelsRelativePath = @"../../../../TaxiFair.Output";
        static string _modelFareRelativePath = $"{_baseModelsRelativePath}/TaxiFair.Model.Fare.zip";
        static string _modelTimeRelativePath = $"{_baseModelsRelativePath}/TaxiFair.Model.Time.zip";

        static string _modelFarePath = GetAbsolutePath(_modelFareRelativePath);
        static string _modelTimePath = GetAbsolutePath(_modelTimeRelativePath);

        private static void Main()
        {
            Console.WriteLine("Welcome to ML.NET!\n");

            // Create MLContext to be shared across the model creation workflow objects 
            var mlContext = new MLContext(seed: null);

            // Load the training data
            Console.WriteLine($"Loading data...");
            IDataView trainingDataview = mlContext.Data.LoadFromTextFile<TaxiTrip>(_trainDataPath, hasHeader: true, separatorChar: ',');
            IDataView testDataview = mlContext.Data.LoadFromTextFile<TaxiTrip>(_testDataPath, hasHeader: true, separatorChar: ',');

            // Remove outliers before training.
            // We could do this as part of a pipeline, but this step works only during training.
            Console.WriteLine($"Preparing data...");
            // Only training rows are filtered; the test set keeps out-of-range fares, so
            // evaluation still scores them.
            trainingDataview = RemoveOutliers(mlContext, trainingDataview);

            // IEstimator to prepare Trip Time prediction pipeline
            var etpPipeline = ComposeTimePredictionPipeline(mlContext);

            // IEstimator to prepare Fare prediction pipeline
            var efpPipeline = ComposeFarePredictionPipeline(mlContext);

            // Output an idea of what the data looks like after training.
            ShowTransformedData(mlContext, trainingDataview, etpPipeline);
            ShowTransformedData(mlContext, trainingDataview, efpPipeline);

            // Each model is fitted on its own pipeline from the same filtered rows, so the order
            // of these two calls does not change either result.
            var etpModel = TrainEvaluateSaveModel(mlContext, trainingDataview, testDataview, etpPipeline, _modelTimePath);
            var efpModel = TrainEvaluateSaveModel(mlContext, trainingDataview, testDataview, efpPipeline, _modelFarePath);

            Console.WriteLine($"\n\nDONE. Press any key.");
            // Console.ReadKey throws when input is redirected, so unattended runs stop here with
            // an exception.
            Console.ReadKey();
        }

        /// <summary>
        /// FilterRowsByColumn keeps rows where 1 &lt;= FareAmount &lt; 150, so a fare of exactly
        /// 150 is dropped and one of exactly 1 is kept.
        /// </summary>
        private static IDataView RemoveOutliers(MLContext context, IDataView data)
        {
            // 1 to 150 USD is the acceptable range for a ride fare in NY city.
            return context.Data.FilterRowsByColumn(data, nameof(TaxiTrip.FareAmount), 1, 150);
        }

        /// <summary>
        /// TripTime is the label here, so it is left out of Features; adding it would hand the
        /// answer to the trainer.
        /// </summary>
        private static EstimatorChain<ColumnConcatenatingTransformer> ComposeTimePredictionPipeline(MLContext context)
        {
            // 5 is the number of available categories (features to engineer) in the Taxi Trip Time (ETP) prediction.
            return context.Transforms.CopyColumns("Label", "TripTime")
                .Append(context.Transforms.Categorical.OneHotEncoding("VendorIdEncoded", "VendorId"))
                .Append(context.Transforms.Categorical.OneHotEncoding("RateCodeEncoded", "RateCode"))
                .Append(context.Transforms.Categorical.OneHotEncoding("PaymentTypeEncoded", "PaymentType"))
                .Append(context.Transforms.NormalizeMeanVariance(nameof(TaxiTrip.PassengerCount)))
                .Append(context.Transforms.NormalizeMeanVariance(nameof(TaxiTrip.TripDistance)))
                .Append(context.Transforms.Concatenate(
                    "Features",
                    "VendorIdEncoded",
                    "RateCodeEncoded",
                    "PaymentTypeEncoded",
                    nameof(TaxiTrip.PassengerCount),
                    nameof(TaxiTrip.TripDistance)));
        }

        private static EstimatorChain<ColumnConcatenatingTransformer> ComposeFarePredictionPipeline(MLContext context)
        {
            // 6 is the number of available categories (features to engineer) in the Taxi Trip Fare (EFP) prediction.
            return context.Transforms.CopyColumns("Label", "FareAmount")
                .Append(context.Transforms.Categorical.OneHotEncoding("VendorIdEncoded", "VendorId"))
                .Append(context.Transforms.Categorical.OneHotEncoding("RateCodeEncoded", "RateCode"))
                .Append(context.Transforms.Categorical.OneHotEncoding("PaymentTypeEncoded", "PaymentType"))
                .Append(context.Transforms.NormalizeMeanVariance(nameof(TaxiTrip.PassengerCount)))
                .Append(context.Transforms.NormalizeMeanVariance(nameof(TaxiTrip.TripTime)))
                .Append(context.Transforms.NormalizeMeanVariance(nameof(TaxiTrip.TripDistance)))
                .Append(context.Transforms.Concatenate(
                    "Features",
                    "VendorIdEncoded",
                    "RateCodeEncoded",
                    "PaymentTypeEncoded",
                    nameof(TaxiTrip.PassengerCount),
                    nameof(TaxiTrip.TripTime),
                    nameof(TaxiTrip.TripDistance)));
        }

        private static ITransformer TrainEvaluateSaveModel(
            MLContext mlContext,
            IDataView trainingDataView,
            IDataView testDataView,
            EstimatorChain<ColumnConcatenatingTransformer> dataProcessPipeline,
            string modelPath,
            bool useCrossValidation = false)
        {

            // Main never passes this flag, so runs from Main always take the SDCA branch.
            if (useCrossValidation)
            {
                // Define OnlineGradientDescent regression algorithm estimator
                var lightTrainer = mlContext.Regression.Trainers.OnlineGradientDescent(lossFunction: new SquaredLoss());

                Console.WriteLine("\n=============== Training the model ===============");

                var fitDataProcessPipeline = dataProcessPipeline.Fit(trainingDataView);

                var transformedTrainingDataView = fitDataProcessPipeline.Transform(trainingDataView);

                // Cross-Validation
                var cvResults = mlContext.Regression.CrossValidate(transformedTrainingDataView, lightTrainer);

                // The cvResults variable is a list of 5 models and evaluation metrics,
                // with a different data split for training and test on every model.
                // Here the "best" model is selected, based on the best coefficient of Determination or R2,
                // to save just that one as the final model (obviously you could save all 5 models if you want).
                var sortedCVResults = cvResults.OrderByDescending(fold => fold.Metrics.RSquared);
                // OrderByDescending is stable and re-sorted on each enumeration, so models and
                // metrics at the same index come from the same fold.
                var cvModels = sortedCVResults.Select(fold => fold.Model).ToArray();
                var cvMetrics = sortedCVResults.Select(fold => fold.Metrics).ToArray();

                // Select best model and its metrics
                var bestModel = cvModels[0];
                var bestModelMetrics = cvMetrics[0];

                Console.WriteLine($"\n===== Show Model's accuracy =====");
                ConsoleHelper.PrintRegressionMetrics(lightTrainer.ToString(), bestModelMetrics);

                // Save the model for later comparison and consumption
                mlContext.Model.Save(bestModel, trainingDataView.Schema, modelPath);

                Console.WriteLine($"The model is saved to {modelPath}\n\n");

                return bestModel;

            }
            else
            {   // Define StochasticDualCoordinateAscent regression algorithm estimator
                var sdcaTrainer = mlContext.Regression.Trainers.Sdca(lossFunction: new SquaredLoss());
                // The trainer is appended to the data pipeline so the saved model takes raw
                // TaxiTrip rows and applies the same encoding and normalization.
                var trainingPipeline = dataProcessPipeline.Append(sdcaTrainer);

                Console.WriteLine("\n=============== Training the model ===============");

                // One-hot vocabularies and mean/variance scales are fitted on training rows only;
                // a category value seen only in test data encodes to all zeros.
                var trainedModel = trainingPipeline.Fit(trainingDataView);

                Console.WriteLine($"===== Evaluating Model's accuracy with test data =====");
                var predictions = trainedModel.Transform(testDataView);
                // "Label" comes from the pipeline's CopyColumns step and "Score" from the trainer,
                // so both names must match those steps.
                var metrics = mlContext.Regression.Evaluate(predictions, labelColumnName: "Label", scoreColumnName: "Score");

                // RMSE gets into an acceptable range for our solution which is between 0 and 1 USD margin of error for taxi fare estimates
                ConsoleHelper.PrintRegressionMetrics(sdcaTrainer.ToString(), metrics);

                // Save the model for later comparison and consumption
                mlContext.Model.Save(trainedModel, trainingDataView.Schema, modelPath);

                Console.WriteLine($"The model is saved to {modelPath}\n\n");

                return trainedModel;
            }


        }

        private static string GetAbsolutePath(string relativePath)
        {
            FileInfo _dataRoot = new FileInfo(typeof(Program).Assembly.Location);

            // With no parent folder this returns an empty string instead of throwing, so the load
            // or save that uses it fails later.
            if (_dataRoot.Directory == null) return string.Empty;

            var assemblyFolderPath = _dataRoot.Directory.FullName;

            var fullPath = Path.Combine(assemblyFolderPath, relativePath);

            return fullPath;
        }

        public static void ShowTransformedData(MLContext mlContext, IDataView dataView, IEstimator<ITransformer> pipeline)
        {
            // Look at 5 records of training data after pipeline transformation
            ConsoleHelper.PeekDataViewInConsole(mlContext, dataView, pipeline, 5);
        }
    }
}
