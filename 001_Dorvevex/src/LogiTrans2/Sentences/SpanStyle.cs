using Dorvevex.ContentParsing;

namespace Dorvevex.LogiTrans2.Sentences
{
	/// <summary>
	/// Kind of a format span. Files store the names of FormatSpan.SpanStyleToString, not these
	/// numbers.
	/// </summary>
	public enum SpanStyle
	{
		Undetermined,
		Bold,
		Italic,
		Underlined,
		Underline = Underlined,
		Strikeout,
		Subscript,
		Superscript,
		NoteReference,
		Footnote,
		FootnoteRef,
		Endnote,
		Endnoteref,
		Image,
		Hyperlink,
		Variable,
		Field,
		FieldBegin,
		FieldEnd,
		FieldFmtBegin,
		FieldFmtEnd,
		FragFmtBegin,
		FragFmtEnd,
		TextFmtBegin,
		TextFmtEnd,
		FillInField,
		FillInFieldNoReview
	}

	/// <summary>
	/// The legacy hyperlink markers: "{¤" starts a link, "¤}" ends it.
	/// </summary>
	public class OldSchoolHyperlinkMarker : SpanMarker
	{
		public OldSchoolHyperlinkMarker(int pos, string matchText) : base(pos, matchText, matchText == "¤}") { }

		public override SpanStyle GetStyle()
		{
			return SpanStyle.Hyperlink;
		}
	}

	/// <summary>
	/// The legacy footnote marker "{§n}", a placeholder.
	/// </summary>
	public class OldSchoolFootnoteMarker : SpanMarker
	{
		public OldSchoolFootnoteMarker(int pos, string matchText) : base(pos, matchText, false) { }

		public override bool IsZeroLenField { get { return true; } }

		public override SpanStyle GetStyle()
		{
			return SpanStyle.NoteReference;
		}
	}
}
