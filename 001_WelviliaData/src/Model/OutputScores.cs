/*
 * Ten-slot integer label vector, filled one-hot from each row's sentiment.
 */
using Microsoft.ML.Data;

namespace Welvilia.Data.Model
{
    public class OutputScores
    {
        [VectorType(10)]
        public int[] Prediction { get; set; }
    }
}
