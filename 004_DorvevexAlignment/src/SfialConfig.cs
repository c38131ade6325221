/*
 * Holds settings for an external aligner and turns them into a command-line parameter string for
 * one language pair. ToCommandParams takes the Gale-Church average and variance from the nested
 * table when that table has an entry for src and then tgt. Otherwise it uses the config's own
 * GaleChurchAverage and GaleChurchVariance.
 */
using System.Collections.Generic;

namespace Dorvevex.Alignment
{
    public class SfialConfig
    {
        public string SfialDefaultsOverrideFile { get; set; }
        public bool KeepFiles { get; set; }
        public int Verbose { get; set; }
        public double GaleChurchWeight { get; set; }
        public int BestValsPerLevel { get; set; }
        public string Model { get; set; }
        public int BeamWidth { get; set; }
        public int MinCognateSize { get; set; }
        public IReadOnlyDictionary<string, IReadOnlyDictionary<string, GaleChurchCoefficients>> GaleChurchConfig { get; set; }
        public double GaleChurchAverage { get; set; }
        public double GaleChurchVariance { get; set; }
    }

    public static class SfialConfigExtensions
    {
        public static string ToCommandParams( this SfialConfig c, string src, string tgt, bool gcwFix )
        {
            string verbose()
            {
                switch( c.Verbose )
                {
                    case 1:
                        return "-v ";
                    case 2:
                        return "-V ";
                    default:
                        return "";
                }
            }
            string overrideFile()
            {
                // The path follows -f with no space and is followed by two spaces.
                return c.SfialDefaultsOverrideFile == null
                    ? ""
                    : "-f" + c.SfialDefaultsOverrideFile + "  ";
            }
            // With gcwFix set, the weight is 0.9 whatever GaleChurchWeight holds.
            string gcWeight()
            {
                return gcwFix
                    ? "0.9"
                    : c.GaleChurchWeight.ToString();
            };

            // GaleChurchConfig must not be null. If the table has no entry for the pair, the new
            // coefficients take the config's average and variance, replacing the 1.0 and 6.8
            // defaults.
            var gcc = c.GaleChurchConfig.ContainsKey( src ) && c.GaleChurchConfig[src].ContainsKey( tgt )
                ? c.GaleChurchConfig[src][tgt]
                : new GaleChurchCoefficients()
                {
                    Average = c.GaleChurchAverage,
                    Variance = c.GaleChurchVariance
                };
            // Interpolation formats the numbers with the current culture, and each flag runs into
            // its value, as in -c0.9 -g1 -r6.8.
            var paramList =
                $"-c{gcWeight()} -g{gcc.Average} -r{gcc.Variance} -m{c.BeamWidth} -n{c.BestValsPerLevel} -s{c.Model} -W{c.MinCognateSize} " +
                overrideFile() +
                verbose();
            return paramList;
        }
    }

    public class GaleChurchCoefficients
    {
        /// <summary>
        /// These defaults last only when no values are assigned; the fallback in ToCommandParams
        /// overwrites both.
        /// </summary>
        public double Average { get; set; } = 1.0;
        public double Variance { get; set; } = 6.8;
    }
}
