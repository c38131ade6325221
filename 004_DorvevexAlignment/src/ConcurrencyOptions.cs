/*
 * Holds worker counts for four pipeline stages: preprocessing, processing, postprocessing and
 * output. A directly constructed instance defaults to 5, 8, 8 and 3. SystemBased and Set give all
 * four stages the same count. Values returns the counts as a tuple in that stage order.
 */
using System;
namespace Dorvevex.Alignment
{
    /// <summary>
    /// Specifies concurrency options.
    /// </summary>
    public interface IConcurrencyOptions
    {
        int NumPreprocessingWorkers { get; set; }
        int NumProcessingWorkers { get; set; }
        int NumPostprocessingWorkers { get; set; }
        int NumOutputWorkers { get; set; }
    }
    public static class IConcurrencyOptionsExtentions
    {
        public static (int, int, int, int) Values(this IConcurrencyOptions c)
        {
            return (c.NumPreprocessingWorkers, c.NumProcessingWorkers, c.NumPostprocessingWorkers, c.NumOutputWorkers);
        }
    }
    public class ConcurrencyOptions : IConcurrencyOptions
    {
        public static IConcurrencyOptions SystemBased()
        {
            // A quarter of the logical processors, at least one: 16 processors give 4, and 2
            // processors give 0, which is raised to 1.
            var n = Math.Max(Environment.ProcessorCount / 4, 1);
            return ConcurrencyOptions.Set(n);
        }
        /// <summary>
        /// The count is not checked, so zero or negative values pass through to all four stages.
        /// </summary>
        public static IConcurrencyOptions Set(int workers)
        {
            return new ConcurrencyOptions()
            {
                NumPreprocessingWorkers = workers,
                NumProcessingWorkers = workers,
                NumPostprocessingWorkers = workers,
                NumOutputWorkers = workers
            };
        }
        public int NumPreprocessingWorkers { get; set; } = 5;
        public int NumProcessingWorkers { get; set; } = 8;
        public int NumPostprocessingWorkers { get; set; } = 8;
        public int NumOutputWorkers { get; set; } = 3;
    }
}
