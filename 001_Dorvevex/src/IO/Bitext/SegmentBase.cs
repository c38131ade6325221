/*
 * Holds a source and target text pair, the format codes to insert into each at character offsets,
 * and the spans that go with them. One constructor takes texts with codes and parses spans from
 * the markup that GetMarkup rebuilds; another takes spans and derives the codes from them.
 * IsTmxCodes tells whether the code lists hold TMX elements or plain b, i and u tags, and the two
 * conversion methods do nothing when the codes are already in the wanted form. ParseSegData turns
 * raw tagged strings into text and codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dorvevex.ContentParsing;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;

namespace Dorvevex.IO.Bitext
{
	public class SegmentBase
	{
		int _segId;
		string _srcText;
		string _tgtText;
		bool _isTmxCodes;
		readonly double _score;
		private readonly Dictionary<string, string> _srcValueAttributes;
		private readonly Dictionary<string, string> _tgtValueAttributes;
		public int ID
		{
			get
			{
				return _segId;
			}
			set
			{
				_segId = value;
			}
		}

		public double Score
		{
			get
			{
				return _score;
			}
		}

		public virtual string SrcText
		{
			get
			{
				return _srcText;
			}
			set
			{
				_srcText = value;
			}
		}

		public virtual string TgtText
		{
			get
			{
				return _tgtText;
			}
			set
			{
				_tgtText = value;
			}
		}

		public bool IsTmxCodes
		{
			get
			{
				return _isTmxCodes;
			}
			set
			{
				_isTmxCodes = value;
			}
		}
		/// <summary>
		/// Codes must be in ascending position order and within the text length, because GetMarkup
		/// and GetAlignEditorText cut the text from one code's position to the next.
		/// </summary>
		public IReadOnlyList<FormatCode> TgtCodeInserts { get; private set; }

		public IReadOnlyList<FormatCode> SrcCodeInserts { get; private set; }

		/// <summary>
		/// The flag keeps a second call from wrapping codes that are already TMX elements.
		/// </summary>
		public void TmxifyFormatCodes()
		{
			if (!_isTmxCodes)
			{
				SrcCodeInserts = SrcCodeInserts.ToTmxCodes();
				TgtCodeInserts = TgtCodeInserts.ToTmxCodes();
				_isTmxCodes = true;
			}
		}
		/// <summary>
		/// Undoes TmxifyFormatCodes, so that TMX segments can be written as XML or HTML bitext.
		/// </summary>
		public void FromTmxFormatCodes()
		{
			if (_isTmxCodes)
			{
				SrcCodeInserts = SrcCodeInserts.FromTmxCodes();
				TgtCodeInserts = TgtCodeInserts.FromTmxCodes();
				_isTmxCodes = false;
			}
		}
		public IReadOnlyList<FormatSpan> SrcSpans { get; protected set; } = new List<FormatSpan>();

		/// <summary>
		/// Kept as a mutable list so that AddToTgtSpans can append to it; the setter copies the
		/// given list, while SrcSpans keeps the reference it is given.
		/// </summary>
		protected List<FormatSpan> _tgtSpans = new List<FormatSpan>();
        public IReadOnlyList<FormatSpan> TgtSpans
		{
			get { return _tgtSpans; }
			protected set { _tgtSpans = new List<FormatSpan>(value); }
		}

		/// <summary>
		/// The private constructor replaces this instance with the collection passed in, kept by
		/// reference, so AddProperty writes into the caller's collection.
		/// </summary>
		private readonly SegmentAttributeCollection _attributes = new SegmentAttributeCollection();

		public SegmentAttributeCollection Attributes
		{
			get { return _attributes; }
		}

		public virtual Dictionary<string, string> SrcValueAttributes
		{
			get
			{
				return _srcValueAttributes;
			}
		}

		public virtual Dictionary<string, string> TgtValueAttributes
		{
			get
			{
				return _tgtValueAttributes;
			}
		}

        public SegmentBase(int id, string srcText,string tgtText):
            this(id, 0, new FormattedText(srcText, new FormatCode[0]),
                 new FormattedText(tgtText, new FormatCode[0]),
                 new SegmentAttributeCollection(),
                 TaggedTextParsingTool.Default){}

        /// <summary>
        /// The code lists must be set before SrcMarkup and TgtMarkup run, since the spans are
        /// parsed from the markup that those codes produce.
        /// </summary>
        public SegmentBase(int id, double score, FormattedText srcData, FormattedText tgtData,
		                   SegmentAttributeCollection attributes,TaggedTextParsingTool parsingTool)
            : this(id, score, attributes)
		{
			_srcText = srcData.Text;
			_tgtText = tgtData.Text;
            SrcCodeInserts = srcData.FormatCodes;
            TgtCodeInserts = tgtData.FormatCodes;
            SrcSpans = TaggedText.Parse(SrcMarkup(), parsingTool).Spans;
            TgtSpans = TaggedText.Parse(TgtMarkup(), parsingTool).Spans;
		}

		public SegmentBase(int id, double score, string srcText, string tgtText,
		                   IReadOnlyList<FormatSpan> srcSpans, IReadOnlyList<FormatSpan> tgtSpans, 
						   SegmentAttributeCollection attributes) :
                           this(id, score, attributes)
		{
			_srcText = srcText;
			_tgtText = tgtText;
			SrcSpans = srcSpans;
			TgtSpans = tgtSpans;
            SrcCodeInserts = srcSpans.ToFormatCodeCollection();
            TgtCodeInserts = tgtSpans.ToFormatCodeCollection();
		}

        private SegmentBase(int id, double score, SegmentAttributeCollection attributes)
		{
			_segId = id;
			_score = score;
			_attributes = attributes;
			_srcValueAttributes = new Dictionary<string, string>();
			_tgtValueAttributes = new Dictionary<string, string>();
		}

		public virtual void FormatAsFirstSegement(bool isTmx)
		{
			if (isTmx)
			{
				FormatAsFirstTmxSegement();
			}
			else
			{
				FormatAsFirstSegement();
			}
		}
		/// <summary>
		/// Replaces any existing codes with one bold pair around the whole text; for a 5 character
		/// source text that is &lt;b&gt; at 0 and &lt;/b&gt; at 5. Spans are left unchanged.
		/// </summary>
		public virtual void FormatAsFirstSegement()
		{
			SrcCodeInserts = new FormatCode[] { new FormatCode(0, "<b>"), new FormatCode(_srcText.Length, "</b>") };

			TgtCodeInserts = new FormatCode[] { new FormatCode(0, "<b>"), new FormatCode(_tgtText.Length, "</b>") };
		}

		/// <summary>
		/// After the bold pair is made, ToTmxCodes turns &lt;b&gt; into a bpt element with i="0"
		/// and type "bold" that holds the escaped tag, and it turns &lt;/b&gt; into an ept element
		/// with the same i.
		/// </summary>
		public virtual void FormatAsFirstTmxSegement()
		{
			FormatAsFirstSegement();
			SrcCodeInserts = SrcCodeInserts.ToTmxCodes();
			TgtCodeInserts = TgtCodeInserts.ToTmxCodes();
			_isTmxCodes = true;
		}

		/// <summary>
		/// Swaps texts, code lists and spans; the ID, the score and all attributes stay as they
		/// are.
		/// </summary>
		public virtual void Flip()
		{
			string tempText = _srcText;
			_srcText = _tgtText;
			_tgtText = tempText;

			var tempCodeList = SrcCodeInserts;
			SrcCodeInserts = TgtCodeInserts;
			TgtCodeInserts = tempCodeList;

			IReadOnlyList<FormatSpan> tempSpanList = SrcSpans;
			SrcSpans = TgtSpans;
			TgtSpans = tempSpanList;
		}

		public void AddProperty(string type, string value)
		{
			_attributes.AddAttribute(type, value);
		}

		/// <summary>
		/// For TMX, the element name of each matched tag, read up to the first space and
		/// lowercased, must be bpt, ept, it, ph or hi, or the call throws before any text is built.
		/// Both &lt;bpt i="1"&gt; and &lt;/bpt&gt; yield bpt. In the other mode only b, i and u
		/// tags match, and the plain parser is used.
		/// </summary>
		public static FormattedText ParseSegData(ParseMethod method, string data)
		{
			var tags = (method == ParseMethod.Tmx ? _tmxTagRegEx : _tagRegEx).Matches(data);
			if (method == ParseMethod.Tmx)
			{
				string _tagName;
				foreach (System.Text.RegularExpressions.Match tag in tags)
				{
                    int spaceIndex = tag.Groups[1].Captures[0].Value.IndexOf(' ');
                    if (spaceIndex > -1)
                    {
                        _tagName = tag.Groups[1].Captures[0].Value.Substring(0, spaceIndex).ToLower(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        _tagName = tag.Groups[1].Captures[0].Value.ToLower(CultureInfo.InvariantCulture);
                    }
                    if (_tagName != "bpt" && _tagName != "ept" && _tagName != "it" && _tagName != "ph" && _tagName != "hi")
                    {
                        throw new InvalidFormatCodeException(_tagName + " is not a valid tmx element name");
                    }
				}
				return TmxBitextReader.ParseRawSegData(data, tags);
			}
			else
			{
				return ParseRawSegData(data, tags);
			}
		}
		public string SrcMarkup()
		{
			return GetMarkup(_srcText, SrcCodeInserts);
		}
        public string TgtMarkup()
        {
            return GetMarkup(_tgtText, TgtCodeInserts);
        }

        static Regex _tagRegEx = new Regex(@"</?[biu]>", RegexOptions.IgnoreCase);
        // Group 1 is the element name with its attributes, without the slashes.
        static Regex _tmxTagRegEx = new Regex(@"</?([^<>]+?)/?>");
        /// <summary>
        /// Copies the text between consecutive code positions with &amp;, &lt; and &gt; escaped,
        /// and puts the data of each code in as it is. For the text a&lt;c with a &lt;b&gt; code at
        /// 1, the result is a&lt;b&gt;&amp;lt;c.
        /// </summary>
        private static string GetMarkup(string textData, IEnumerable<FormatCode> codeInserts)
		{
			StringBuilder result = new StringBuilder();
			int overallPos = 0;
			foreach (var code in codeInserts)
			{
				// & is replaced first so that the & of the entities added afterwards is not
				// escaped again.
				result.Append(textData.Substring(overallPos, code.Position - overallPos)
					.Replace("&", "&amp;")
					.Replace("<", "&lt;")
					.Replace(">", "&gt;"));
				result.Append(code.Data);
				overallPos = code.Position;
			}
			result.Append(textData.Substring(overallPos, textData.Length - overallPos)
				.Replace("&", "&amp;")
				.Replace("<", "&lt;")
				.Replace(">", "&gt;"));
			return result.ToString();
		}

		public string SrcEditorText()
		{
			return GetAlignEditorText(_srcText, SrcCodeInserts);
		}
		public string TgtEditorText()
		{
			return GetAlignEditorText(_tgtText, TgtCodeInserts);
		}

		/// <summary>
		/// Unlike GetMarkup, this escapes only the b, i and u tags found literally in the text, in
		/// any letter case, so that an editor does not take them for codes; other characters pass
		/// through unchanged.
		/// </summary>
		private static string GetAlignEditorText(string textData, IEnumerable<FormatCode> codeInserts)
		{
			var result = new StringBuilder();
			var overallPos = 0;
			foreach (FormatCode code in codeInserts)
			{
				result.Append(_formatRx.Replace(textData.Substring(overallPos, code.Position - overallPos), @"&lt;$1&gt;"));
				result.Append(code.Data);
				overallPos = code.Position;
			}
			result.Append(_formatRx.Replace(textData.Substring(overallPos, textData.Length - overallPos), @"&lt;$1&gt;"));
			return result.ToString();
		}

		/// <summary>
		/// Reverses GetAlignEditorText: escaped lowercase b, i and u tags in the text become
		/// literal again, and each matched tag becomes a code at the length of the plain text built
		/// so far. For a&amp;lt;b&amp;gt;&lt;i&gt;c the text is a&lt;b&gt;c with &lt;i&gt; at 4,
		/// and RefactorCodes then adds &lt;/i&gt; at 5 to close it.
		/// </summary>
		private static FormattedText ParseRawSegData(string data, MatchCollection tags)
		{
			var result = new StringBuilder();
			var codes = new FormatCode[tags.Count];
			int overallPos = 0;
			for (int i = 0; i < tags.Count; i++)
			{
				System.Text.RegularExpressions.Match tag = tags[i];

				result.Append(_unformatRx.Replace(data.Substring(overallPos, tag.Index - overallPos), @"<$1>"));

				codes[i] = new FormatCode(result.Length, data.Substring(tag.Index, tag.Length));
				overallPos = tag.Index + tag.Length;
			}
			result.Append(_unformatRx.Replace(data.Substring(overallPos, data.Length - overallPos), @"<$1>"));
			var inCodes = RefactorCodes(codes, result.Length);
			return new FormattedText(result.ToString(), inCodes);
		}

        private readonly static Regex _formatRx = new Regex(@"<(/?[biu])>", RegexOptions.IgnoreCase);
        private readonly static Regex _unformatRx = new Regex(@"&lt;(/?[biu])&gt;");

		/// <summary>
		/// Turns the raw tag sequence into properly nested pairs. A leading run of closings at
		/// offset 0 and a trailing run of openings at the text end are dropped, since they wrap
		/// nothing. A closing that crosses open tags closes them at its own position and reopens
		/// them right after. A closing with no opening gets an opening at 0. Openings still left at
		/// the end are closed at the text end, innermost first.
		/// </summary>
		private static FormatCode[] RefactorCodes(FormatCode[] inCodes, int textLen)
		{
			var outCodes = new List<FormatCode>();
			if (inCodes.Length != 0)
			{
				int firstIndex = 0;
				while (firstIndex < inCodes.Length
						&& inCodes[firstIndex].Position == 0
						&& inCodes[firstIndex].Data[1] == '/')
				{
					firstIndex++;
				}
				int lastIndex = inCodes.Length - 1;
				while (lastIndex >= 0
						&& inCodes[lastIndex].Position == textLen
						&& inCodes[lastIndex].Data[1] != '/')
				{
					lastIndex--;
				}
				var stack = new Stack<int>();
				for (int i = firstIndex; i <= lastIndex; i++)
				{
					if (inCodes[i].Data[1] == '/')
					{
						var tempStack = new Stack<int>();
						// A closing matches an opening when the text after its "</" equals the
						// text after the "<" of the opening. For example, <b> at 0, <i> at 1, </b>
						// at 2 and </i> at 3 come out as <b> 0, <i> 1, </i> 2, </b> 2, <i> 2 and
						// </i> 3.
						while (stack.Count > 0 && inCodes[i].Data.Substring(2) != inCodes[stack.Peek()].Data.Substring(1))
						{
							outCodes.Add(new FormatCode(inCodes[i].Position, "</" + inCodes[stack.Peek()].Data.Substring(1)));
							tempStack.Push(stack.Pop());
						}
						outCodes.Add(inCodes[i]);
						if (stack.Count == 0)
						{
							// Inserted at the front so that the list stays in ascending position
							// order.
							outCodes.Insert(0, new FormatCode(0, "<" + inCodes[i].Data.Substring(2)));
						}
						else
						{
							stack.Pop();
						}
						while (tempStack.Count > 0)
						{
							outCodes.Add(new FormatCode(inCodes[i].Position, inCodes[tempStack.Peek()].Data));
							stack.Push(tempStack.Pop());
						}
					}
					else
					{
						stack.Push(i);
						outCodes.Add(inCodes[i]);
					}
				}
				while (stack.Count > 0)
				{
					outCodes.Add(new FormatCode(textLen, "</" + inCodes[stack.Pop()].Data.Substring(1)));
				}
			}
			return outCodes.ToArray();
		}

		public enum ParseMethod
		{
			LogiTerm,
			Tmx
		}
	}
}
