namespace Dorvevex.Alignment
{
    using Dorvevex.IO.Bitext;

    /// <summary>
    /// Describes a segment that Filter rejected and the Rule that rejected it. Alignment is not set
    /// by the constructor, so it stays null until internal code assigns it.
    /// </summary>
    public class RejectedSegmentEventArgs
    {
        #region Public Properties
        public SegmentBase Segment { get; }
        internal Filter.Rule Rule { get; }
        public IAlignmentData Alignment { get; internal set; }
        #endregion

        #region Constructors
        internal RejectedSegmentEventArgs(SegmentBase seg, Filter.Rule rule)
        {
            Segment = seg;
            Rule = rule;
        }
        #endregion
    }
}
