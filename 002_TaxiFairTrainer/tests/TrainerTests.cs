/*
 * Runs the trainer's Main in-process with console output captured and waits until it prints its
 * closing prompt. It then checks that the time model file was written and that the saved fare
 * model prices a longer trip above a shorter one.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.ML;
using TaxiFair.Model;
using Xunit;

namespace TaxiFair.Trainer.Tests
{
    public class TrainerTests
    {
        // Beside the training data: four folders up from the trainer's assembly.
        static readonly string OutputFolder = Path.Combine(Path.GetDirectoryName(typeof(TaxiTrip).Assembly.Location), "../../../../TaxiFair.Output");
        static readonly string FareModelPath = Path.Combine(OutputFolder, "TaxiFair.Model.Fare.zip");
        static readonly string TimeModelPath = Path.Combine(OutputFolder, "TaxiFair.Model.Time.zip");

        /// <summary>
        /// Signals once Main has printed its last line and reached Console.ReadKey.
        /// </summary>
        class ConsoleWatch : StringWriter
        {
            /// <summary>
            /// It is set from WriteLine(string) only, once a line containing "Press any key" passes
            /// through.
            /// </summary>
            public ManualResetEventSlim Done = new ManualResetEventSlim();

            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                if (value.Contains("Press any key")) Done.Set();
            }
        }

        class FarePrediction
        {
            public float Score { get; set; }
        }

        [Fact]
        public void MainTrainsSavesAndTheFareModelPricesByDistance()
        {
            // Old models are deleted first, so the existence and load checks pass only on files
            // this run wrote. File.Delete does not fail when a file is missing.
            File.Delete(FareModelPath);
            File.Delete(TimeModelPath);
            var watch = new ConsoleWatch();
            var console = Console.Out;
            Console.SetOut(watch);

            // ReadKey throws where input is redirected and waits on a terminal, so the run counts
            // as done once it has printed its last line.
            var main = typeof(TaxiTrip).Assembly.GetType("TaxiFair.Trainer.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // Main runs on a pool thread so that a blocking ReadKey cannot hang the test.
            // SpinUntil waits at most five minutes for completion or the prompt.
            var run = Task.Run(() => main.Invoke(null, null));
            SpinWait.SpinUntil(() => run.IsCompleted || watch.Done.IsSet, TimeSpan.FromMinutes(5));
            Console.SetOut(console);

            Assert.True(watch.Done.IsSet, watch.ToString() + run.Exception);
            if (run.IsFaulted)
                Assert.IsType<InvalidOperationException>(run.Exception.InnerException.InnerException);
            Assert.True(File.Exists(TimeModelPath));

            var mlContext = new MLContext(seed: 1);
            var model = mlContext.Model.Load(FareModelPath, out _);
            var engine = mlContext.Model.CreatePredictionEngine<TaxiTrip, FarePrediction>(model);
            // The two trips differ only in TripTime (300 against 2400) and TripDistance (1 against
            // 12), so the fare model must give the second one the higher Score.
            var shortTrip = new TaxiTrip { VendorId = "VTS", RateCode = "1", PassengerCount = 1, TripTime = 300, TripDistance = 1, PaymentType = "CRD" };
            var longTrip = new TaxiTrip { VendorId = "VTS", RateCode = "1", PassengerCount = 1, TripTime = 2400, TripDistance = 12, PaymentType = "CRD" };
            Assert.True(engine.Predict(longTrip).Score > engine.Predict(shortTrip).Score);
        }
    }
}
