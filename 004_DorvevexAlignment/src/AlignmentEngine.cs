using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dorvevex.Globalization;
using Dorvevex.IO.Bitext;
using Dorvevex.Text.Segmentation;

namespace Dorvevex.Alignment
{
    using TEXT = Properties.Resources;

    /// <summary>
    /// Aligns document pairs into bitexts: one Job per pair, run in parallel, each with its own tools
    /// (bitext meta, filter, writer for the output format, file-name and first-segment formatting).
    /// </summary>
    public class AlignmentEngine
    {
        /// <summary>
        /// The out-of-process aligners; Job calls robsfial.exe only when it has no in-process
        /// aligner configuration, which this engine always gives it.
        /// </summary>
        public static string SfialPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "robsfial.exe");
        public static string Sfial2Path { get; set; } = Path.Combine(AppContext.BaseDirectory, "sfial2.exe");

        public event EventHandler<AlignmentStartEventArgs> AlignmentStart;
        public event EventHandler<AlignmentEndEventArgs> AlignmentEnd;
        public event EventHandler<RejectedSegmentEventArgs> RejectedSegment;

        /// <summary>
        /// Pairs are aligned NumProcessingWorkers at a time.
        /// </summary>
        public IConcurrencyOptions Concurrency { get; set; } = ConcurrencyOptions.SystemBased();

        /// <summary>
        /// Receives a line per start, end, rejected segment and error; closed at the end of Align.
        /// </summary>
        public ILogger Logger { get; set; }

        public bool IgnoreReliabilityException { get; set; }
        public bool DisableReliabilityFix { get; set; }

        /// <summary>
        /// Settings of the in-process aligner (Gale-Church length model with cognates).
        /// </summary>
        public SfialConfig SfialConfig { get; set; } = new SfialConfig
        {
            GaleChurchConfig = new Dictionary<string, IReadOnlyDictionary<string, GaleChurchCoefficients>>(),
            GaleChurchWeight = 0.4,
            GaleChurchAverage = 1.0,
            GaleChurchVariance = 6.8,
            BeamWidth = 40,
            MinCognateSize = 4
        };

        /// <summary>
        /// The bitext's file name: the source's name without extension, the two languages' tags and
        /// the format's extension, e.g. "report.docx" in English and French to TMX gives
        /// "report_ENG-FRA.tmx".
        /// </summary>
        public static string GetBitextName(string fileName, Language srcLang, Language tgtLang, OutputFormat format)
        {
            string ext = format == OutputFormat.Tab ? ".txt" : format == OutputFormat.Xml ? "_bt.xml" : "." + format.ToExtension();
            return Path.GetFileNameWithoutExtension(fileName) + "_" + new LangPair(srcLang, tgtLang).ToTxLangTag() + ext;
        }

        /// <summary>
        /// Aligns every pair; returns "OK" when all succeeded, else one error line per failed pair.
        /// </summary>
        public string Align(IEnumerable<IAlignmentData> tasks, IAlignmentOptions options)
        {
            var errors = new ConcurrentQueue<string>();
            var parallel = new ParallelOptions { MaxDegreeOfParallelism = Math.Max(1, Concurrency.NumProcessingWorkers) };
            var written = new HashSet<string>();
            if (options.Merge)
            {
                // Every pair goes into the first pair's bitext, one pair at a time.
                var list = tasks.ToList();
                tasks = list.Select(d => (IAlignmentData)new BitextOverride(d, list[0].BitextPath)).ToList();
                parallel.MaxDegreeOfParallelism = 1;
            }
            try
            {
                Parallel.ForEach(tasks, parallel, data =>
                {
                    string error = AlignOne(data, options, written);
                    if (error != null)
                        errors.Enqueue(error);
                });
            }
            finally
            {
                Logger?.Close();
            }
            return errors.IsEmpty ? "OK" : string.Join(Environment.NewLine, errors);
        }

        private string AlignOne(IAlignmentData data, IAlignmentOptions options, HashSet<string> written)
        {
            Job job = null;
            try
            {
                var rules = new SegmentationRules(data.SourceLang, data.TargetLang, options.BreakOptions, null, new AbbreviationProvider());
                job = new Job(data, options, rules, CreateTools(() => job.FileData, options, written), new Dictionary<string, string>())
                {
                    Sfial2Config = SfialConfig,
                    IgnoreReliabilityException = IgnoreReliabilityException,
                    DisableReliabilityFix = DisableReliabilityFix
                };
                job.RejectedSegment += (o, e) =>
                {
                    Logger?.WriteLine(e.Alignment.SourceName + ": " + e.Rule.FailReason + ": " + e.Segment.SrcText + " | " + e.Segment.TgtText);
                    RejectedSegment?.Invoke(this, e);
                };
                var start = new AlignmentStartEventArgs(job);
                AlignmentStart?.Invoke(this, start);
                if (start.Cancel)
                {
                    job.Cleanup();
                    Logger?.WriteLine(job.FileData.SourceName + ": " + TEXT.UserStop);
                    return null;
                }
                Logger?.WriteLine(job.FileData.SourceName + " - " + job.FileData.TargetName + " -> " + job.FileData.BitextPath);
                int count = job.Run();
                Logger?.WriteLine(job.FileData.BitextName + ": " + TEXT.AlignmentSuccess + " (" + count + ")");
                AlignmentEnd?.Invoke(this, new AlignmentEndEventArgs(job.FileData, count, null));
                return null;
            }
            catch (Exception ex)
            {
                var failed = job?.FileData ?? data;
                string error = TEXT.AlignmentError + " (" + failed.SourceName + ", " + failed.TargetName + "): " + ex.Message;
                Logger?.WriteLine(error);
                AlignmentEnd?.Invoke(this, new AlignmentEndEventArgs(failed, 0, ex));
                return error;
            }
        }

        /// <summary>
        /// A new set per job: the Job sets the tools' document-properties method to its own. When
        /// merging, a bitext already written by an earlier pair of the same Align is appended to.
        /// </summary>
        private static Job.Tools CreateTools(Func<IAlignmentData> data, IAlignmentOptions options, HashSet<string> written)
        {
            bool sentences = options.BreakOptions == BreakOptions.P || options.BreakOptions == BreakOptions.All;
            Dictionary<string, string> getMeta() => new Dictionary<string, string>
            {
                // ".?!" (sentences) or "PARG" (paragraphs): the values the bitext readers know.
                ["segmrules"] = sentences ? (options.BreakOptions == BreakOptions.All ? ".?!:;" : ".?!") : "PARG",
                ["filtering"] = options.FilterOptions.XmlBitextFilterString()
            };
            BitextWriter getWriter(string path, Dictionary<string, string> meta)
            {
                Language src = data().SourceLang, tgt = data().TargetLang;
                if (options.Merge && !written.Add(path))
                    return new BitextAppender(path, src, tgt);
                switch (options.OutputFormat)
                {
                    case OutputFormat.Htm:
                        return LegacyBitextWriter.Create(path, src, tgt, options.OmmitLangTagsInHtmlBitexts);
                    case OutputFormat.Xml:
                        return XmlBitextWriter.Create(path, src, tgt, meta);
                    case OutputFormat.Tmx:
                        var props = new DocumentPropertyCollection();
                        foreach (var kv in meta)
                            props.AddProperty("lt-" + kv.Key, kv.Value);
                        var attributes = new Dictionary<string, string> { ["segtype"] = sentences ? "sentence" : "paragraph" };
                        return TmxBitextWriter.Create(path, src, tgt, attributes, new List<string>(), props);
                    default:
                        return TabBitextWriter.Create(path, src, tgt);
                }
            }
            void closeWriter(BitextWriter writer, IAlignmentData d)
            {
                writer.Close();
                if (options.FixBitextFileDate)
                    File.SetLastWriteTime(d.BitextPath, d.SrcLastWrite > d.TgtLastWrite ? d.SrcLastWrite : d.TgtLastWrite);
            }
            return new Job.Tools(getMeta,
                () => options.FilterOptions.HasFilters() ? Filter.GetFilterFromLegacyFiltrageValues(options.FilterOptions) : Filter.Empty(),
                getWriter, closeWriter,
                options.IncludePathInFileName ? Job.Tools.FormatWholePath : Job.Tools.FormatFileNameOnly,
                options.OutputFormat == OutputFormat.Tmx ? Job.Tools.FormatFirstTmxSegment : Job.Tools.FormatFirstSegment);
        }
    }
}
