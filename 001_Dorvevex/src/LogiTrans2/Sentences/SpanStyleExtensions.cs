/*
 * Sorts SpanStyle values into three groups: text-format markers, zero-length fill-in fields, and
 * fields in general.
 */
namespace Dorvevex.LogiTrans2.Sentences
{
	public static class SpanStyleExtensions
	{
		public static bool IsTextFormat(this SpanStyle style)
		{
			return style == SpanStyle.FieldFmtBegin
				|| style == SpanStyle.FieldFmtEnd
				|| style == SpanStyle.FragFmtBegin
				|| style == SpanStyle.FragFmtEnd
				|| style == SpanStyle.TextFmtBegin;
		}

		public static bool IsZeroLenField(this SpanStyle style)
		{
			return style == SpanStyle.FillInField || style == SpanStyle.FillInFieldNoReview;
		}

		public static bool IsField(this SpanStyle style)
		{
			// Includes both fill-in variants through IsZeroLenField, so every zero-length field
			// also counts as a field.
			return style == SpanStyle.Field || style.IsZeroLenField()
				|| style == SpanStyle.FieldBegin
				|| style == SpanStyle.FieldEnd;
		}
	}
}
