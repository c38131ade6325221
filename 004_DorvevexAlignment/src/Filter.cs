/*
 * Decides whether each aligned segment pair is kept. A Rule is a predicate that returns true to
 * reject. Accept runs the rules in list order, and the first rule that fails raises
 * RejectedSegment and stops the check. GetFilterFromLegacyFiltrageValues builds the list from
 * IFilterOptions: static predicate rules come first, then the Set*Constraint methods append
 * instance rules. Those instance rules read fields set at the same moment, such as ratio flags,
 * minimum ratios and the tokenizer. Duplicate detection keeps state across calls, so one instance
 * remembers every pair it has accepted past the earlier rules. Score and ratio rules parse the
 * first value of the segment's "score" or "match" attribute.
 */
namespace Dorvevex.Alignment
{
    using System;
    using System.Collections.Generic;
    using Dorvevex.Globalization;
    using Dorvevex.IO.Bitext;
    using TEXT = Properties.Resources;

    internal class Filter
    {
        #region Private Members

        /// <summary>
        /// Order matters: only the first failing rule is reported, and later rules are not
        /// evaluated for that segment.
        /// </summary>
        private List<Rule> _rules;
        private Func<string, string> _tokenizeMethod;
        /// <summary>
        /// Hash codes of tokenized source-plus-target text seen so far; it is never cleared and
        /// grows with each distinct pair.
        /// </summary>
        private HashSet<int> _segHashes;
        private double _minLenRatio;
        private double _minAlphaLenRatio;
        private SegmentRatioFilter _segRatioFilter;
        private Rule _segRatioRule;
        private Rule _alphaLenRatioRule;
        private Rule _lenRatioRule;
        private Rule _uniqueRule;
        #endregion

        #region Class Definitions

        /// <summary>
        /// Pairs a rejection predicate with the text reported when it fires; true from the
        /// predicate means the segment is rejected.
        /// </summary>
        public class Rule
        {
            #region Private Members

            private Func<SegmentBase, bool> _ruleMethod;

            #endregion

            #region Public Properties

            public string FailReason { get; private set; }

            #endregion

            #region Constructors

            public Rule(Func<SegmentBase, bool> ruleMethod, string failReason)
            {
                _ruleMethod = ruleMethod;

                FailReason = failReason;
            }

            #endregion

            #region Public Methods

            public bool Fail(SegmentBase seg) => _ruleMethod(seg);

            #endregion
        }

        #endregion

        #region Events

        public event EventHandler<RejectedSegmentEventArgs> RejectedSegment;

        #endregion

        #region Constructors

        private Filter()
        {
            _rules = new List<Rule>();
            _segHashes = new HashSet<int>();

            // Exact matching is the default until SetUniqueConstraint picks another tokenizer.
            _tokenizeMethod = TokenizeExact;
        }

        private Filter(Rule[] rules) : this()
        {
            _rules.AddRange(rules);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// With no rules, Accept returns true for every segment.
        /// </summary>
        public static Filter Empty() => new Filter();

        public static Filter GetFilterFromLegacyFiltrageValues(IFilterOptions o)
        {
            // None values match no case, so a disabled option adds no rule.
            var rules = new List<Rule>();
            switch (o.OneSideEmpty)
            {
                case OneSideEmptyFilter.NoText:
                    rules.Add(new Rule(IsOneSideEmpty, TEXT.IsOneSideEmpty)); break;
                case OneSideEmptyFilter.NoAlphaNum:
                    rules.Add(new Rule(IsOneSideNoAlphaNum, TEXT.IsOneSideNoAlphaNum)); break;
                case OneSideEmptyFilter.NoAlpha:
                    rules.Add(new Rule(IsOneSideNoAlpha, TEXT.IsOneSideNoAlpha)); break;
            }
            switch (o.SameText)
            {
                case SameTextFilter.Exact:
                    rules.Add(new Rule(IsSameText, TEXT.IsSameText)); break;
                case SameTextFilter.NoCase:
                    rules.Add(new Rule(IsSameLcaseText, TEXT.IsSameLcaseText)); break;
                case SameTextFilter.AlphaNum:
                    rules.Add(new Rule(IsSameAlphaNumText, TEXT.IsSameAlphaNumText)); break;
                case SameTextFilter.AlphaNumNoCase:
                    rules.Add(new Rule(IsSameLcaseAlphaNumText, TEXT.IsSameLcaseAlphaNumText)); break;
            }
            switch (o.SegmentScore)
            {
                // Above40 rejects scores of 39 or lower and keeps 40 and up; Above55 and Above70
                // follow the same pattern.
                case SegmentScoreFilter.Above40: rules.Add(new Rule(IsSuperieurFaible, TEXT.IsScoreTooLow)); break;
                case SegmentScoreFilter.Above55: rules.Add(new Rule(IsSuperieurMoyen, TEXT.IsScoreTooLow)); break;
                case SegmentScoreFilter.Above70: rules.Add(new Rule(IsSuperieurEleve, TEXT.IsScoreTooLow)); break;
                case SegmentScoreFilter.Perfect: rules.Add(new Rule(IsParfait, TEXT.IsParfait)); break;
                // The first "score" value is parsed as a byte: with "72" and CustomScore 75, the
                // segment is rejected.
                case SegmentScoreFilter.Custom: rules.Add(new Rule(s => Convert.ToByte(s.Attributes["score"][0]) < o.CustomScore, TEXT.IsScoreTooLow)); break;
            }
            switch (o.RatioDifference)
            {
                case RatioDifferenceFilter.AtLeastThree: rules.Add(new Rule(IsDifferenceTroisEtPlus, TEXT.IsDifferenceTroisEtPlus)); break;
                case RatioDifferenceFilter.AtLeastTwo: rules.Add(new Rule(IsDifferenceDeuxEtPlus, TEXT.IsDifferenceDeuxEtPlus)); break;
                case RatioDifferenceFilter.AtLeastOne: rules.Add(new Rule(IsDifferenceUnEtPlus, TEXT.IsDifferenceUnEtPlus)); break;
            }

            // The constraint rules are appended after the predicate rules, in this order: segment
            // ratio, length ratio, alpha length ratio, uniqueness.
            var f = new Filter(rules.ToArray()); // With the aboveconstraints defined, we can initialize the filter
            f.SetSegmentRatioConstraint(o.SegmentRatio);
            f.SetLenRatioConstraint(o.StringLengthDifference);
            f.SetAlphaLenRatioConstraint(o.AlphaLengthDifference);
            // Uniqueness goes last, so a segment already rejected by an earlier rule is never
            // recorded as seen.
            f.SetUniqueConstraint(o.RepeatSegment);
            return f;
        }

        /// <summary>
        /// The event fires before false is returned, and it carries the failing rule so handlers
        /// can read its FailReason.
        /// </summary>
        public bool Accept(SegmentBase seg)
        {
            for (int i = 0; i < _rules.Count; i++)
            {
                if (_rules[i].Fail(seg))
                {
                    RejectedSegment?.Invoke(this, new RejectedSegmentEventArgs(seg, _rules[i]));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The new rule is appended, so it runs after all existing rules.
        /// </summary>
        public void AddRule(Rule rule)
        {
            _rules.Add(rule);
        }

        /// <summary>
        /// Rule does not override equality, so only the same instance is removed.
        /// </summary>
        public bool RemoveRule(Rule rule)
        {
            return _rules.Remove(rule);
        }

        public int RuleCount => _rules.Count;

        #endregion

        #region Static Private Methods

        public static bool IsSameText(SegmentBase segment)
        {
            return segment.SrcText.Equals(segment.TgtText);
        }

        public static bool IsSameLcaseText(SegmentBase segment)
        {
            return segment.SrcText.ToLower().Equals(segment.TgtText.ToLower());
        }

        public static bool IsSameAlphaNumText(SegmentBase segment)
        {
            return TokenizeAlphaNum(segment.SrcText).Equals(TokenizeAlphaNum(segment.TgtText));
        }

        public static bool IsSameLcaseAlphaNumText(SegmentBase segment)
        {
            return TokenizeAlphaNum(segment.SrcText).ToLower().Equals(TokenizeAlphaNum(segment.TgtText).ToLower());
        }

        public static bool IsOneSideEmpty(SegmentBase segment)
        {
            return segment.SrcText.Length == 0 || segment.TgtText.Length == 0;
        }

        public static bool IsOneSideNoAlphaNum(SegmentBase segment)
        {
            return !HasAlphaNum(segment.SrcText) || !HasAlphaNum(segment.TgtText);
        }

        public static bool IsOneSideNoAlpha(SegmentBase segment)
        {
            return !HasAlpha(segment.SrcText) || !HasAlpha(segment.TgtText);
        }

        /// <summary>
        /// Rejects when the parsed score is 39 or below.
        /// </summary>
        private static bool IsSuperieurFaible(SegmentBase segment)
        {
            if (Convert.ToByte(segment.Attributes["score"][0]) > 39)
                return false;
            else
                return true;
        }

        private static bool IsSuperieurMoyen(SegmentBase segment)
        {
            if (Convert.ToByte(segment.Attributes["score"][0]) > 54)
                return false;
            else
                return true;
        }
        private static bool IsSuperieurEleve(SegmentBase segment)
        {
            if (Convert.ToByte(segment.Attributes["score"][0]) > 69)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Anything other than a score of exactly 100 is rejected.
        /// </summary>
        private static bool IsParfait(SegmentBase segment)
        {
            if (Convert.ToByte(segment.Attributes["score"][0]) == 100)
                return false;
            else
                return true;
        }

        /// <summary>
        /// The first "match" value has the form "x-y". For "1-4" the gap is 3, which is more than
        /// 2, so it is rejected; "2-3" has a gap of 1 and is kept.
        /// </summary>
        private static bool IsDifferenceTroisEtPlus(SegmentBase segment)
        {
            var s = segment.Attributes["match"][0]; //SegAttribute = "x-y"
            var tab = s.Split('-');
            int n1 = Convert.ToInt16(tab[0]);
            int n2 = Convert.ToInt16(tab[1]);
            var max = Math.Max(n1, n2);
            var min = Math.Min(n1, n2);

            if (max - min > 2)
                return true;
            return false;
        }

        /// <summary>
        /// A gap above 1 is rejected: "1-3" is rejected, "1-2" is kept.
        /// </summary>
        private static bool IsDifferenceDeuxEtPlus(SegmentBase segment)
        {
            var s = segment.Attributes["match"][0]; //SegAttribute = "x-y"
            var tab = s.Split('-');
            int n1 = Convert.ToInt16(tab[0]);
            int n2 = Convert.ToInt16(tab[1]);
            var max = Math.Max(n1, n2);
            var min = Math.Min(n1, n2);

            if (max - min > 1)
                return true;
            return false;
        }

        /// <summary>
        /// Any unequal side counts is rejected, so only "n-n" matches such as "1-1" or "2-2" are
        /// kept.
        /// </summary>
        private static bool IsDifferenceUnEtPlus(SegmentBase segment)
        {
            var s = segment.Attributes["match"][0]; //SegAttribute = "x-y"
            var tab = s.Split('-');
            int n1 = Convert.ToInt16(tab[0]);
            int n2 = Convert.ToInt16(tab[1]);
            var max = Math.Max(n1, n2);
            var min = Math.Min(n1, n2);

            if (max - min > 0)
                return true;
            return false;
        }

        #endregion

        #region Public Instance Methods

        /// <summary>
        /// True means reject: each listed ratio is rejected when its flag is set in
        /// _segRatioFilter. "1-1" is always kept, and any other ratio string falls to the
        /// AllExceptOneToOne flag.
        /// </summary>
        public bool IsRatioChoisi(SegmentBase segment)
        {
            switch (segment.Attributes["match"][0])
            {
                case "1-2":
                    return _segRatioFilter.HasFlag(SegmentRatioFilter.OneToTwo);
                case "1-3":
                    return _segRatioFilter.HasFlag(SegmentRatioFilter.OneToThree);
                case "2-1":
                    return _segRatioFilter.HasFlag(SegmentRatioFilter.TwoToOne);
                case "2-3":
                    return _segRatioFilter.HasFlag(SegmentRatioFilter.TwoToThree);
                case "3-1":
                    return _segRatioFilter.HasFlag(SegmentRatioFilter.ThreeToOne);
                case "3-2":
                    return _segRatioFilter.HasFlag(SegmentRatioFilter.ThreeToTwo);
                case "1-1":
                    return false;
                default:
                    return _segRatioFilter.HasFlag(SegmentRatioFilter.AllExceptOneToOne);
            }
        }

        /// <summary>
        /// Compares letter-only lengths. "Hello 2023" gives 5 and "Bonjour à tous" gives 12, a
        /// ratio of 0.417. That is rejected under Large (0.5) and kept under Small (0.3). A side
        /// with no letters gives a minimum of 0 and is always rejected.
        /// </summary>
        public bool IsAlphaLenRatioTooLong(SegmentBase segment)
        {
            var srcTextLen = TokenizeAlpha(segment.SrcText).Length;
            var tgtTextLen = TokenizeAlpha(segment.TgtText).Length;
            var LenMax = (double)Math.Max(srcTextLen, tgtTextLen);
            var LenMin = (double)Math.Min(srcTextLen, tgtTextLen);

            if (!(LenMin > 0) || LenMin / LenMax < _minAlphaLenRatio)
                return true;
            return false;
        }

        /// <summary>
        /// The ratio gets a bonus of qLen/sqrt(LenMin), so short pairs are judged more leniently.
        /// Lengths 10 and 30 give 0.333 + 0.105 = 0.439, which is kept under Small (about 0.395)
        /// and rejected under Large (about 0.658). An empty side is always rejected.
        /// </summary>
        public bool IsLenRatioTooLong(SegmentBase segment)
        {
            double LenMax = Math.Max(segment.SrcText.Length, segment.TgtText.Length);
            double LenMin = Math.Min(segment.SrcText.Length, segment.TgtText.Length);

            if (LenMin > 0)
            {
                double qLen = LenMin / LenMax;
                var LenCorrection = qLen * (1.0 / Math.Sqrt(LenMin));
                if (qLen + LenCorrection < _minLenRatio)
                    return true;
            }
            else
                return true;
            return false;
        }

        /// <summary>
        /// This check records the pair as a side effect, so calling it twice on the same segment
        /// reports the second call as a duplicate.
        /// </summary>
        public bool IsDuplicate(SegmentBase segment)
        {
            var hash = (_tokenizeMethod(segment.SrcText) + _tokenizeMethod(segment.TgtText)).GetHashCode();

            // HashSet.Add returns false when the hash is already present, which marks a duplicate.
            return !_segHashes.Add(hash);
        }

        #endregion

        #region Public Constraint Methods
        /// <summary>
        /// Relies on None being the lowest enum value. Passing None removes the rule added by an
        /// earlier call; if none was added, Remove simply returns false.
        /// </summary>
        internal void SetSegmentRatioConstraint(SegmentRatioFilter segRatioFilter)
        {
            if (segRatioFilter > SegmentRatioFilter.None)
            {
                // The rule wraps an instance method, so _segRatioFilter is read at evaluation
                // time, not when the rule is created.
                _segRatioRule = new Rule(IsRatioChoisi, TEXT.IsRestrictedSegRatio);
                _rules.Add(_segRatioRule);
                _segRatioFilter = segRatioFilter;
            }
            else
            {
                _rules.Remove(_segRatioRule);
            }
        }

        internal void SetAlphaLenRatioConstraint(LengthDifferenceFilter critereEcartLongueur)
        {
            if (critereEcartLongueur > LengthDifferenceFilter.None)
            {
                _alphaLenRatioRule = new Rule(IsAlphaLenRatioTooLong, TEXT.IsAlphaLenRatioTooLong);
                _rules.Add(_alphaLenRatioRule);

                switch (critereEcartLongueur)
                {
                    case LengthDifferenceFilter.Small:
                        // The shorter letter-only side must be at least 30% of the longer one.
                        _minAlphaLenRatio = 0.3; break;  //accepte jusqu'à 3:1
                    case LengthDifferenceFilter.Large:
                        _minAlphaLenRatio = 0.5; break;   // accepte jusqu'à 2:1
                }
            }
            else
            {
                _rules.Remove(_alphaLenRatioRule);
            }
        }

        internal void SetLenRatioConstraint(LengthDifferenceFilter critereEcartLongueur)
        {
            if (critereEcartLongueur > LengthDifferenceFilter.None)
            {
                _lenRatioRule = new Rule(IsLenRatioTooLong, TEXT.IsLenRatioTooLong);
                _rules.Add(_lenRatioRule);

                switch (critereEcartLongueur)
                {
                    case LengthDifferenceFilter.Small:
                        // The threshold adds the same correction IsLenRatioTooLong applies at a
                        // minimum length of 10. At that length, the cutoff therefore equals the
                        // plain ratio of 0.3 (or 0.5 for Large).
                        _minLenRatio = .3 + .3 * (1.0 / Math.Sqrt(10)); break;
                    case LengthDifferenceFilter.Large:
                        _minLenRatio = .5 + .5 * (1.0 / Math.Sqrt(10)); break;
                }
            }
            else
            {
                _rules.Remove(_lenRatioRule);
            }
        }

        public void SetUniqueConstraint(RepeatSegmentFilter critereSegmentRepetitif)
        {
            if (critereSegmentRepetitif > RepeatSegmentFilter.None)
            {
                _uniqueRule = new Rule(IsDuplicate, TEXT.IsUnique);
                _rules.Add(_uniqueRule);
                // The tokenizer decides what counts as the same pair: under NoCase, "Hello" and
                // "hello" collide, and under AlphaNum, "a, b" and "ab" collide.
                switch (critereSegmentRepetitif)
                {
                    case RepeatSegmentFilter.Exact:
                        _tokenizeMethod = TokenizeExact; break;
                    case RepeatSegmentFilter.NoCase:
                        _tokenizeMethod = TokenizeLcaseExact; break;
                    case RepeatSegmentFilter.AlphaNum:
                        _tokenizeMethod = TokenizeAlphaNum; break;
                    case RepeatSegmentFilter.AlphaNumNoCase:
                        _tokenizeMethod = TokenizeLcaseAlphaNum; break;
                    case RepeatSegmentFilter.AlphaNoCase:
                        _tokenizeMethod = TokenizeLcaseAlpha; break;
                }
            }
            else
            {
                _rules.Remove(_uniqueRule);
            }
        }

        #endregion

        #region Private Instance Methods
        private string TokenizeExact(string text) => text;
        /// <summary>
        /// \W removes everything but letters, digits and underscore: "A-1, b!" becomes "A1b".
        /// </summary>
        private static string TokenizeAlphaNum(string text) => System.Text.RegularExpressions.Regex.Replace(text, @"\W", "");
        /// <summary>
        /// Digits are removed as well, so "A-1, b!" becomes "Ab".
        /// </summary>
        private static string TokenizeAlpha(string text) => System.Text.RegularExpressions.Regex.Replace(text, @"[\W\d]", "");
        private string TokenizeLcaseExact(string text) => text.ToLower();
        private static string TokenizeLcaseAlphaNum(string text) => TokenizeAlphaNum(text).ToLower();
        private static string TokenizeLcaseAlpha(string text) => TokenizeAlpha(text).ToLower();

        /// <summary>
        /// Returns false for an empty string, so empty sides also fail the NoAlphaNum and NoAlpha
        /// rules.
        /// </summary>
        private static bool HasAlphaNum(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (Char.IsLetterOrDigit(s[i]))
                    return true;
            }
            return false;
        }

        private static bool HasAlpha(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (Char.IsLetter(s[i]))
                    return true;
            }
            return false;
        }
        #endregion
    }
}
