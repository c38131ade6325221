/*
 * Splits text into tokens. Each definition reports its matches, and the matches are grouped by
 * start index and walked left to right. The lowest precedence value in a group wins, and a winner
 * that overlaps the last yielded match is dropped. Matching runs lazily, on first enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvevex.ContentParsing
{
    class Tokenizer<TokenEnum>
    {
        List<TokenDefinition<TokenEnum>> _tokenDefinitions;

        public Tokenizer()
        {
            _tokenDefinitions = new List<TokenDefinition<TokenEnum>>();
        }

        public void AddTokenDefinition(TokenDefinition<TokenEnum> tokenDefinition)
        {
            _tokenDefinitions.Add(tokenDefinition);
        }

        public IEnumerable<Token<TokenEnum>> Tokenize(string text)
        {
            IEnumerable<TokenMatch<TokenEnum>> matchTokens = FindTokenMatches(text);

            var groupedByIndex = matchTokens.GroupBy(x => x.StartIndex).OrderBy(x => x.Key).ToList();

            TokenMatch<TokenEnum> prevTokenMatch = null;
            for (int groupIndex = 0; groupIndex < groupedByIndex.Count(); groupIndex++)
            {
                // Example: matches 0–5 (precedence 1) and 0–3 (precedence 2) share start 0, so 0–5
                // wins; a later match starting at 3 is skipped, because 3 is below 5.
                TokenMatch<TokenEnum> bestMatch = groupedByIndex[groupIndex].OrderBy(x => x.Precedence).First(); // Assuming number of matches in group is not too big

                if (prevTokenMatch == null || bestMatch.StartIndex >= prevTokenMatch.EndIndex)
                {
                    yield return bestMatch.Token;
                    prevTokenMatch = bestMatch;
                }
            }

            yield break;
        }

        public List<TokenMatch<TokenEnum>> FindTokenMatches(string text)
        {
            List<TokenMatch<TokenEnum>> matches = new List<TokenMatch<TokenEnum>>();
            foreach (TokenDefinition<TokenEnum> tokenDefinition in _tokenDefinitions)
            {
                matches.AddRange(tokenDefinition.FindMatches(text).ToList());
            }

            return matches;
        }
    }
}
