/*
 * Input row: cleaned sentence text and its word indices, whose count varies per sentence.
 */
using Microsoft.ML.Data;

namespace Welvilia.Data.Model
{
    public class Prediction_Input
    {
        public string Sentiment_Text { get; set; }


        /// <summary>
        /// Actual Features list
        /// </summary>
        [VectorType]
        public int[] VariableLengthFeatures { get; set; }
    }
}
