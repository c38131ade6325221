/*
 * Carries the outcome of one alignment: the data aligned, the number of segments and any
 * exception.
 */
namespace Dorvevex.Alignment
{
    using System;

    public class AlignmentEndEventArgs
    {
        #region Public Properties
        public IAlignmentData AlignmentData { get; }
        public bool Success { get; }
        public int SegmentCount { get; }
        public Exception Exception { get; }
        #endregion

        #region Constructors
        internal AlignmentEndEventArgs(IAlignmentData alignment, int segmentCount, Exception e)
        {
            this.AlignmentData = alignment;
            // Success is true exactly when no exception was passed in, so callers can test either
            // member.
            this.Success = e == null;
            this.SegmentCount = segmentCount;
            this.Exception = e;
        }
        #endregion
    }
}
