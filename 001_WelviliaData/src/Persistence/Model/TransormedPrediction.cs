/*
 * Extends the Prediction model with one extra float-array property, Tokenized_Phrase.
 */
namespace Welvilia.Data.Persistence.Model
{
    public class TransormedPrediction : Prediction
    {
        public float[] Tokenized_Phrase { get; set; }
    }
}
