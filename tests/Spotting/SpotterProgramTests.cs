/*
 * Runs the translation spotter program and ConfigOptimizer on files in fresh temporary folders,
 * and defines the collection that keeps tests on process-wide state from running in parallel.
 * WriteSentenceFiles writes the English and French sentence lists as root.en.in and root.fr.in.
 * MainRunTranslationSpotter.Main reads them through --sentencesFiles and writes root.en.out and
 * root.fr.out with the term in bold tags. The ConfigOptimizer tests set a static flag or a log
 * path, and the usage test swaps Console.Out, restoring each in a finally block.
 */
using System;
using System.IO;
using Dorvevex.TranslationSpotting;
using Xunit;

namespace Dorvevex.Tests.Spotting
{
    /// <summary>
    /// Tests that change what the whole process shares (the console, the stop-word provider), or
    /// that time the thread pool's work (the file monitor's batches), run alone.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ProcessStateCollection
    {
        /// <summary>
        /// ModuleWatcherTests and SpotterProgramTests both name this constant in their Collection
        /// attribute, so they share one non-parallel collection.
        /// </summary>
        public const string Name = "Process-wide state";
    }

    [Collection(ProcessStateCollection.Name)]
    public class SpotterProgramTests
    {
        /// <summary>
        /// Aligned with French line for line: sentence i of one list translates sentence i of the
        /// other, and every sentence holds the term.
        /// </summary>
        internal static readonly string[] English =
        {
            "The committee approved the annual report.",
            "The annual report was published yesterday.",
            "Please send the annual report to all members.",
            "The annual report is available online.",
            "We read the annual report carefully.",
        };

        internal static readonly string[] French =
        {
            "Le comité a approuvé le rapport annuel.",
            "Le rapport annuel a été publié hier.",
            "Veuillez envoyer le rapport annuel à tous les membres.",
            "Le rapport annuel est disponible en ligne.",
            "Nous avons lu attentivement le rapport annuel.",
        };

        private static string WriteSentenceFiles()
        {
            // The root ends in c; the program adds the language code and .in or .out to it.
            var root = Path.Combine(Directory.CreateTempSubdirectory().FullName, "c");
            File.WriteAllLines(root + ".en.in", English);
            File.WriteAllLines(root + ".fr.in", French);
            return root;
        }

        /// <summary>
        /// bestRecall takes the article le into the spotted span, while the other two
        /// configurations spot only rapport annuel.
        /// </summary>
        [Theory]
        [InlineData("bestPrecision", "Le comité a approuvé le <b>rapport annuel</b>.")]
        [InlineData("bestRecall", "Le comité a approuvé <b>le rapport annuel</b>.")]
        [InlineData("bestFMeasure", "Le comité a approuvé le <b>rapport annuel</b>.")]
        public void SpotterProgramWritesTheSpottedTranslationAndTheTerm(string whatConfig, string firstTarget)
        {
            var root = WriteSentenceFiles();

            // The term is English, and the single root names both input files.
            MainRunTranslationSpotter.Main(new[] { "--sourceTerm=annual report", "--sentencesFiles=" + root, "--whatConfig=" + whatConfig });

            var target = File.ReadAllLines(root + ".fr.out");
            Assert.Equal(firstTarget, target[0]);
            // Every target line must carry the bold term, not only the first.
            Assert.All(target, line => Assert.Contains("rapport annuel</b>", line));
            Assert.Equal("The committee approved the <b>annual report</b>.", File.ReadAllLines(root + ".en.out")[0]);
        }

        [Fact]
        public void LangPairOptionChoosesTheInputFilesAndTheLanguages()
        {
            var root = WriteSentenceFiles();

            // With fr,en the French term is the source, and both .out files are still written with
            // the term marked.
            MainRunTranslationSpotter.Main(new[] { "--sourceTerm=rapport annuel", "--sentencesFiles=" + root, "--langPair=fr,en" });

            Assert.Equal("The committee approved the <b>annual report</b>.", File.ReadAllLines(root + ".en.out")[0]);
            Assert.Equal("Le comité a approuvé le <b>rapport annuel</b>.", File.ReadAllLines(root + ".fr.out")[0]);
        }

        [Fact]
        public void ConfigOptimizerAppendsToTheProgressLogOfAnEarlierRun()
        {
            var log = Path.Combine(Directory.CreateTempSubdirectory().FullName, "results");
            // The second run uses the same log path, so it must append to results.html rather than
            // replace it.
            new ConfigOptimizer(new[] { "--logProgressIn=" + log, "examples" }).PrintMemoryUsageReport();
            new ConfigOptimizer(new[] { "--logProgressIn=" + log, "examples" }).PrintMemoryUsageReport();

            // Splitting on the phrase gives one more piece than it has occurrences, hence the
            // minus one.
            Assert.Equal(2, File.ReadAllText(log + ".html").Split("Memory Used").Length - 1);
        }

        [Fact]
        public void ConfigOptimizerThrowsOnAUsageErrorWhenAskedTo()
        {
            // The flag is static, so it is set back in finally for the tests that run later.
            ConfigOptimizer.throwExceptionUponUsageerror = true;
            try
            {
                // No arguments at all is a usage error.
                Assert.Throws<ConfigOptimizerException>(() => new ConfigOptimizer(new string[0]));
            }
            finally
            {
                ConfigOptimizer.throwExceptionUponUsageerror = false;
            }
        }

        [Fact]
        public void MissingOptionPrintsTheUsage()
        {
            var output = new StringWriter();
            var console = Console.Out;
            // Console.Out is shared by the whole process, which is why this class runs in the
            // non-parallel collection; the old writer comes back even if Main throws.
            Console.SetOut(output);
            try
            {
                // --sourceTerm is missing, so the program prints its usage instead of running.
                MainRunTranslationSpotter.Main(new[] { "--sentencesFiles=c" });
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("You need to specify the --sourceTerm= option.", output.ToString());
            // The usage names the option the program reads, and the input files it opens.
            Assert.Contains("--sentencesFiles=filepath", output.ToString());
            Assert.Contains("'.en.in'", output.ToString());
        }
    }
}
