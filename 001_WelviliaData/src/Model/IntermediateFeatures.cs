using Microsoft.ML.Data;

namespace Welvilia.Data.Model
{
    public class IntermediateFeatures
    {
        /// <summary>
        /// Must equal the maxSentenceLength passed to Prep, or the fixed vector size disagrees with
        /// the resized features.
        /// </summary>
        public const int MaxSentenceLength = 100;

        /// <summary>
        /// To display everything is fine!
        /// </summary>
        public string Sentiment_Text { get; set; }


        /// <summary>
        /// To feed to the neural network!
        /// </summary>
        [VectorType(MaxSentenceLength)]
        public int[] Features { get; set; }
    }






}
