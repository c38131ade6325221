/*
 * A reference match graded 'M', flagged as machine and not external, whose score is lowered by the
 * reference's penalty.
 */
namespace Dorvevex.LogiTrans2.Sentences
{
	class MachineMatch : ReferenceMatch
	{
		public MachineMatch(Sentence pSrc, WeightedReference refDoc, int refId)
			: base(pSrc, refDoc, refId)
		{
			Score -= refDoc.Penalty;
		}
		public override char Grade { get { return 'M'; } }
		internal override bool IsMachine { get { return true; } }
		public override bool IsExternal { get { return false; } }
	}
}
