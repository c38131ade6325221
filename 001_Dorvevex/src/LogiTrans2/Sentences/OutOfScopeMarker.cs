/*
 * Stands in for the unmatched partner of a span marker. It copies the partner's tag, takes the
 * opposite start/end role, and keeps that partner when Offset moves it by subtracting the offset
 * from its position.
 */
using Dorvevex.ContentParsing;

namespace Dorvevex.LogiTrans2.Sentences
{
    public class OutOfScopeMarker : SpanMarker
    {
        private ISpanMarker _scopedSibling;

        public OutOfScopeMarker(int pos, ISpanMarker scopedMarker) : base(pos, scopedMarker.Tag, !scopedMarker.IsEndMarker)
        {
            _scopedSibling = scopedMarker;
        }

        public ISpanMarker ScopedSibling { get { return _scopedSibling; } }

        public override ISpanMarker Offset(int offset)
        {
            return new OutOfScopeMarker(_pos - offset, _scopedSibling);
        }
    }
}
