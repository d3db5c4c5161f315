/*
 * Checks the name-to-value lookups that ArgumentsParser builds from an argument array. The cases
 * cover the prefixes and separators it accepts, quote stripping, a repeated name keeping its first
 * value and a bare name reading as "true". They also check that lookups ignore case and give null
 * for a name never given.
 */
using Xunit;

namespace BlyncCommander.Tests
{
    public class ArgumentsParserTests
    {
        [Fact]
        public void EveryOptionFormGivesNameAndValue()
        {
            // The prefixes -, -- and / take the next argument as the value, while = and : join
            // name and value in one argument.
            var parser = new ArgumentsParser(new[] { "-light", "red", "--flash", "high", "/tone", "cogi", "-volume=75", "-brightness:dim" });

            Assert.Equal("red", parser["light"]);
            Assert.Equal("high", parser["flash"]);
            Assert.Equal("cogi", parser["tone"]);
            Assert.Equal("75", parser["volume"]);
            Assert.Equal("dim", parser["brightness"]);
            Assert.Equal(5, parser.Parameters.Count);
        }

        [Fact]
        public void OneQuoteIsStrippedFromEachEnd()
        {
            var parser = new ArgumentsParser(new[] { "-light", "'red'", "-flash=\"\"high\"\"" });

            Assert.Equal("red", parser["light"]);
            // Only the outer pair is removed, so ""high"" keeps one quote on each side.
            Assert.Equal("\"high\"", parser["flash"]);
        }

        [Fact]
        public void FirstValueWinsWhenANameRepeats()
        {
            // -LIGHT matches light despite its case, so it counts as a repeat and adds no entry.
            var parser = new ArgumentsParser(new[] { "-light", "red", "-light", "blue", "-light=green", "-LIGHT" });

            Assert.Equal("red", parser["light"]);
            Assert.Single(parser.Parameters);
        }

        [Fact]
        public void NameWithNothingAfterItIsTrue()
        {
            // -tone right after -tonerepeat is read as a new name, not as the value of
            // -tonerepeat.
            var parser = new ArgumentsParser(new[] { "-tonerepeat", "-tone", "cogi", "-flash" });

            Assert.Equal("true", parser["tonerepeat"]);
            Assert.Equal("cogi", parser["tone"]);
            Assert.Equal("true", parser["flash"]);
        }

        [Fact]
        public void LookupsIgnoreCaseAndGiveNullForAbsentNames()
        {
            var parser = new ArgumentsParser(new[] { "-toneRepeat", "false" });

            Assert.Equal("false", parser["TONEREPEAT"]);
            Assert.Null(parser["light"]);
        }
    }
}
