/*
 * Holds an aligned run as source position, target position and length, set once at construction.
 */
namespace Dorvevex.LogiTrans2.Sentences
{
	class CommonSubset
	{
		public int SrcPosition { get; private set; }
		public int TgtPosition { get; private set; }
		public int Length { get; private set; }

		public CommonSubset(int srcPos, int tgtPos, int len)
		{
			SrcPosition = srcPos;
			TgtPosition = tgtPos;
			Length = len;
		}
	}
}
