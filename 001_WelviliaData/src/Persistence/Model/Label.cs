/*
 * Sentiment value per review, keyed by ReviewId, which the database never generates.
 */
namespace Welvilia.Data.Persistence.Model
{
    public class Label
    {
        public int ReviewId { get; set; }
        public int Sentiment { get; set; }
    }
}
