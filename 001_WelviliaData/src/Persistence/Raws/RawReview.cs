using Microsoft.ML.Data;

namespace Welvilia.Data.Persistence.Raws
{
    /// <summary>
    /// Raw data view  (from disk with {string_Text \t  bin})
    /// </summary>
    public class RawReview
    {

        /// <summary>
        /// Only the first tab-separated column is read.
        /// </summary>
        [LoadColumn(0)]
        public string Text { get; set; }

    }
}
