/*
 * Given to handlers before an alignment; they can set Cancel or replace the job's data.
 */
namespace Dorvevex.Alignment
{
    using System;
    public class AlignmentStartEventArgs : EventArgs
    {
        #region Private Members
        private Job _job;
        #endregion

        #region Public Properties
        public IAlignmentData AlignmentData
        {
            get { return _job.FileData; }
            // Writes straight into the job, so data assigned by a handler, such as a
            // BitextOverride, is what the job then uses.
            set { _job.FileData = value; }
        }
        public bool Cancel { get; set; }
        #endregion

        #region Constructor
        internal AlignmentStartEventArgs(Job job)
        {
            _job = job;
        }
        #endregion
    }

}
