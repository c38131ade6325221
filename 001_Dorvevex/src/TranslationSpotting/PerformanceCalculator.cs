using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dorvevex.TranslationSpotting.DevUtils;

namespace Dorvevex.TranslationSpotting
{
    /// <summary>
    /// Compares the &lt;b&gt; spans a spotter found with the expected ones. Each example gets its
    /// precision (right spans over found spans), recall (right spans over expected spans) and
    /// f-measure; the totals are the means over the examples.
    /// </summary>
    public class PerformanceCalculator
    {
        public double precision;
        public double recall;
        public double fMeasure;

        private List<Example> _examples = new List<Example>();

        public void AddExample(Example example)
        {
            int expected = 0, found = 0, right = 0;
            for (int i = 0; i < example.expectedTargetSpottings.Count; i++)
            {
                var expectedSpans = GetSpans(example.expectedTargetSpottings[i]);
                var foundSpans = GetSpans(example.foundTargetSpottings[i]);
                expected += expectedSpans.Count;
                found += foundSpans.Count;
                // A span counts as right as many times as it stands on both sides.
                foreach (var span in foundSpans)
                    if (expectedSpans.Remove(span))
                        right++;
            }
            // Nothing found has no wrong spotting, and nothing expected has none missed.
            example.precision = found == 0 ? 1 : (double)right / found;
            example.recall = expected == 0 ? 1 : (double)right / expected;
            example.fMeasure = FMeasure(example.precision, example.recall);
            _examples.Add(example);
        }

        public void CalculatePerformance()
        {
            precision = _examples.Count == 0 ? 0 : _examples.Average(e => e.precision);
            recall = _examples.Count == 0 ? 0 : _examples.Average(e => e.recall);
            fMeasure = FMeasure(precision, recall);
        }

        private static double FMeasure(double p, double r)
        {
            return p + r == 0 ? 0 : 2 * p * r / (p + r);
        }

        /// <summary>
        /// The highlighted texts, lower-cased, with each run of non-word characters made one space.
        /// </summary>
        private static List<string> GetSpans(string sentence)
        {
            return TextUtils.FindAll("<b>(.*?)</b>", sentence, m => m.Groups[1].Value)
                .Select(s => Regex.Replace(s.ToLowerInvariant(), @"\W+", " ").Trim())
                .ToList();
        }
    }
}
