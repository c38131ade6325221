/*
 * Span marker that carries a whole FormatSpan instead of a tag: the base gets a null tag, and
 * GetStyle returns the carried span's style.
 */
using Dorvevex.ContentParsing;

namespace Dorvevex.LogiTrans2.Sentences
{
    public class StyleMarker : Dorvevex.ContentParsing.SpanMarker
    {
        public FormatSpan Span { get; }

        public StyleMarker(int position, FormatSpan span, bool isEnd) 
            : base(position, null, isEnd)
        {
            Span = span;
        }

        public override SpanStyle GetStyle()
        {
            return Span.Style;
        }
    }
}
