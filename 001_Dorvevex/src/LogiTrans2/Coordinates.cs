/*
 * Coordinate models a span as a start offset plus a length, with the end exclusive. It supports
 * containment and overlap tests and an ordering for sorting. CommonSubsetCoordinate pairs a source
 * span with a target span. Its position fields can be changed after construction so callers can
 * record where each side sits.
 */
using System;
using System.Globalization;

namespace Dorvevex.LogiTrans2
{
    public class Coordinate : IComparable<Coordinate>
    {
        public int Start { get; private set; }
        public int Length { get; private set; }

        /// <summary>
        /// Exclusive end: a span with Start 2 and Length 3 covers 2, 3 and 4, and End is 5.
        /// </summary>
        public int End
        {
            get { return Start + Length; }
        }

        public Coordinate(int start, int length)
        {
            Start = start;
            Length = length;
        }

        public bool Contains(Coordinate other)
        {
            // An empty span inside or at the edge of this one counts as contained, since only the
            // ends are compared.
            return this.Start <= other.Start && this.End >= other.End;
        }

        public bool Overlaps(Coordinate other)
        {
            // Spans that only touch do not overlap: [2,3] (end 5) against [5,2] gives 5 > 5, which
            // is false.
            return this.Start < other.End && this.End > other.Start;
        }

        public override string ToString()
        {
            // Prints Start and Length, not End, using a fixed culture so the output does not
            // depend on the machine's locale.
            return string.Format(CultureInfo.GetCultureInfo(1033), "[{0}, {1}]", Start, Length);
        }

        public int CompareTo(Coordinate other)
        {
            // Orders by Start first.
            int ret = this.Start.CompareTo(other.Start);
            if (ret != 0)
                return ret;

            // Special case handling when one of the segments is empty
            if (Length == 0 || other.Length == 0)
                return Length.CompareTo(other.Length);

            // At an equal start with both spans non-empty, the longer span sorts first: [5,8]
            // comes before [5,3]. When one span is empty, the empty one comes first: [5,0] comes
            // before [5,3].
            return other.Length.CompareTo(Length);
        }
    }

    public class CommonSubsetCoordinate
    {
        public int SrcStart { get; private set; }
        /// <summary>
        /// Unlike the start and length values, the positions are settable after construction and
        /// are compared only by IsSamePosition.
        /// </summary>
        public int SrcPosition { get; set; }
        public int TgtStart { get; private set; }
        public int TgtPosition { get; set; }
        public int SrcLength { get; private set; }
        public int TgtLength { get; private set; }
        public bool IsSamePosition { get { return SrcPosition == TgtPosition; } }

        public Coordinate SrcCoordinate
        {
            // A new Coordinate is built on each access, so changing the returned object does not
            // affect this instance.
            get { return new Coordinate(SrcStart, SrcLength); }
        }

        public Coordinate TgtCoordinate
        {
            get { return new Coordinate(TgtStart, TgtLength); }
        }

        /// <summary>
        /// The arguments come as each side's start and then its length, which differs from the
        /// property order.
        /// </summary>
        public CommonSubsetCoordinate(int srcStart, int srcLen, int tgtStart, int tgtLen)
        {
            this.SrcStart = srcStart;
            this.TgtStart = tgtStart;
            this.SrcLength = srcLen;
            this.TgtLength = tgtLen;
        }
    }
}
