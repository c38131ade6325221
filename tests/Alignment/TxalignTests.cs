/*
 * Runs the txalign program as a separate process through ProgramRun.Run and checks its exit code,
 * its console output and the files it writes. Folder puts the English and French paragraphs in a
 * new temporary folder as a.txt and b.txt. Each test passes them as language=path arguments,
 * sometimes after an output type such as HTM or TMX. Expected contents come from Pairs, the five
 * sentence pairs that the two three-paragraph texts split into, placed after a header pair made of
 * the two file names.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Dorvevex.Tests.Alignment
{
    /// <summary>
    /// txalign run as a process (it ends with Environment.Exit on failure), on two short documents
    /// of three paragraphs made here.
    /// </summary>
    public class TxalignTests
    {
        /// <summary>
        /// Paragraph n of English is the translation of paragraph n of French. The first two
        /// paragraphs have two sentences each and the last has one, which gives the five lines of
        /// Pairs.
        /// </summary>
        internal static readonly string[] English =
        {
            "The committee met on Monday. It approved the annual report.",
            "The budget for 2024 was discussed at length. Members asked many questions.",
            "The meeting ended at noon."
        };
        internal static readonly string[] French =
        {
            "Le comité s'est réuni lundi. Il a approuvé le rapport annuel.",
            "Le budget de 2024 a été longuement discuté. Les membres ont posé de nombreuses questions.",
            "La réunion a pris fin à midi."
        };

        /// <summary>
        /// The sentence pairs of English and French, in order.
        /// </summary>
        internal static readonly string[] Pairs =
        {
            "The committee met on Monday.\tLe comité s'est réuni lundi.",
            "It approved the annual report.\tIl a approuvé le rapport annuel.",
            "The budget for 2024 was discussed at length.\tLe budget de 2024 a été longuement discuté.",
            "Members asked many questions.\tLes membres ont posé de nombreuses questions.",
            "The meeting ended at noon.\tLa réunion a pris fin à midi."
        };

        /// <summary>
        /// A new folder holding a.txt (English) and b.txt (French), or the given lines.
        /// </summary>
        internal static string Folder(string[] source = null, string[] target = null)
        {
            // Each call gets its own fresh folder, so tests that run at the same time never share
            // a.txt, b.txt or the bitext written beside them.
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllLines(Path.Combine(folder, "a.txt"), source ?? English);
            File.WriteAllLines(Path.Combine(folder, "b.txt"), target ?? French);
            return folder;
        }

        /// <summary>
        /// Changes CRLF to LF in the captured output, so the expected strings can use "\n" alone on
        /// every platform.
        /// </summary>
        internal static (int ExitCode, string Out) Run(params string[] args)
        {
            var result = ProgramRun.Run("txalign", args);
            return (result.ExitCode, result.Out.Replace("\r\n", "\n"));
        }

        [Fact]
        public void TextPairGivesTabBitextBesideSource()
        {
            var folder = Folder();
            // The bitext name is the source name without its extension plus the upper-case
            // three-letter codes: a.txt with en and fr gives a_ENG-FRA.txt, in the source's
            // folder.
            var bitext = Path.Combine(folder, "a_ENG-FRA.txt");
            var result = Run("en=" + Path.Combine(folder, "a.txt"), "fr=" + Path.Combine(folder, "b.txt"));
            Assert.Equal((0, "Alignment successful. " + bitext + "\n"), result);
            Assert.Equal(new[] { "a.txt\tb.txt" }.Concat(Pairs), File.ReadAllLines(bitext));
        }
        [Fact]
        public void HtmOutputIsTableOfLanguageCells()
        {
            var folder = Folder();
            var result = Run("HTM", "en=" + Path.Combine(folder, "a.txt"), "fr=" + Path.Combine(folder, "b.txt"));
            Assert.Equal(0, result.ExitCode);
            var html = File.ReadAllText(Path.Combine(folder, "a_ENG-FRA.htm"));
            // Takes the language tag and the cell text up to </td>, then HTML-decodes it so that
            // accented letters and apostrophes compare as plain text.
            var cells = Regex.Matches(html, @"\[(ENG|FRA)\] (.*?)</td>").Select(m => m.Groups[1].Value + " " + WebUtility.HtmlDecode(m.Groups[2].Value)).ToArray();
            // The first row holds the two file names in bold, then each pair gives an ENG cell and
            // a FRA cell. Every FRA cell ends with " [~]".
            var expected = new[] { "ENG <b>a.txt</b>", "FRA <b>b.txt</b> [~]" }
                .Concat(Pairs.SelectMany(p => new[] { "ENG " + p.Split('\t')[0], "FRA " + p.Split('\t')[1] + " [~]" }));
            Assert.Equal(expected, cells);
        }

        [Fact]
        public void TmxOutputIsTmx14WithSentencePairs()
        {
            var folder = Folder();
            var result = Run("TMX", "en=" + Path.Combine(folder, "a.txt"), "fr=" + Path.Combine(folder, "b.txt"));
            Assert.Equal(0, result.ExitCode);
            var tmx = XDocument.Load(Path.Combine(folder, "a_ENG-FRA.tmx")).Root;
            // The source language is expected as given on the command line (en), not as the
            // upper-case code used in the file name.
            Assert.Equal(("1.4b", "sentence", "en"), ((string)tmx.Attribute("version"), (string)tmx.Element("header").Attribute("segtype"), (string)tmx.Element("header").Attribute("srclang")));
            // Joins the segs of each translation unit with a tab, so each unit reads like a line
            // of Pairs.
            var units = tmx.Descendants("tu").Select(tu => string.Join("\t", tu.Descendants("seg").Select(seg => seg.Value))).ToArray();
            Assert.Equal(new[] { "<b>a.txt</b>\t<b>b.txt</b>" }.Concat(Pairs), units);
        }

        [Fact]
        public void DocxPairThroughContentAccess()
        {
            var source = IO.DeformateurTests.WriteDocx("txalign-en.docx", "Report", English);
            var target = IO.DeformateurTests.WriteDocx("txalign-fr.docx", "Rapport", French);
            var result = Run("en=" + source, "fr=" + target);
            // The Word files give the same sentence pairs as the plain-text files, and the bitext
            // goes beside the source .docx.
            var bitext = Path.Combine(Path.GetDirectoryName(source), "txalign-en_ENG-FRA.txt");
            Assert.Equal((0, "Alignment successful. " + bitext + "\n"), result);
            Assert.Equal(new[] { "txalign-en.docx\ttxalign-fr.docx" }.Concat(Pairs), File.ReadAllLines(bitext));
        }

        [Fact]
        public void MissingArgumentPrintsUsage()
        {
            // One language pair is too few, and the usage line still comes with exit code 0.
            Assert.Equal((0, "Usage: txalign [Type] [SrcLang]=[SrcPath] [TgtLang]=[TgtPath]\n"), Run("TMX", "en=a.txt"));
        }

        [Fact]
        public void UnknownLanguageCodeIsReported()
        {
            // The label is rejected, with exit code 0, before any file is opened, so a.txt does
            // not need to exist.
            Assert.Equal((0, "Unsupported language label 'xx'\n"), Run("xx=a.txt", "fr=b.txt"));
        }

        [Fact]
        public void MissingInputFileFailsWithMinusOne()
        {
            var folder = Folder();
            // none.txt is never created in the folder.
            var result = Run("en=" + Path.Combine(folder, "a.txt"), "fr=" + Path.Combine(folder, "none.txt"));
            // -1 is seen as 255 where exit codes are one byte.
            Assert.Contains(result.ExitCode, new[] { -1, 255 });
            Assert.StartsWith("Alignment failed.\n", result.Out);
            Assert.Contains("none.txt", result.Out);
            // A failed run must leave no partial bitext behind.
            Assert.False(File.Exists(Path.Combine(folder, "a_ENG-FRA.txt")));
        }
    }
}
