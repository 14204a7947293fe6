/*
 * Labelled text row; Test selects split, Sentiment 1–10 picks the one-hot slot.
 */
namespace Welvilia.Data.Persistence.Model
{
    public class Prediction
    {
        public int Id { get; set; }
        public string RawText { get; set; }
        public int Sentiment { get; set; }
        public bool Test { get; set; }
    }
}
