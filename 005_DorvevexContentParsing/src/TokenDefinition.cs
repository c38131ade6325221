/*
 * Scans text with one regular expression per token type and reports each hit with its type, text,
 * span and precedence. The caller ranks hits that start at the same place by precedence.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dorvevex.ContentParsing
{
    class Token<TokenEnum>
    {
        public Token(TokenEnum tokenType, string value)
        {
            TokenType = tokenType;
            Value = value;
        }

        public TokenEnum TokenType { get; }
        public string Value { get; }
    }

    class TokenMatch<TokenEnum>
    {
        public Token<TokenEnum> Token { get; set; }
        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
        public int Precedence { get; set; }
    }

    /// <summary>
    /// A token type recognised by a regular expression; a lower precedence wins over other
    /// matches at the same start.
    /// </summary>
    class TokenDefinition<TokenEnum>
    {
        private readonly Regex _regex;
        private readonly TokenEnum _returnsToken;
        private readonly int _precedence;

        public TokenDefinition(TokenEnum returnsToken, string regexPattern, int precedence)
        {
            // The pattern is compiled once here and reused by every FindMatches call.
            _regex = new Regex(regexPattern);
            _returnsToken = returnsToken;
            _precedence = precedence;
        }

        /// <summary>
        /// Runs lazily, so matching happens only as the result is enumerated. Hits from one
        /// definition never overlap, and a zero-length hit gives StartIndex equal to EndIndex.
        /// </summary>
        public IEnumerable<TokenMatch<TokenEnum>> FindMatches(string text)
        {
            foreach (Match match in _regex.Matches(text))
            {
                // EndIndex is exclusive: "ab" found at 3 gives StartIndex 3 and EndIndex 5.
                yield return new TokenMatch<TokenEnum>
                {
                    Token = new Token<TokenEnum>(_returnsToken, match.Value),
                    StartIndex = match.Index,
                    EndIndex = match.Index + match.Length,
                    Precedence = _precedence
                };
            }
        }
    }
}
