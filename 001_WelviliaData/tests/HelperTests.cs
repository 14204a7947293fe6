/*
 * Unit tests fix the expected results of the extension helpers: number parsing with a fallback,
 * one-hot arrays, fixed-length padding, and CSV lines built from an object's properties.
 */
using System.Linq;
using Welvilia.Data.Services;
using Xunit;

namespace Welvilia.Data.Tests
{
    public class HelperTests
    {
        class Row
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void ToIntReturnsDefaultWhenTextIsNoNumber()
        {
            Assert.Equal(8, "8".ToInt(-1));
            Assert.Equal(-1, "x".ToInt(-1));
        }

        [Fact]
        public void DummyArraySetsOnlyTheIndex()
        {
            // With a length of 4 and a fill of 0, the value 1 is set only at index 2. Index 4
            // equals the length, so that call must throw.
            Assert.Equal(new[] { 0, 0, 1, 0 }, Extensions.DummyArray(4, 0, 1, 2));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => Extensions.DummyArray(4, 0, 1, 4));
        }

        [Fact]
        public void PadSequencePadsAndTruncates()
        {
            Assert.Equal(new[] { 1, 2, 9, 9 }, new[] { 1, 2 }.PadSequence(4, 9));
            Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 3 }.PadSequence(2, 9));
        }

        [Fact]
        public void ToCsvQuotesEachField()
        {
            // The expected lines show HTML entities decoded, inner quotes doubled and a null Name
            // written as an empty quoted field.
            var lines = new[] { new Row { Name = "a &amp; b; &quot;c&quot;", Count = 2 }, new Row { Count = 3 } }.ToCsv(";").ToList();

            Assert.Equal(new[] { "\"Name\";\"Count\"", "\"a & b; \"\"c\"\"\";\"2\"", "\"\";\"3\"" }, lines);
        }
    }
}
