/*
 * Matches a sentence against another sentence of the document, found by id in Queriables; ordering
 * is the base Match ordering.
 */
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.LogiTrans2.Sentences
{
	class SelfMatch : Match, System.IComparable<SelfMatch>
	{
		public SelfMatch(Sentence src, IDocument doc, int tgtPId)
			: base(src, doc.Queriables[tgtPId])
		{
			_tgtPId = tgtPId;
		}

		int _tgtPId;
		public int TargetPId { get { return _tgtPId; } }

		public int CompareTo(SelfMatch other)
		{
			return base.CompareTo(other);
		}
	}
}
