/*
 * Phrase entity keyed by an Id supplied by the caller, never generated.
 */
using System.Collections.Generic;

namespace Welvilia.Data.Persistence.Model
{
    public class Dictionary
    {
        public string Phrase { get; set; }
        public int Id { get; set; }

    }
}
