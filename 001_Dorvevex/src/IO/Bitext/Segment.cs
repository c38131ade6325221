/*
 * Adds source and target languages to the bilingual segment kept by the base class. Flip keeps
 * each language paired with its text when the sides are swapped. Each side can be wrapped as a
 * Sentence built from its current text, language and spans. The constructors differ in what they
 * take: spans that are ready to use, from which the base derives the code lists, or text with
 * codes, from which the base parses the spans.
 */
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;
using System.Collections.Generic;
using Dorvevex.ContentParsing;

namespace Dorvevex.IO.Bitext
{
	public class Segment : SegmentBase
	{
		private Language _tgtLang;
		private Language _srcLang;
		/// <summary>
		/// Get or set the Lanugage attribute of the target segment.
		/// </summary>
		public Language TgtLang
		{
			get
			{
				return _tgtLang;
			}
			set
			{
				_tgtLang = value;
			}
		}

		/// <summary>
		/// Get or set the Lanugage attribute of the source segment.
		/// </summary>
		public Language SrcLang
		{
			get
			{
				return _srcLang;
			}
			set
			{
				_srcLang = value;
			}
		}

		/// <summary>
		/// Appends to the target span list alone; TgtText and TgtCodeInserts stay as they were.
		/// </summary>
		public void AddToTgtSpans(FormatSpan span)
		{
			_tgtSpans.Add(span);
		}

		/// <summary>
		/// The plain string constructor without a score uses 0, but this one fixes the score at
		/// 100.
		/// </summary>
		public Segment(int id, string srcText, string tgtText, Language srcLang, Language tgtLang, IReadOnlyList<FormatSpan> srcSpans, IReadOnlyList<FormatSpan> tgtSpans):
		base(id, 100, srcText, tgtText, srcSpans, tgtSpans, new SegmentAttributeCollection())
		{
			_srcLang = srcLang;
			_tgtLang = tgtLang;
		}

        public Segment(int id, double score, string srcText, string tgtText, Language srcLang, Language tgtLang, IReadOnlyList<FormatSpan> srcSpans, IReadOnlyList<FormatSpan> tgtSpans) :
        base(id, score, srcText, tgtText, srcSpans, tgtSpans, new SegmentAttributeCollection())
        {
			_srcLang = srcLang;
			_tgtLang = tgtLang;
        }

        public Segment(int id, string srcData, string tgtData, Language srcLang, Language tgtLang)
            : this(id, 0, srcData, tgtData, srcLang, tgtLang)
        { }

		public Segment(int id, double score, string srcData, string tgtData, Language srcLang, Language tgtLang) :
		this(id, score, srcData, tgtData, srcLang, tgtLang, new SegmentAttributeCollection())
		{ }

        /// <summary>
        /// Plain strings become formatted text with no codes and are parsed with the default tool.
        /// </summary>
        public Segment(int id, double score, string srcData, string tgtData, Language srcLang, Language tgtLang, SegmentAttributeCollection attributes):
        this(id, score, new FormattedText(srcData, new FormatCode[0]), new FormattedText(tgtData, new FormatCode[0]), srcLang, tgtLang, attributes, TaggedTextParsingTool.Default)
        {
        }

        public Segment(int id, double score, 
                FormattedText srcData, FormattedText tgtData,
			    Language srcLang, Language tgtLang,
                SegmentAttributeCollection attributes,TaggedTextParsingTool parsingTool)
            : base(id, score, srcData, tgtData, attributes, parsingTool)
		{
			_srcLang = srcLang;
			_tgtLang = tgtLang;
		}

		/// <summary>
		/// The base swaps texts, code lists and spans; the languages must follow so that GetSource
		/// still pairs the source text with its own language.
		/// </summary>
		public override void Flip()
		{
			base.Flip();
			Language tmpLang = _srcLang;
			_srcLang = _tgtLang;
			_tgtLang = tmpLang;
		}
		public Sentence GetSource()
		{
			return new Sentence(SrcText, SrcLang, SrcSpans);
		}
		public Sentence GetTarget()
		{
			return new Sentence(TgtText, TgtLang, TgtSpans);
		}
	}
}
