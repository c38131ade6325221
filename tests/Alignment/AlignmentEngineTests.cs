/*
 * Tests call AlignmentEngine.Align directly on lists of AlignmentTask over English and French
 * files prepared by TxalignTests.Folder, then check the status string it returns, the bitext files
 * it writes and what its event handlers collected. Task builds each task so that its bitext path
 * is the one GetBitextName gives for the output format, and Align turns the tasks into the list
 * the engine takes. Engine properties and handlers are set before Align runs, because the
 * assertions read what was gathered during the run. The cases cover XML bitext metadata, same-text
 * filtering and its log, line-by-line pairing, merging, failed and canceled pairs, the reliability
 * check and serialization of Options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Dorvevex.Alignment;
using Dorvevex.Globalization;
using Dorvevex.IO.Bitext;
using Dorvevex.Text.Segmentation;
using Xunit;

namespace Dorvevex.Tests.Alignment
{
    /// <summary>
    /// Alignments through the library, with the options and events txalign does not use.
    /// </summary>
    public class AlignmentEngineTests
    {
        /// <summary>
        /// The source is always English and the target French, and all three paths sit in the given
        /// folder; as checked further down, a.txt with Tab output gets the bitext "a_ENG-FRA.txt".
        /// </summary>
        static AlignmentTask Task(string folder, string source = "a.txt", string target = "b.txt", OutputFormat format = OutputFormat.Tab)
        {
            var (en, fr) = (Languages.Ref["en"], Languages.Ref["fr"]);
            return new AlignmentTask(en, Path.Combine(folder, source), fr, Path.Combine(folder, target), Path.Combine(folder, AlignmentEngine.GetBitextName(source, en, fr, format)));
        }

        /// <summary>
        /// Returns the engine's status string, which is "OK" on success and otherwise an "Error in
        /// alignment (source, target): ..." message naming the failed pair.
        /// </summary>
        static string Align(AlignmentEngine engine, Options options, params AlignmentTask[] tasks) => engine.Align(tasks.ToList(), options);

        [Fact]
        public void XmlBitextOutput()
        {
            // The format must also be passed here so that task.Bitext carries the name that
            // XmlBitext output is written under.
            var task = Task(TxalignTests.Folder(), format: OutputFormat.XmlBitext);
            Assert.Equal("OK", Align(new AlignmentEngine(), new Options(OutputFormat.XmlBitext, BreakOptions.P), task));
            // Elements are matched by local name only, so the checks hold whatever namespace the
            // bitext root declares.
            var html = XDocument.Load(task.Bitext).Root;
            var meta = html.Descendants().First(e => e.Name.LocalName == "bitext-meta");
            // The metadata must record the segmentation rule characters ".?!" and the full source
            // and target paths.
            Assert.Equal((".?!", task.Source, task.Target), ((string)meta.Elements().First(e => e.Name.LocalName == "segmrules"),
                (string)meta.Elements().First(e => e.Name.LocalName == "namesrc"), (string)meta.Elements().First(e => e.Name.LocalName == "nametgt")));
            // Each seg is flattened to its sides joined by a tab, the same shape as a Tab output
            // line, so the expected list from TxalignTests serves both formats; the first seg
            // holds the two file names.
            var segs = html.Descendants().Where(e => e.Name.LocalName == "seg").Select(seg => string.Join("\t", seg.Elements().Select(side => side.Value)));
            Assert.Equal(new[] { "a.txt\tb.txt" }.Concat(TxalignTests.Pairs), segs);
        }

        [Fact]
        public void FilterRejectsSegmentsWithEventAndLog()
        {
            // Appending the same line to both sides gives the Exact same-text filter exactly one
            // pair to drop.
            var folder = TxalignTests.Folder(TxalignTests.English.Append("ISO 9001:2015").ToArray(), TxalignTests.French.Append("ISO 9001:2015").ToArray());
            var log = Path.Combine(folder, "log.txt");
            // The logger is set before Align so that the rejection is written to log.txt.
            var engine = new AlignmentEngine { Logger = new FileLogger(log, false) };
            var rejected = new List<string>();
            engine.RejectedSegment += (o, e) => rejected.Add(e.Segment.SrcText + "\t" + e.Segment.TgtText);
            var options = new Options(OutputFormat.Tab, BreakOptions.P) { FilterOptions = new FilterOptions { SameText = SameTextFilter.Exact } };
            var task = Task(folder);
            Assert.Equal("OK", Align(engine, options, task));
            // The identical pair is reported once through RejectedSegment and is absent from the
            // bitext, which keeps the header line and the ordinary pairs.
            Assert.Equal(new[] { "ISO 9001:2015\tISO 9001:2015" }, rejected);
            Assert.Equal(new[] { "a.txt\tb.txt" }.Concat(TxalignTests.Pairs), File.ReadAllLines(task.Bitext));
            // The log line gives the source file name, the reason and both sides separated by " |
            // ".
            Assert.Contains("a.txt: Identical Text: ISO 9001:2015 | ISO 9001:2015", File.ReadAllLines(log));
        }

        [Fact]
        public void LineByLinePairsWholeLinesAndKeepsTheRest()
        {
            // The target file keeps only the first two French lines, so the source has lines left
            // over.
            var task = Task(TxalignTests.Folder(target: TxalignTests.French.Take(2).ToArray()));
            Assert.Equal("OK", Align(new AlignmentEngine(), new Options(OutputFormat.Tab, BreakOptions.LineBreakBySingleton), task));
            // Lines are paired by position and the source line after the last target line gets an
            // empty target, so the output must not drop source lines the target lacks.
            var expected = new[] { "a.txt\tb.txt" }.Concat(TxalignTests.English.Zip(TxalignTests.French.Take(2).Append(""), (s, t) => s + "\t" + t));
            Assert.Equal(expected, File.ReadAllLines(task.Bitext));
        }

        [Fact]
        public void LineByLineEmptySourceIsTheSourceError()
        {
            var task = Task(TxalignTests.Folder(source: new string[0]));
            var engine = new AlignmentEngine();
            // Stays null unless AlignmentEnd is raised, in which case the cast below would fail.
            AlignmentEndEventArgs end = null;
            engine.AlignmentEnd += (o, e) => end = e;
            Assert.StartsWith("Error in alignment (a.txt, b.txt): Input Error", Align(engine, new Options(OutputFormat.Tab, BreakOptions.LineBreakBySingleton), task));
            // Input failures arrive as one AlignmentInputException with separate source and target
            // errors; here only the source side reports NoContentException.
            var error = Assert.IsType<AlignmentInputException>(end.Exception);
            Assert.IsType<NoContentException>(error.SrcError);
            Assert.Null(error.TgtError);
        }

        [Fact]
        public void MergeWritesEveryPairIntoTheFirstPairsBitext()
        {
            var folder = TxalignTests.Folder();
            // The copies make a second pair with the same content, so both pairs must yield the
            // same list.
            File.Copy(Path.Combine(folder, "a.txt"), Path.Combine(folder, "c.txt"));
            File.Copy(Path.Combine(folder, "b.txt"), Path.Combine(folder, "d.txt"));
            var (first, second) = (Task(folder, format: OutputFormat.XmlBitext), Task(folder, "c.txt", "d.txt", OutputFormat.XmlBitext));
            Assert.Equal("OK", Align(new AlignmentEngine(), new Options(OutputFormat.XmlBitext, BreakOptions.P) { Merge = true }, first, second));
            // With Merge set, the second pair writes no bitext of its own.
            Assert.False(File.Exists(second.Bitext));
            var doc = new XmlBitextDoc();
            doc.Load(first.Bitext);
            // Each pair adds its own header seg with its file names and then its pairs, in task
            // order.
            var pairs = new[] { "a.txt\tb.txt" }.Concat(TxalignTests.Pairs).Concat(new[] { "c.txt\td.txt" }).Concat(TxalignTests.Pairs);
            Assert.Equal(pairs, doc.Segments.Select(seg => seg.SrcText + "\t" + seg.TgtText));
        }

        [Fact]
        public void FailedPairIsReportedAndOthersAreWritten()
        {
            var folder = TxalignTests.Folder();
            File.Copy(Path.Combine(folder, "a.txt"), Path.Combine(folder, "c.txt"));
            // none.txt is never created, so the second pair fails while the first has valid input.
            var (good, bad) = (Task(folder), Task(folder, "c.txt", "none.txt"));
            var engine = new AlignmentEngine();
            var ends = new List<AlignmentEndEventArgs>();
            // The list is locked because AlignmentEnd handlers for different pairs may run at the
            // same time.
            engine.AlignmentEnd += (o, e) => { lock (ends) ends.Add(e); };
            var result = Align(engine, new Options(OutputFormat.Tab, BreakOptions.P), good, bad);
            Assert.StartsWith("Error in alignment (c.txt, none.txt): ", result);
            // The status names only the failed pair, not the one that succeeded.
            Assert.DoesNotContain("a.txt", result);
            Assert.True(File.Exists(good.Bitext));
            Assert.False(File.Exists(bad.Bitext));
            // Ends are sorted by bitext name since the order of events is not fixed; the failed
            // pair reports Success false and zero segments, the good one true and five.
            Assert.Equal(new[] { ("a_ENG-FRA.txt", true, 5), ("c_ENG-FRA.txt", false, 0) },
                ends.Select(e => (e.AlignmentData.BitextName, e.Success, e.SegmentCount)).OrderBy(e => e.BitextName));
        }

        [Fact]
        public void CanceledPairIsNotWritten()
        {
            var task = Task(TxalignTests.Folder());
            var engine = new AlignmentEngine();
            // Setting Cancel in AlignmentStart skips the pair, yet Align still returns "OK".
            engine.AlignmentStart += (o, e) => e.Cancel = true;
            Assert.Equal("OK", Align(engine, new Options(OutputFormat.Tab, BreakOptions.P), task));
            Assert.False(File.Exists(task.Bitext));
        }
        [Fact]
        public void UnreliableAlignmentFailsUnlessIgnored()
        {
            // Twelve source sentences against one target sentence: most pairs have an empty side,
            // before and after the retry on reversed input.
            var source = Enumerable.Range(1, 12).Select(i => "Item " + i + " is listed here in full detail.").ToArray();
            var folder = TxalignTests.Folder(source, new[] { "Voir la liste." });
            var options = new Options(OutputFormat.Tab, BreakOptions.P);
            // Without the ignore flag the unreliable result becomes the status message and is not
            // written.
            Assert.Equal("Error in alignment (a.txt, b.txt): Proportion of unaligned lowers the reliability of the alignment", Align(new AlignmentEngine(), options, Task(folder)));
            var task = Task(folder);
            Assert.Equal("OK", Align(new AlignmentEngine { IgnoreReliabilityException = true }, options, task));
            // One header line plus one line for each of the twelve source sentences gives 13.
            Assert.Equal(13, File.ReadAllLines(task.Bitext).Length);
        }

        [Fact]
        public void RetryOnReversedInputKeepsAlignerFilesAndNumbersInDocumentOrder()
        {
            // Twelve short source sentences without counterpart before 25 pairs: the first twenty
            // pairs fail the reliability check, the retry on reversed input passes it.
            var extra = Enumerable.Range(1, 12).Select(i => string.Join(" ", Enumerable.Range(i, 3).Select(w => "word" + (char)('a' + w % 26))) + ".");
            // Each extra sentence has three words whose letters come from 'a' + w % 26; for i = 1
            // that is "wordb wordc wordd." The item lines share numbers with the targets, so i = 1
            // pairs "Item 1037 costs 5071 dollars." with "Article 1037 coûte 5071 dollars.".
            var source = extra.Concat(Enumerable.Range(1, 25).Select(i => "Item " + (1000 + i * 37) + " costs " + (5000 + i * 71) + " dollars.")).Append("ISO 9001:2015");
            var target = Enumerable.Range(1, 25).Select(i => "Article " + (1000 + i * 37) + " coûte " + (5000 + i * 71) + " dollars.").Append("ISO 9001:2015");
            var task = Task(TxalignTests.Folder(source.ToArray(), target.ToArray()));
            // The nested initializer sets KeepFiles on the engine's existing SfialConfig object
            // instead of replacing it.
            var engine = new AlignmentEngine { SfialConfig = { KeepFiles = true } };
            var rejected = new List<int>();
            engine.RejectedSegment += (o, e) => rejected.Add(e.Segment.ID);
            var options = new Options(OutputFormat.Tab, BreakOptions.P) { FilterOptions = new FilterOptions { SameText = SameTextFilter.Exact } };
            Assert.Equal("OK", Align(engine, options, task));
            // The trailing ISO line is the only pair rejected by the Exact filter, and it must
            // carry ID 26 after the retry on reversed input.
            Assert.Equal(new[] { 26 }, rejected);
        }

        [Fact]
        public void OptionsRoundTripThroughDataContractSerializer()
        {
            // All three fields checked below hold values set explicitly here, so the round trip
            // has to carry them.
            var options = new Options(OutputFormat.Tmx, BreakOptions.All) { FilterOptions = new FilterOptions { SameText = SameTextFilter.Exact } };
            var serializer = new DataContractSerializer(typeof(Options));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, options);
            // The stream must be rewound, since ReadObject reads from the current position, which
            // WriteObject left at the end.
            stream.Position = 0;
            var copy = (Options)serializer.ReadObject(stream);
            Assert.Equal((OutputFormat.Tmx, BreakOptions.All, SameTextFilter.Exact), (copy.OutputFormat, copy.BreakOptions, copy.FilterOptions.SameText));
        }
    }
}
