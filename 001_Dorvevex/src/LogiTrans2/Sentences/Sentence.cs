/*
 * Builds a Sentence from raw text in a fixed order. It splits off leading and trailing whitespace,
 * strips old hyperlink and footnote markers from the trimmed text and turns them into FormatSpans,
 * then cuts the cleaned text into Word tokens with a regex. Each Word classifies its own
 * characters and sets its weight, stop-word and counted flags. LoadWords sums these into the
 * sentence counters. Word reads Parent.Text and _isUCaseSentence, so both must be set before
 * LoadWords runs. Token output goes through per-language delegates picked at the end of the
 * constructor, and equality compares Text plus Spans in order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using Dorvevex.LogiTrans2.Terminology;
using System.Linq;
using Dorvevex.Globalization;
using Dorvevex.ContentParsing;

namespace Dorvevex.LogiTrans2.Sentences
{
	/// <summary>
	/// Contains a single sentence, or in a few cases, a single group of words understood to be a sentence.
	/// </summary>
	public class Sentence: ISpannedText, IEquatable<Sentence>
	{
		/// <summary>
		/// Chosen by the constructor: lemmatized, dash-split tokens for "eng"; one plain ToToken
		/// per word for any other or null language.
		/// </summary>
		private System.Func<IList<Word>, string[]> _GetTerminologyTokens;
        /// <summary>
        /// Paired with _GetTerminologyTokens for the same language, because GetTermText indexes
        /// these coordinates with token positions taken from the terminology tokens.
        /// </summary>
        private System.Func<IList<Word>, Coordinate[]> _GetTerminologyTokenCoordinates;
        #region Static
        /// <summary>
        /// Matches one dash-punctuation character with a word character on both sides. "well-known"
        /// splits into "well" and "known"; a dash at a token edge does not match, and neither does
        /// either dash of "--".
        /// </summary>
        static Regex _uniDashRx = new Regex(@"\b\p{Pd}\b");

		/// <summary>
		/// Returns one ToToken result per word, in the same order, so the output length equals
		/// words.Count.
		/// </summary>
		public static string[] GetTokens(IList<Word> words)
		{
			var terms = new string[words.Count];

			for (var i = 0; i < words.Count; i++)
			{
				terms[i] = words[i].ToToken();
			}

			return terms;
		}
		/// <summary>
		/// Can return more tokens than words, because a lemmatized token containing an inner dash
		/// adds one entry per piece; "state-of-the-art" contributes four.
		/// </summary>
		static string[] GetCBEngLemmTokens(IList<Word> words)
		{
			var terms = new List<string>(words.Count);
			foreach (var word in words)
			{
				var tok = word.ToCBEnglishLemmatizedToken();
				if (_uniDashRx.IsMatch(tok))
				{
					foreach (var x in _uniDashRx.Split(tok))
						terms.Add(x);
				}
				else
				{
					terms.Add(tok);
				}
			}
			return terms.ToArray();
		}

		/// <summary>
		/// The dash test runs on the lemmatized token, but the pieces come from the word's own
		/// text. Each piece starts where the previous one ended plus one character for the dash.
		/// For "e-mail" starting at 10 this gives (10,1) and (12,4).
		/// </summary>
		static Coordinate[] GetEnglishTerminologyTokenCoordinates(IList<Word> words)
		{
			var terms = new List<Coordinate>(words.Count);
			foreach (var word in words)
			{
				if (_uniDashRx.IsMatch(word.ToCBEnglishLemmatizedToken()))
				{
					var tokens = _uniDashRx.Split(word.ToString());
					var ptr = word.Coordinate.Start;
					terms.Add(new Coordinate(ptr, tokens[0].Length));
					ptr += tokens[0].Length + 1;
					for (int i = 1; i < tokens.Length; i++)
					{
						terms.Add(new Coordinate(ptr, tokens[i].Length));
						ptr += tokens[i].Length + 1;
					}
				}
				else
				{
					// A word without an inner dash keeps its full coordinate as a single entry.
					terms.Add(new Coordinate(word.Coordinate.Start, word.Coordinate.Length));
				}
			}
			return terms.ToArray();
		}
		#endregion Static

		#region Fields
		/// <summary>
		/// The trimmed text with marker syntax removed; every Word coordinate and span coordinate
		/// indexes into this string.
		/// </summary>
		private readonly string _text;
		/// <summary>
		/// Kept together with _trailingWhitespace so OriginalText can rebuild the untrimmed input.
		/// </summary>
		private readonly string _initialWhitespace;
		private readonly string _trailingWhitespace;
		private readonly Language _lang;
		/// <summary>
		/// Three alternatives: hyperlink open "{¤", hyperlink close "¤}", and footnote "{§"
		/// followed by digits and "}".
		/// </summary>
		private readonly static Regex _oldSchoolMarkerRegex = new Regex(@"{¤|¤}|{§\d+}");
		/// <summary>
		/// A token is a non-space run that starts and ends with a word character, a single word
		/// character, or a run of non-word, non-space characters. "don't stop." yields "don't",
		/// "stop" and ".". Backtracking keeps the final "." out of "stop".
		/// </summary>
		readonly static Regex _wordsInPhraseRegex = new Regex(@"\w[\S]*\w|\w|[^\w\s]+");
		readonly static Regex _footnoteRegex = new Regex(@"{§\d+}");
		readonly static Regex _hyperlinkReplaceRegex = new Regex(@"{¤([^¤]*)¤}");
		/// <summary>
		/// Finds any lowercase letter; the constructor uses a miss to mark the whole sentence as
		/// upper case.
		/// </summary>
		readonly static Regex _hasLowerCaseAlphaRegex = new Regex(@"\p{Ll}");
		/// <summary>
		/// True when _text has no lowercase letter; Word uses it to decide whether an all-caps
		/// token counts as an acronym.
		/// </summary>
		private bool _isUCaseSentence;
		/// <summary>
		/// Every token in text order; a word's Ordinal is its index here.
		/// </summary>
		private readonly Word[] _words;
		/// <summary>
		/// Words that have letters and are not stop words, in text order; GetQueriableWords and
		/// ToQueryTokens read it.
		/// </summary>
		private readonly List<Word> _queriableWords;
		/// <summary>
		/// Words whose IsCounted flag is set (numbers, letter words and isolated punctuation); the
		/// token methods use it.
		/// </summary>
		private readonly List<Word> _countedWords;
		/// <summary>
		/// Sorted by coordinate at the end of construction; AddSpan appends afterwards without
		/// re-sorting.
		/// </summary>
		private List<FormatSpan> _spans;
		private double _weight;
		private readonly WordCollection _wordCollection;
		private int _wordCharCount;
		private int _alphaCount;
		private int _queriableAlphaCount;
		private int _queriableWordCount;
		private int _wordCount;
		private int _alphaWordCount;
		private int _countedWordCount;
		private int _stopWordCount;
		#endregion

		#region Properties

		/// <summary>
		/// The text of the sentence, including its original leading and trailing whitespace.
		/// </summary>
		public string OriginalText => _initialWhitespace + _text + _trailingWhitespace;

		/// <summary>
		/// The length of the whitespace leading up to the sentence.
		/// </summary>
		/// <value>The initial whitespace.</value>
		public int InitialWhitespace => _initialWhitespace.Length;

		/// <summary>
		/// The length of the whitespace trailing the sentence.
		/// </summary>
		/// <value>The trailing whitespace.</value>
		public int TrailingWhitespace => _trailingWhitespace.Length;
		/// <summary>
		/// The text of the sentence, with leading and trailing whitespace removed.
		/// </summary>
		/// <value>The text.</value>
		public string Text { get { return _text; } }

		/// <summary>
		/// The sentences's language.
		/// </summary>
		/// <value>The lang.</value>
		public Language Language { get { return _lang; } }

		/// <summary>
		/// Groups the spans passed to the constructor by start position, after OffsetSpan. Spans
		/// produced by marker cleaning or by AddSpan are never added to it.
		/// </summary>
		private Dictionary<int, List<FormatSpan>> _spanDic = new Dictionary<int, List<FormatSpan>>();
		public IReadOnlyList<FormatSpan> Spans => _spans;

        /// <summary>
        /// Returns a new list in which each span is clipped to the bounds of Text by
        /// ClipSpanToText; the stored spans stay unchanged.
        /// </summary>
        public IReadOnlyList<FormatSpan> TrimmedTextSpans() => Spans.Select(s => ClipSpanToText(s, Text)).ToList();

        /// <summary>
        /// Adds a span to the sentence's span collection. The sentence does not look
        /// up or otherwise rearrange the structure of spans. These details are the 
        /// responsibility of clients.
        /// </summary>
        /// <param name="span">Span.</param>
        public void AddSpan(FormatSpan span)
		{
			// The list stays unsorted after this call, and == compares Spans in order, so spans
			// added in different orders make otherwise equal sentences unequal.
			_spans.Add(span);
		}

		/// <summary>
		/// Returns a new list, so adding to or removing from it does not change the sentence.
		/// </summary>
		public List<FormatSpan> GetSpans()
		{
			return new List<FormatSpan>(_spans);
		}

		/// <summary>
		/// A collection of the sentence's words.
		/// </summary>
		/// <value>The words.</value>
		public WordCollection Words => _wordCollection;

		/// <summary>
		/// Total character count in the word set.
		/// </summary>
		/// <value>The word char count.</value>
		public int WordCharCount => _wordCharCount;

		/// <summary>
		/// Total count of alphabetical characters in the sentence.
		/// </summary>
		/// <value>The alpha count.</value>
		public int AlphaCount => _alphaCount;

		/// <summary>
		/// Total count of alphabetical characters in the sentence's queryable words.
		/// </summary>
		/// <value>The alpha count.</value>
		public int QueriableAlphaCount => _queriableAlphaCount;

		/// <summary>
		/// Total count queryable words in the sentence.
		/// </summary>
		/// <value>The queriable word count.</value>
		public int QueriableWordCount => _queriableWordCount;

		/// <summary>
		/// Gets the word count.
		/// </summary>
		/// <value>The word count.</value>
		public int WordCount => _wordCount;

		/// <summary>
		/// A total count of alphabetical words in the sentence.
		/// </summary>
		/// <value>The count.</value>
		public int AlphaWordCount => _alphaWordCount;

		/// <summary>
		/// Gets the weight of the sentence: the sum of the weights of its words.
		/// </summary>
		/// <value>The weight.</value>
		public double Weight => _weight;

		/// <summary>
		/// Gets the non alpha word count.
		/// </summary>
		/// <value>The non alpha word count.</value>
		public int NonAplphaWordCount => _wordCount - _alphaWordCount;

		/// <summary>
		/// Gets the counted word count.
		/// </summary>
		/// <value>The counted word count.</value>
		public int CountedWordCount => _countedWordCount;

		/// <summary>
		/// Total count of stop words in the sentence.
		/// </summary>
		/// <value>The count.</value>
		public int StopWordCount => _stopWordCount;

        /// <summary>
        /// Gets the length of the text of the sentence, minus initial and trailing whitespace.
        /// </summary>
        /// <value>The length.</value>
        public int Length { get { return this.Text.Length; } }

        private bool HasStopWords => StopWordCount > 0;

        /// <summary>
        /// Gets a value indicating whether this instance is queriable.
        /// IsQueriable:= QueriableWordCount > 0 or StopWordCount > 0.
        /// </summary>
        /// <value><c>true</c> if this instance is queriable; otherwise, <c>false</c>.</value>
        public bool IsQueriable => QueriableWordCount > 0 || HasStopWords;

        #endregion Properties



        /// <summary>
        /// Walks the marker matches, copying the text between them into sb, so sb.Length is always
        /// the position in the cleaned text. Opens pair with the most recent unmatched open, like
        /// brackets. For "see {¤here¤} now" it returns "see here now" with a hyperlink span whose
        /// markers sit at 4 and 8.
        /// </summary>
        private static string CleanOldSchoolMarkers(string markedText, List<FormatSpan> spans)
		{
			Stack<OldSchoolHyperlinkMarker> markerStack = new Stack<OldSchoolHyperlinkMarker>();

			int pos = 0;
			StringBuilder sb = new StringBuilder();
			foreach (System.Text.RegularExpressions.Match match in _oldSchoolMarkerRegex.Matches(markedText))
			{
				sb.Append(markedText.Substring(pos, match.Index - pos));

				if (match.Value == "{¤")
				{
					// The open marker waits on the stack until a close pairs with it.
					markerStack.Push(new OldSchoolHyperlinkMarker(sb.Length, match.Value));
				}
				else if (match.Value.StartsWith("{§"))
				{
					// A footnote becomes a placeholder span at its position in the cleaned text;
					// the marker text itself is dropped.
					spans.Add(FormatSpan.CreatePlaceholder(0, new OldSchoolFootnoteMarker(sb.Length, match.Value), SpanStyle.NoteReference));
				}
				else if (match.Value == "¤}")
				{
					ISpanMarker endMarker = new OldSchoolHyperlinkMarker(sb.Length, match.Value);
					if (markerStack.Count > 0)
					{
						spans.Add(FormatSpan.CreateSpan(0, markerStack.Pop(), endMarker, SpanStyle.Hyperlink, 0));
					}
					else
					{
						// A close with no open gets an OutOfScopeMarker at position 0 as its
						// partner, so the link runs from the sentence start.
						var outOfScope = new OutOfScopeMarker(0, endMarker);
						spans.Add(FormatSpan.CreateSpan(0, outOfScope, outOfScope.ScopedSibling, SpanStyle.Hyperlink, 0));
					}
				}
				// Moves past the marker so the next Substring copies only the plain text that
				// follows it.
				pos = match.Index + match.Length;
			}
			sb.Append(markedText.Substring(pos));

			// Any opens still unmatched after the last match are closed by OutOfScopeMarkers
			// placed at the end of the cleaned text.
			while (markerStack.Count > 0)
			{
				OutOfScopeMarker outOfScope = new OutOfScopeMarker(sb.Length, markerStack.Pop());
				spans.Add(FormatSpan.CreateSpan(0, outOfScope.ScopedSibling, outOfScope, SpanStyle.Hyperlink, 0));
			}

			return sb.ToString();
		}
		#region Constructors


		/// <summary>
		/// Initializes a new instance of the <see cref="Dorvevex.LogiTrans2.Sentences.Sentence"/> class.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="lang">Language of the sentence.</param>
		public Sentence(string text, Language lang)
            :this(text, lang, new List<FormatSpan>())
        {
        }
        /// <summary>
        /// Incoming span coordinates are not adjusted for characters that marker cleaning removes.
        /// </summary>
        public Sentence(string text, Language lang, IEnumerable<FormatSpan> markedSpans)
		{
			int leadCount = CountInitialWhitespace(text);
			// When the text is all whitespace the leading count already covers it, so the trailing
			// count is forced to 0; otherwise "   " would be counted twice and the Substring
			// length would go negative. "   " gives an empty _text.
			int trailCount = text.Length > leadCount ? CountTrailingWhitespace(text) : 0;

			_initialWhitespace = text.Substring(0, leadCount);
			_trailingWhitespace = text.Substring(text.Length - trailCount);

			_lang = lang;

			// Only with leading whitespace do incoming spans go through OffsetSpan with that
			// count; otherwise they are copied as given.
			if (leadCount > 0)
			{
				_spans = new List<FormatSpan>();
				foreach (var span in markedSpans)
				{
					_spans.Add(span.OffsetSpan(leadCount));
				}
			}
			else
			{
				_spans = new List<FormatSpan>(markedSpans);
			}

            foreach (var span in _spans)
            {
                if (!_spanDic.ContainsKey(span.Coordinate.Start))
                {
                    _spanDic.Add(span.Coordinate.Start, new List<FormatSpan>());
                }
                _spanDic[span.Coordinate.Start].Add(span);
            }

			// Marker cleaning appends its hyperlink and footnote spans to the same _spans list.
			_text = CleanOldSchoolMarkers(text.Substring(leadCount, text.Length - (leadCount + trailCount)), _spans);

			// Sorting puts incoming spans and spans found during cleaning into one coordinate
			// order.
			_spans.Sort((x, y) => x.Coordinate.CompareTo(y.Coordinate));

			// Must run before LoadWords, since each Word's acronym test reads this flag.
			_isUCaseSentence = !_hasLowerCaseAlphaRegex.IsMatch(_text);

			_wordCharCount = 0;
			_alphaCount = 0;
			_alphaWordCount = 0;
			_queriableAlphaCount = 0;
			_queriableWordCount = 0;

			List<Coordinate> tokenCoords = new List<Coordinate>();
			foreach (System.Text.RegularExpressions.Match m in _wordsInPhraseRegex.Matches(_text))
			{
				tokenCoords.Add(new Coordinate(m.Index, m.Length));
			}

			// Word count equals the number of regex matches, so text with no tokens gives zero
			// words.
			_wordCount = tokenCoords.Count;
			_words = new Word[_wordCount];
			_queriableWords = new List<Word>(_wordCount);
			_countedWords = new List<Word>(_wordCount);
			// LoadWords needs the full coordinate list, because IsCountedPunc looks at each word's
			// neighbours.
			LoadWords(tokenCoords);
			_wordCollection = new WordCollection(this);
			if (lang != null && lang.LangCode == "eng")
			{
				_GetTerminologyTokens = GetCBEngLemmTokens;
				_GetTerminologyTokenCoordinates = GetEnglishTerminologyTokenCoordinates;
			}
			else
			{
				_GetTerminologyTokens = GetTokens;
				// Non-English coordinates are one per word, matching GetTokens' one token per
				// word.
				_GetTerminologyTokenCoordinates = (IList<Word> w) =>
				{
					Coordinate[] coords = new Coordinate[w.Count];
					for (var i = 0; i < w.Count; i++)
					{
						coords[i] = new Coordinate(w[i].Coordinate.Start, w[i].Length);
					}
					return coords;
				};
			}
		}

		#endregion

		#region helper functions
		/// <summary>
		/// Counts leading char.IsWhiteSpace characters with an empty loop body; "" gives 0.
		/// </summary>
		public static int CountInitialWhitespace(string s)
		{
			int i = 0;
			for (; i < s.Length && char.IsWhiteSpace(s[i]); i++) ;
			return i;
		}

		/// <summary>
		/// Scans from the end; for "ab  " the loop stops at i = 1, giving 4 - 1 - 1 = 2, and an
		/// all-whitespace string returns its full length.
		/// </summary>
		public static int CountTrailingWhitespace(string s)
		{
			int i = s.Length - 1;
			for (; i >= 0 && char.IsWhiteSpace(s[i]); i--) ;
			return s.Length - 1 - i;
		}

		/// <summary>
		/// Builds each word and adds it to the counters. IsQueriable means "has letters and is not
		/// a stop word", so every letter word is counted either as queriable or, through the else
		/// branch, as a stop word. Words without letters are never stop words.
		/// </summary>
		private void LoadWords(IReadOnlyList<Coordinate> coords)
		{
			for (int i = 0; i < _wordCount; i++)
			{
				var word = new Word(this, i, coords);

				_wordCharCount += word.Length;
				_weight += word.Weight;
				if (word.HasAlphas)
				{
					_alphaWordCount++;
					_alphaCount += word.AlphaChars;
					if (word.IsQueriable)
					{
						_queriableWordCount++;
						_queriableAlphaCount += word.AlphaChars;
						_queriableWords.Add(word);
					}
					else if (word.IsStopWord)
						_stopWordCount++;
				}
				if (word.IsCounted)
				{
					_countedWordCount++;
					_countedWords.Add(word);
				}

				_words[i] = word;
			}
		}

		public override string ToString()
		{
			return this.Text;
		}


		/// <summary>
		/// Gets the part of the text corresponding to the given coordinate, as a string.
		/// </summary>
		/// <returns>The part of the string referred to by the coordinate.</returns>
		/// <param name="c">C.</param>
		public string ToString(Coordinate c)
		{
			// The coordinate is relative to Text, the trimmed and cleaned string, not to
			// OriginalText.
			return this.Text.Substring(c.Start, c.Length);
		}


		/// <summary>
		/// Returns a copy of the sentence text, with hyperlink and footnote markers removed.
		/// </summary>
		/// <returns>The clean text.</returns>
		public string ToCleanText()
		{
			// Same string as Text; the markers were already removed in the constructor.
			return _text;
		}

		/// <summary>
		/// Joins only counted words, lowercased, separated by single spaces.
		/// </summary>
		public virtual string ToWords()
		{
			return this.AsWords(0, _wordCount);
		}

		/// <summary>
		/// Includes every token, counted or not, lowercases it invariantly and turns ’ into an
		/// apostrophe, so "Don’t stop." becomes "don't stop .". It reads _words[0] directly, so the
		/// sentence must have at least one word.
		/// </summary>
		public virtual string ToPunctuatedWords()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(_words[0].ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Replace('’', '\''));
			for (int i = 1; i < _words.Length; i++)
			{
				sb.Append(' ');
				sb.Append(_words[i].ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Replace('’', '\''));
			}

			return sb.ToString();
		}

		/// <summary>
		/// A new array, so changing it does not touch the sentence's words.
		/// </summary>
		public Word[] AllWords() { return GetSubset(0, _wordCount); }

		/// <summary>
		/// There is no range check beyond array indexing; when start + len passes the word count,
		/// the loop throws IndexOutOfRangeException.
		/// </summary>
		public Word[] GetSubset(int start, int len)
		{
			Word[] subset = new Word[len];

			for (int i = start; i < start + len; i++)
				subset[i - start] = _words[i];

			return subset;
		}

		public double GetSubsetWeight(int start, int len)
		{
			double sum = 0;

			for (int i = start; i < start + len; i++)
				sum += _words[i].Weight;

			return sum;
		}
		
		/// <summary>
		/// Skips uncounted words and drops the last trailing space, returning "" when the range
		/// holds no counted word. In "x (y)" the "(" touches "y", so it is uncounted and the result
		/// is "x y".
		/// </summary>
		public string AsWords(int first, int count)
		{
			StringBuilder sb = new StringBuilder();

			for (int i = first; i < first + count; i++)
			{
				if (_words[i].IsCounted)
				{
					sb.Append(_words[i].ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture));
					sb.Append(' ');
				}
			}

			return sb.Length > 0 ? sb.ToString(0, sb.Length - 1) : string.Empty;
		}

		/// <summary>
		/// Fills the array in text order with lowercased counted words; its size comes from the
		/// count LoadWords computed.
		/// </summary>
		public string[] GetCountedWords()
		{
			string[] saTerms = new string[this.CountedWordCount];

			int j = 0;
			for (int i = 0; i < this.WordCount; i++)
			{
				if (_words[i].IsCounted)
				{
					saTerms[j++] = _words[i].ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture);
				}
			}

			return saTerms;
		}

		/// <summary>
		/// Returns the lowercased original text of each queriable word, not its token form.
		/// </summary>
		public string[] GetQueriableWords()
		{
			string[] saTerms = new string[this.QueriableWordCount];

			for (int i = 0; i < this.QueriableWordCount; i++)
			{
				saTerms[i] = _queriableWords[i].ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture);
			}

			return saTerms;
		}

		/// <summary>
		/// Index is a word's character start in Text, so the result spans from the first word's
		/// start to the last word's end, including any whitespace and punctuation in between.
		/// </summary>
		public static Coordinate GetSubsetTextCoordinate(Word firstWord, Word lastWord)
		{
			int first = firstWord.Index;
			int length = (lastWord.Index + lastWord.Length) - firstWord.Index;
			return new Coordinate(first, length);
		}
		#endregion

		#region Term stuff

		/// <summary>
		/// Token form (ToToken) of queriable words only.
		/// </summary>
		public string[] ToQueryTokens()
		{
			return GetTokens(_queriableWords);
		}

		/// <summary>
		/// Token form of counted words, so spaced punctuation and numbers are included.
		/// </summary>
		public string[] ToTokens()
		{
			return GetTokens(_countedWords);
		}

		/// <summary>
		/// Output follows the language delegate, so an English sentence can return more tokens than
		/// it has counted words.
		/// </summary>
		public string[] ToTerminologyTokens()
		{
			return _GetTerminologyTokens(_countedWords);
		}

		/// <summary>
		/// Always uses English lemmatization, whatever the sentence's language.
		/// </summary>
		internal string[] ToCBEnglishLemmatizedTokens()
		{
			return GetCBEngLemmTokens(_countedWords);
		}

		/// <summary>
		/// Uses every word, including uncounted punctuation, and reads terms[0], so it needs at
		/// least one token.
		/// </summary>
		public string AsPuncuatedTerminologyTokenizedSequence()
		{
			var terms = _GetTerminologyTokens(_words);
			StringBuilder sb = new StringBuilder(terms[0]);
			for (int i = 1; i < terms.Length; i++)
			{
				sb.Append(' ');
				sb.Append(terms[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// trmTokenCoords is a range of terminology-token indices with End exclusive. It maps the
		/// range to character positions of the counted words' tokens and returns the text from the
		/// first token's start to the end of token End - 1, including what lies between. For "red
		/// big car", range 1..3 yields "big car".
		/// </summary>
		public string GetTermText(Coordinate trmTokenCoords)
		{
			var trmCoords = _GetTerminologyTokenCoordinates(_countedWords);
			var start = trmCoords[trmTokenCoords.Start].Start;
			var len = trmCoords[trmTokenCoords.End - 1].End - start;
			return Text.Substring(start, len);
		}
		#endregion Term stuff
		#region Object Stuff
		/// <summary>
		/// XOR makes span order irrelevant, and two equal spans cancel each other out. Language and
		/// whitespace are not included.
		/// </summary>
		public override int GetHashCode()
		{
			int spanCodes = 0;
			foreach (var span in this.Spans)
			{
				spanCodes ^= span.GetHashCode();
			}
			return Tuple.Create(this.Text, spanCodes).GetHashCode();
		}

		/// <summary>
		/// Any non-null object that is not a Sentence throws InvalidCastException at the cast.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			else
				return Equals((Sentence)obj);
		}

		public bool Equals(Sentence other)
		{
			return this == other;
		}

		/// <summary>
		/// Two nulls are equal and a single null is not. Otherwise only Text and the span sequence
		/// in order are compared; language and surrounding whitespace are ignored.
		/// </summary>
		public static bool operator ==(Sentence x, Sentence y)
		{
			if (x is null)
			{
				if (y is null)
					return true;
				else
					return false;
			}
			else if (y is null)
				return false;
			else 
				return x.Text == y.Text 
					&& x.Spans.SequenceEqual(y.Spans);
		}

		public static bool operator !=(Sentence x, Sentence y)
		{
			return !(x == y);
		}
		#endregion Object Stuff

		#region Traversal and lookup
		/// <summary>
		/// Walks words keeping the previous word's End. An index from that End through the current
		/// word's End maps to the current word, so a gap before a word maps to that word and an
		/// index at a word's End maps to it. Any later index returns Last.
		/// </summary>
		public Word GetClosestWord(int textIndex)
		{
			var textlen = 0;
			foreach (var word in _wordCollection)
			{
				if (textIndex >= textlen && textIndex <= word.Coordinate.End)
					return word;
				textlen = word.Coordinate.End;
			}
			return _wordCollection.Last;
		}

		/// <summary>
		/// Describes where a text coordinate falls in words: the first and last word indices and
		/// the character offsets inside those words.
		/// </summary>
		public class CoordinateInfo
		{
			public int StartWordIndex { get; private set; }
			public int EndWordIndex { get; private set; }
			public int NumWords { get; private set; }
			public int IndexOfStartInFirstWord { get; private set; }
			public int IndexOfEndInLastWord { get; private set; }

			public CoordinateInfo(int startWordIndex, int indexOfStartInFirstWord, int endWordIndex, int indexOfEndInLastWord)
			{
				this.StartWordIndex = startWordIndex;
				this.IndexOfStartInFirstWord = indexOfStartInFirstWord;
				this.EndWordIndex = endWordIndex;
				this.IndexOfEndInLastWord = indexOfEndInLastWord;
			}
		}

		/// <summary>
		/// Finds the first word whose End passes coord.Start, then the first word from there whose
		/// End reaches coord.End. A start inside whitespace gives a negative
		/// IndexOfStartInFirstWord. If no word qualifies, for example when the coordinate lies past
		/// the last word, a plain Exception is thrown.
		/// </summary>
		public CoordinateInfo GetCoordinateInfo(Coordinate coord)
		{
			int i;
			for (i = 0; i < this.Words.Count; i++)
			{
				if (Words[i].Coordinate.End > coord.Start)
				{
					int wordIndex = i;
					var charPos = coord.Start - Words[i].Coordinate.Start;
					for (int j = i; j < this.Words.Count; j++)
					{
						if (coord.End <= Words[j].Coordinate.End)
						{
							var wordIndexEnd = j;
							var endCharPos = coord.End - Words[j].Coordinate.Start;
							return new CoordinateInfo(wordIndex, charPos, wordIndexEnd, endCharPos);
						}
						i = j;
					}
				}
			}
			throw new Exception("Bad Programmer!");
		}

		private class HlCoord
		{
			public int Start { get; private set; }
			public int End { get; private set; }

			public HlCoord(int start, int end)
			{
				this.Start = start;
				this.End = end;
			}
		}

		/// <summary>
		/// Wrapper for words in the sentence.
		/// </summary>
		public class WordCollection : IEnumerable<Word>
		{
			private Sentence _parent;

			internal WordCollection(Sentence parent)
			{
				_parent = parent;
			}

			public Word First => _parent._words[0];

			public Word Last => _parent._words[_parent._words.Length - 1];

			public Word this[int index] => _parent._words[index];

			/// <summary>
			/// Uses Word equality, which compares lowercase-text hashes, so it returns the first
			/// word with the same text in any case, not the given instance. In "The cat saw the
			/// dog", the "the" at ordinal 3 gives 0.
			/// </summary>
			public int IndexOf(Word item)
			{
				for (int i = 0; i < _parent._words.Length; i++)
				{
					if (item.Equals(_parent._words[i]))
					{
						return i;
					}
				}
				return -1;
			}

			public bool Contains(Word item)
			{
				return IndexOf(item) != -1;
			}

			public int Count => _parent._words.Length;

			public IEnumerator<Word> GetEnumerator()
			{
				return _parent._words.AsEnumerable().GetEnumerator();
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return _parent._words.GetEnumerator();
			}
		}
		#endregion Traversal and lookup

		#region Word/character stuff
		/// <summary>
		/// Represents a single word in a sentence.
		/// </summary>
		public class Word
		{
			private enum CharType
			{
				Alpha,
				Numeric,
				Punctuation
			}
			#region Fields
			protected Coordinate _coordinate;
			readonly int _ordinal;
			readonly int _alphaChars;
			readonly int _numericChars;
			readonly int _nonAlphanumChars;
			readonly bool _endsWithS;
			/// <summary>
			/// Number of leading characters the token methods skip; set to 2 when the second
			/// character is punctuation, so "l'eau" yields "eau".
			/// </summary>
			readonly int _startOffset;
			/// <summary>
			/// Characters to drop from the end: -2 when the next-to-last character is punctuation
			/// ("John's" gives "john"), -1 for a trailing s or S ("cars" gives "car").
			/// </summary>
			readonly int _endOffset;
			readonly bool _isAcronym;
			readonly Sentence _parent;
			readonly double _weight;
			readonly bool _isStopWord;
			readonly bool _isNumeric;
			readonly bool _isCounted;
			/// <summary>
			/// Index in Text just past the word's last character.
			/// </summary>
			readonly int _max;
			readonly CharType[] _charTypes;
			/// <summary>
			/// Hash of the lowercased text; it drives equality, GetHashCode and the stop-word
			/// lookup.
			/// </summary>
			readonly int _hashCode;
			readonly Func<string> _ToTokenMethod, _ToEnglishLemmatizedTokenMethod;
			/// <summary>
			/// Cache for ToEnglishLemmatizedToken; null until first use.
			/// </summary>
			string _enLemmToken;

			#endregion

			#region Properties
			public Coordinate Coordinate { get { return _coordinate; } }

			/// <summary>
			/// A character offset into Parent.Text, not the word's position in the sentence;
			/// Ordinal holds that.
			/// </summary>
			public int Index { get { return this.Coordinate.Start; } }

			public int Length { get { return this.Coordinate.Length; } }

			public int Ordinal { get { return _ordinal; } }

			public int AlphaChars { get { return _alphaChars; } }

			public int NumericChars { get { return _numericChars; } }

			public int NonAlphanumChars { get { return _nonAlphanumChars; } }

			public bool EndsWithS { get { return _endsWithS; } }

			internal int TermStartOffset { get { return _startOffset; } }

			public bool IsAcronym { get { return _isAcronym; } }

			public Sentence Parent { get { return _parent; } }

			public double Weight { get { return _weight; } }

			public bool IsStopWord { get { return _isStopWord; } }

			public virtual bool IsPlacemark { get { return false; } }

			public bool IsNumeric { get { return _isNumeric; } }

			public virtual bool IsPunctuation { get; protected set; }

			public bool IsQueriable { get { return this.HasAlphas && !IsStopWord ; } }

			public bool IsCounted { get { return _isCounted; } }

			public bool HasAlphas { get { return this.AlphaChars > 0; } }

			#region helpers
			/// <summary>
			/// Punctuation counts only in sentences with more than one token, and only when a gap
			/// separates it from both neighbours; a missing neighbour at either end counts as a
			/// gap. "a - b" counts the dash, while the "." in "end." touches the word and does not
			/// count.
			/// </summary>
			private static bool IsCountedPunc(int ordinal, IReadOnlyList<Coordinate> coords)
			{
				return coords.Count > 1
					&& (ordinal == 0 || coords[ordinal].Start - coords[ordinal - 1].End > 0)
					&& (ordinal == coords.Count - 1 || coords[ordinal + 1].Start - coords[ordinal].End > 0);
			}
			#endregion
			#endregion

			#region Constructors
			internal Word(Sentence p, int ordinal, IReadOnlyList<Coordinate> coords)
				: this(p, ordinal, coords, false)
			{
			}

			/// <summary>
			/// For markers only parent, ordinal and coordinate are set; character types, hash,
			/// weight, flags and token delegates keep their defaults.
			/// </summary>
			protected Word(Sentence p, int ordinal, IReadOnlyList<Coordinate> coords, bool isMarker)
			{
				_parent = p;
				_ordinal = ordinal;
				_coordinate = coords[ordinal];
				_numericChars = 0;
				_nonAlphanumChars = 0;
				_isAcronym = false;

				if (isMarker)
					return;

				bool isAcronymPattern;
				// The out arguments are positional: _isAcronym receives GatherCharTypes'
				// isAcronymPattern result, and the local isAcronymPattern receives its allUpper
				// result.
				GatherCharTypes(this.Index, this.Length, Parent, out _charTypes, out _max, out _alphaChars, out _numericChars, out _nonAlphanumChars, out _isAcronym, out isAcronymPattern);

				_hashCode = this.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).GetHashCode();

				// Tokens with no letters weigh 0.1: pure punctuation depends on IsCountedPunc,
				// while anything with a digit (such as "10,000") is numeric and always counted.
				if (this.AlphaChars == 0)
				{
					// anything that's not all alpha might be a term break
					if (this.NumericChars == 0)
					{
						_weight = 0.1;
						this.IsPunctuation = true;
						_isCounted = IsCountedPunc(ordinal, coords);
					}
					else
					{
						_weight = 0.1;
						_isNumeric = true;
						_isCounted = true;
					}
				}
				else // token has at least one alphachar
				{

					if (!_isAcronym)
					{
						// Without the alternating pattern, a word is an acronym when it has at
						// least two letters, all uppercase, and either the sentence has lowercase
						// letters or the word is the whole sentence. In an all-caps "THE NASA
						// PLAN", "NASA" is therefore not an acronym.
						_isAcronym = AlphaChars > 1 && isAcronymPattern && ( !Parent._isUCaseSentence || (this.Index == 0 && this.Length == Parent.Text.Length) );
					}

					// Any non-acronym with exactly one letter, such as "a" or "x2", is a stop
					// word. Otherwise the language's stop-word table is checked by the
					// lowercase-text hash.
					if (!_isAcronym && (this.AlphaChars == 1 ||
						Parent._lang != null && StopWordProvider.Default[Parent._lang.LangCode].ContainsKey(_hashCode)))
					{
						_isStopWord = true;
						_weight = 0.2;
						_isCounted = true;
					}
					else
					{
						// regular word or acronym
						_weight = 1.0;
						_isCounted = true;
					}
				}

				// Only the first matching rule sets an offset, and acronyms and words of two
				// characters or fewer are never trimmed. mx is the word's last character in Text.
				if (!_isAcronym && this.Length > 2)
				{
					var mx = _max - 1;
					if (_charTypes[this.Length - 2] == CharType.Punctuation)
						_endOffset = -2;
					else if (_charTypes[1] == CharType.Punctuation)
						_startOffset = 2;
					else if (Parent.Text[mx] == 's' || Parent.Text[mx] == 'S')
					{
						_endsWithS = true;
						_endOffset = -1;
					}
				}

				// Acronyms use ToAcronymToken for both token forms. Other words get the lemmatizer
				// path, with plain tokens from ToAlphaToken when every character is a letter and
				// there are at least two, else from ToLogiTransToken.
				if (_isAcronym)
				{
					_ToTokenMethod = _ToEnglishLemmatizedTokenMethod = ToAcronymToken;
				}
				else
				{
					_ToEnglishLemmatizedTokenMethod = ToEnglishLemmatizedToken;
					if (this.AlphaChars > 1 && this.AlphaChars == this.Length)
						_ToTokenMethod = ToAlphaToken;
					else
						_ToTokenMethod = ToLogiTransToken;
				}
			}

			/// <summary>
			/// isAcronymPattern stays true only for tokens of two or more characters that alternate
			/// a letter or digit with a single punctuation character, beginning with a letter or
			/// digit: "U.S.A" passes, "USA" fails. allUpper stays true when no letter is lowercase.
			/// Letters are whatever is neither digit nor punctuation.
			/// </summary>
			private static void GatherCharTypes(int index, int length, Sentence parent, out CharType[] charTypes, out int max, out int alphas, out int numerics, out int nonAlphanums, out bool isAcronymPattern, out bool allUpper)
			{
				numerics = 0;
				nonAlphanums = 0;
				charTypes = new CharType[length];
				max = index + length;
				int j = 0;
				CharType charType;
				bool last = true;
				isAcronymPattern = length > 1;
				allUpper = true;
				for (int i = index; i < max; i++)
				{
					if (char.IsLetter(parent.Text[i]))
					{
						charType = CharType.Alpha;
						if (allUpper)
							allUpper = char.IsUpper(parent.Text[i]);
						if (isAcronymPattern)
							isAcronymPattern = last;
						last = false;
					}

					else if (char.IsDigit(parent.Text[i]))
					{
						charType = CharType.Numeric;
						numerics++;
						if (isAcronymPattern)
							isAcronymPattern = last;
						last = false;
					}
					else
					{
						charType = CharType.Punctuation;
						nonAlphanums++;
						if (isAcronymPattern)
							isAcronymPattern = !last;
						last = true;
					}

					charTypes[j++] = charType;
				}
				alphas = length - numerics - nonAlphanums;
			}
			#endregion

			#region Methods

			#region token/term

			internal string ToToken()
			{
				return _ToTokenMethod();
			}

			public string ToCBEnglishLemmatizedToken()
			{
				return _ToEnglishLemmatizedTokenMethod();
            }

            /// <summary>
            /// Walks the characters between the two trim offsets: letters are lowercased, each run
            /// of digits becomes one '0' and each run of punctuation one '_'. "covid-19" becomes
            /// "covid_0".
            /// </summary>
            private string ToLogiTransToken()
            {
                StringBuilder sb = new StringBuilder(this.Length + _endOffset);
                var index = Index;
                for (int i = this.Length + _endOffset, j = TermStartOffset; j < i; j++)
                {
                    int ii = j + index;
                    if (_charTypes[j] == CharType.Alpha)
                        sb.Append(char.ToLowerInvariant(Parent.Text[ii]));
                    else if (_charTypes[j] == CharType.Numeric)
                    {
                        sb.Append('0');
                        for (int c = j + 1; c < i && _charTypes[c] == CharType.Numeric; c++)
                            j++;
                    }
                    else if (_charTypes[j] == CharType.Punctuation)
                    {
                        sb.Append('_');
                        for (int c = j + 1; c < i && _charTypes[c] == CharType.Punctuation; c++)
                            j++;
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Used only for all-letter words; those never get a start offset or a -2 end offset,
            /// so only a trailing s is trimmed ("Books" becomes "book").
            /// </summary>
            private string ToAlphaToken()
            {
                return Parent.Text.Substring(this.Index, this.Length + _endOffset).ToLowerInvariant();
            }

            /// <summary>
            /// Lowercases the first character, then adds '_' before each later letter or digit and
            /// drops punctuation: "U.S.A" becomes "u_s_a" and "NASA" becomes "n_a_s_a".
            /// </summary>
            private string ToAcronymToken()
            {
                StringBuilder sb = new StringBuilder(this.Length * 2);
                sb.Append(char.ToLowerInvariant(Parent.Text[this.Index]));
                for (int i = this.Index + 1; i < _max; i++)
                {
                    if (char.IsLetterOrDigit(Parent.Text[i]))
                    {
                        sb.Append('_');
                        sb.Append(char.ToLowerInvariant(Parent.Text[i]));
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Lemmatizes the lowercased text once, removes the last two characters when Helper
            /// reports a possessive ending, and caches the result for later calls.
            /// </summary>
            private string ToEnglishLemmatizedToken()
            {
                if (_enLemmToken == null)
                {
                    _enLemmToken = LogiTrans2.Terminology.EnglishLemmatizer.GetToken(ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture));
                    if (Helper.IsPossessiveEnding(_enLemmToken))
                    {
                        _enLemmToken = _enLemmToken.Substring(0, _enLemmToken.Length - 2);
                    }
                }
                return _enLemmToken;
            }
            #endregion

            public override string ToString()
            {
                return this.Parent.Text.Substring(this.Index, this.Length);
            }

            public override int GetHashCode()
            {
                return _hashCode;
            }

            /// <summary>
            /// A non-null object that is not a Word throws InvalidCastException; null returns false
            /// through ==.
            /// </summary>
            public override bool Equals(object obj)
            {
                return Equals((Word)obj);
            }

            /// <summary>
            /// Only the cached lowercase-text hashes are compared, so words with the same text at
            /// different positions or in different case are equal.
            /// </summary>
            public static bool operator ==(Word x, Word y)
            {
                bool xNull = x is null;
                bool yNull = y is null;

                if (!xNull && !yNull)
                    return x._hashCode == y._hashCode;
                else
                    return xNull == yNull;
            }

            public static bool operator !=(Word x, Word y)
            {
                return !(x == y);
            }

            public bool Equals(Word other) => this == other;

            #endregion
        }
        #endregion Word/character stuff

        /// <summary>
        /// l is how far the start lies before 0, and r adds how far End runs past the text. For a
        /// 10-character text, a span at -2 with End 3 gets l = 2 and r = 2, giving start 0 and
        /// length reduced by 2. A new span is built from the markers' tags, not the markers
        /// themselves.
        /// </summary>
        internal static FormatSpan ClipSpanToText(FormatSpan s, string text)
        {
            int l = s.Coordinate.Start < 0 ? System.Math.Abs(s.Coordinate.Start) : 0;
            int r = l + (s.Coordinate.End > text.Length - 1 ? s.Coordinate.End - text.Length : 0);
            return FormatSpan.Create(s.Id, s.Coordinate.Start + l, s.Coordinate.Length - r, s.StartMark.Tag, s.EndMark.Tag, s.Style, s.SubStyle);
        }
    }
}
