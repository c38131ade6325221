/*
 * Checks that Tokenizer resolves overlapping matches by precedence.
 */
using System.Linq;
using Dorvevex.ContentParsing;
using Xunit;

namespace Dorvevex.Tests.ContentParsing
{
    public class TokenizerTests
    {
        enum Kind { Keyword, Identifier, Number }

        [Fact]
        public void LowestPrecedenceWinsAndOverlapsAreDropped()
        {
            var tokenizer = new Tokenizer<Kind>();
            tokenizer.AddTokenDefinition(new TokenDefinition<Kind>(Kind.Identifier, "[a-z][a-z0-9]*", 2));
            tokenizer.AddTokenDefinition(new TokenDefinition<Kind>(Kind.Keyword, "if", 1));
            tokenizer.AddTokenDefinition(new TokenDefinition<Kind>(Kind.Number, "[0-9]+", 1));

            // "if" matches both Keyword (1) and Identifier (2), and Keyword wins with the lower
            // number. Number also matches the "12" inside "x12", but that overlaps the identifier
            // and is dropped. "42" matches only Number, since Identifier must start with a letter.
            var tokens = tokenizer.Tokenize("if x12 42").Select(t => (t.TokenType, t.Value));

            Assert.Equal(new[] { (Kind.Keyword, "if"), (Kind.Identifier, "x12"), (Kind.Number, "42") }, tokens);
        }
    }
}
