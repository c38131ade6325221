// Stand-in for SFIadaptation2, the in-process sentence aligner that Dorvevex.Alignment's Job calls
// (Job.CallSfial2); the original is outside code that can't be had. Written from its callers: the
// arguments SfialConfig.ToCommandParams builds, the input lines Job writes and the bead lines Job parses.
// It aligns with Gale & Church's (1993) length model combined with a Simard, Foster & Isabelle (1992)
// cognate score, by dynamic programming in a band around the diagonal.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SFIadaptation2
{
    /// <summary>
    /// Sentence aligner. Arguments: options, then the source input, target input and output paths.
    /// Input line: "index TAB weighted length TAB TAB TAB sorted space-separated tokens".
    /// Output line, one bead per line in input order: "score TAB n-m TAB source ids TAB target ids",
    /// the ids being the index column of the input lines, space-separated, empty for an empty side.
    /// Options: -c Gale-Church weight w (bead cost = w * length cost + (1 - w) * cognate cost),
    /// -g mean target/source length ratio, -r variance, -m (or -w) band width around the diagonal,
    /// -W minimum size of a letter token taken as a cognate, -v/-V verbose; -n, -s and -f are accepted
    /// and not used.
    /// </summary>
    public class SfialAdapt
    {
        // Bead shapes with Gale & Church's prior probabilities; 3-1 and 1-3 are rarer than 2-2.
        static readonly (int Src, int Tgt, double Prior)[] _beads =
        {
            (1, 1, 0.89), (1, 0, 0.0099), (0, 1, 0.0099), (2, 1, 0.089), (1, 2, 0.089), (2, 2, 0.011), (3, 1, 0.0055), (1, 3, 0.0055)
        };

        // Share of tokens that are cognates in a translation and in two unrelated sentences.
        const double _cognateRateTranslation = 0.3;
        const double _cognateRateRandom = 0.09;

        readonly TextWriter _console;
        double _weight = 0.4;
        double _mean = 1.0;
        double _variance = 6.8;
        int _band = 40;
        int _minCognateSize = 4;
        int _verbose;

        private record Sentence(int Id, double Length, int TokenCount, int[] Cognates);

        public SfialAdapt(TextWriter console)
        {
            _console = console;
        }

        /// <summary>
        /// The failure of the last Run, or null when it succeeded.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Aligns the files named in args; never throws, a failure is left in s.Exception.
        /// </summary>
        public static void Run(SfialAdapt s, string[] args)
        {
            s.Exception = null;
            try
            {
                s.Align(args);
            }
            catch (Exception e)
            {
                s.Exception = e;
                s._console?.WriteLine("sfial: " + e.Message);
            }
        }

        void Align(string[] args)
        {
            var files = new List<string>();
            foreach (string arg in args)
            {
                if (string.IsNullOrEmpty(arg))
                    continue;
                if (files.Count > 0 || arg[0] != '-' || arg.Length < 2)
                {
                    files.Add(arg);
                    continue;
                }
                string value = arg.Substring(2);
                switch (arg[1])
                {
                    case 'c': _weight = Number(value); break;
                    case 'g': _mean = Number(value); break;
                    case 'r': _variance = Number(value); break;
                    case 'm': case 'w': _band = (int)Number(value); break;
                    case 'W': _minCognateSize = (int)Number(value); break;
                    case 'v': _verbose = 1; break;
                    case 'V': _verbose = 2; break;
                    case 'n': case 's': case 'f': break;
                    default: throw new ArgumentException("unknown option " + arg);
                }
            }
            if (files.Count != 3)
                throw new ArgumentException("expected source, target and output files after the options");

            var vocabulary = new Dictionary<string, int>(StringComparer.Ordinal);
            Sentence[] src = Read(files[0], vocabulary);
            Sentence[] tgt = Read(files[1], vocabulary);

            int band = _band > 0 ? _band : Math.Max(1, Math.Max(src.Length, tgt.Length));
            List<(int I, int J, int Bead, double Cost)> path;
            // A band too narrow to hold any path is widened until it does.
            while ((path = Search(src, tgt, band)) == null)
                band *= 2;

            using (var writer = new StreamWriter(files[2]))
            {
                foreach (var (i, j, b, cost) in path)
                {
                    string line = string.Format(CultureInfo.InvariantCulture, "{0:0.0000}\t{1}-{2}\t{3}\t{4}", cost, _beads[b].Src, _beads[b].Tgt,
                        string.Join(" ", new ArraySegment<Sentence>(src, i, _beads[b].Src).Select(x => x.Id)),
                        string.Join(" ", new ArraySegment<Sentence>(tgt, j, _beads[b].Tgt).Select(x => x.Id)));
                    writer.WriteLine(line);
                    if (_verbose > 1)
                        _console?.WriteLine(line);
                }
            }
            if (_verbose > 0)
                _console?.WriteLine($"sfial: {src.Length} source and {tgt.Length} target sentences, {path.Count} beads, band {band}, weight {_weight.ToString(CultureInfo.InvariantCulture)}");
        }

        static double Number(string value)
        {
            // SfialConfig formats numbers with the current culture, which may write a decimal comma.
            return double.Parse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        Sentence[] Read(string path, Dictionary<string, int> vocabulary)
        {
            var sentences = new List<Sentence>();
            foreach (string line in File.ReadLines(path))
            {
                if (line.Length == 0)
                    continue;
                string[] cols = line.Split('\t');
                string[] tokens = (cols.Length > 4 ? cols[4] : "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var cognates = new List<int>();
                foreach (string tok in tokens)
                {
                    // Numbers and punctuation always count; letter tokens from the minimum size on.
                    if (tok.Length >= _minCognateSize || !tok.All(char.IsLetter))
                    {
                        if (!vocabulary.TryGetValue(tok, out int id))
                            vocabulary.Add(tok, id = vocabulary.Count);
                        cognates.Add(id);
                    }
                }
                cognates.Sort();
                sentences.Add(new Sentence(int.Parse(cols[0].Trim(), CultureInfo.InvariantCulture), Number(cols[1].Trim()), tokens.Length, cognates.ToArray()));
            }
            return sentences.ToArray();
        }

        /// <summary>
        /// Least-cost sequence of beads from (0,0) to (src.Length, tgt.Length), visiting only cells
        /// within band of the diagonal; null when the band holds no such path.
        /// </summary>
        List<(int I, int J, int Bead, double Cost)> Search(Sentence[] src, Sentence[] tgt, int band)
        {
            int ns = src.Length, nt = tgt.Length;
            double slope = ns == 0 ? 0 : (double)nt / ns;
            var lo = new int[ns + 1];
            var cost = new double[ns + 1][];
            var from = new int[ns + 1][];
            for (int i = 0; i <= ns; i++)
            {
                lo[i] = Math.Max(0, (int)Math.Floor(i * slope - band));
                int hi = Math.Min(nt, (int)Math.Ceiling(i * slope + band));
                cost[i] = new double[Math.Max(0, hi - lo[i] + 1)];
                from[i] = new int[cost[i].Length];
                for (int j = lo[i]; j <= hi; j++)
                {
                    double best = i == 0 && j == 0 ? 0 : double.PositiveInfinity;
                    int bestBead = -1;
                    for (int b = 0; b < _beads.Length; b++)
                    {
                        int pi = i - _beads[b].Src, pj = j - _beads[b].Tgt;
                        if (pi < 0 || pj < 0 || pj < lo[pi] || pj - lo[pi] >= cost[pi].Length || double.IsInfinity(cost[pi][pj - lo[pi]]))
                            continue;
                        double c = cost[pi][pj - lo[pi]] + BeadCost(src, pi, tgt, pj, b);
                        if (c < best)
                        {
                            best = c;
                            bestBead = b;
                        }
                    }
                    cost[i][j - lo[i]] = best;
                    from[i][j - lo[i]] = bestBead;
                }
            }
            if (nt < lo[ns] || nt - lo[ns] >= cost[ns].Length || double.IsInfinity(cost[ns][nt - lo[ns]]))
                return null;

            var path = new List<(int I, int J, int Bead, double Cost)>();
            for (int i = ns, j = nt; i > 0 || j > 0;)
            {
                int b = from[i][j - lo[i]];
                int pi = i - _beads[b].Src, pj = j - _beads[b].Tgt;
                path.Add((pi, pj, b, cost[i][j - lo[i]] - cost[pi][pj - lo[pi]]));
                (i, j) = (pi, pj);
            }
            path.Reverse();
            return path;
        }

        /// <summary>
        /// w * Gale-Church cost + (1 - w) * cognate cost of the bead b that starts at src[i] and tgt[j].
        /// </summary>
        double BeadCost(Sentence[] src, int i, Sentence[] tgt, int j, int b)
        {
            // A bead with an empty side pairs nothing, so there are no lengths or cognates to compare:
            // it costs its prior alone.
            if (_beads[b].Src == 0 || _beads[b].Tgt == 0)
                return -_weight * Math.Log(_beads[b].Prior);
            var s = new ArraySegment<Sentence>(src, i, _beads[b].Src);
            var t = new ArraySegment<Sentence>(tgt, j, _beads[b].Tgt);
            double galeChurch = -Math.Log(_beads[b].Prior) + LengthCost(s.Sum(x => x.Length), t.Sum(x => x.Length));
            double tokens = (s.Sum(x => x.TokenCount) + t.Sum(x => x.TokenCount)) / 2.0;
            return _weight * galeChurch + (1 - _weight) * CognateCost(Common(Cognates(s), Cognates(t)), tokens);
        }

        /// <summary>
        /// -log of the probability of a length difference at least this large between translations
        /// (Gale & Church): z = (mean * l1 - l2) / sqrt(variance * (l1 + l2 / mean) / 2).
        /// </summary>
        double LengthCost(double l1, double l2)
        {
            if (l1 == 0 && l2 == 0)
                return 0;
            double z = Math.Abs(_mean * l1 - l2) / Math.Sqrt(_variance * (l1 + l2 / _mean) / 2);
            // Two-tailed normal probability 2 * (1 - Phi(z)), Abramowitz & Stegun 26.2.17, kept in
            // log form so that it does not underflow for large z.
            double t = 1 / (1 + 0.2316419 * z);
            double poly = t * (0.319381530 + t * (-0.356563782 + t * (1.781477937 + t * (-1.821255978 + t * 1.330274429))));
            return z * z / 2 - Math.Log(2 * 0.3989423 * poly);
        }

        /// <summary>
        /// -log of the likelihood ratio of finding c cognates among n tokens in a translation
        /// against in unrelated text (binomial models). Unmatched tokens cost the same whichever bead
        /// holds them, so the score only rewards cognates.
        /// </summary>
        static double CognateCost(int c, double n)
        {
            return -(c * Math.Log(_cognateRateTranslation / _cognateRateRandom)
                + (n - c) * Math.Log((1 - _cognateRateTranslation) / (1 - _cognateRateRandom)));
        }

        static int[] Cognates(ArraySegment<Sentence> side)
        {
            if (side.Count == 1)
                return side[0].Cognates;
            var all = side.SelectMany(x => x.Cognates).ToArray();
            Array.Sort(all);
            return all;
        }

        // Size of the multiset intersection of two sorted arrays.
        static int Common(int[] a, int[] b)
        {
            int n = 0;
            for (int i = 0, j = 0; i < a.Length && j < b.Length;)
            {
                int order = a[i].CompareTo(b[j]);
                if (order <= 0)
                    i++;
                if (order >= 0)
                    j++;
                if (order == 0)
                    n++;
            }
            return n;
        }
    }
}
