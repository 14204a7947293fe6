/*
 * Review text whose words, across all rows whatever the Test flag, build the word-index
 * dictionary.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Welvilia.Data.Persistence.Model
{
    public class Review
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string RawText { get; set; }
        public bool Test { get; set; }
    }
}
