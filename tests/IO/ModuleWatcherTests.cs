/*
 * Runs ModuleWatcher on a fresh temporary folder, writes files into it and checks the batches its
 * ContentChanged event delivers. Each test sets Delay, writes files, then sleeps longer than the
 * delay so that a batch is raised before StopListening. The handler runs off the test thread, so
 * the lists it fills are locked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Dorvevex.Integration;
using Dorvevex.IO.FileMonitor;
using Dorvevex.Tests.Spotting;
using Xunit;

namespace Dorvevex.Tests.IO
{
    /// <summary>
    /// Joins the non-parallel collection, since the results depend on timing.
    /// </summary>
    [Collection(ProcessStateCollection.Name)]
    public class ModuleWatcherTests
    {
        [Fact]
        public void ChangesInAWatchedFolderComeInOneBatchWithoutExcludedFiles()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // Files must match \.txt$ and not ^~, so ~b.txt and c.doc are expected to be left out.
            var module = new ModuleInfo("Glossary", "G1", ModuleType.Terminology, new Regex(@"\.txt$"), new Regex("^~"));
            // With a 3000 ms delay, all four quick writes fall within one window and are expected
            // as one batch.
            var watcher = new ModuleWatcher(module, new[] { folder }) { Delay = 3000 };
            var batches = new List<List<SousModuleEventInfo>>();
            watcher.ContentChanged += (sender, e) => { lock (batches) batches.Add(e.GetSousModuleEvents()); };
            watcher.StartListening();

            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            File.WriteAllText(Path.Combine(folder, "b.txt"), "b");
            File.WriteAllText(Path.Combine(folder, "~b.txt"), "lock");
            File.WriteAllText(Path.Combine(folder, "c.doc"), "c");
            // 4500 ms outlasts the 3000 ms delay, so the batch is raised before listening stops.
            Thread.Sleep(4500);
            watcher.StopListening();

            var batch = Assert.Single(batches);
            // Distinct is needed because one write can raise more than one event for the same
            // file.
            Assert.Equal(new[] { "a.txt", "b.txt" }, batch.Select(e => e.NomFichier).Distinct().OrderBy(n => n));
            Assert.Contains(batch, e => e.NomFichier == "a.txt" && e.Changement == "Created" && e.Directory == folder);
        }

        /// <summary>A handler that throws does not stop later batches, and a stopped watcher listens again when restarted.</summary>
        [Fact]
        public void KeepsDeliveringAfterAFailingHandlerAndARestart()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // The exclude pattern is null, so only the \.txt$ filter applies.
            var watcher = new ModuleWatcher(new ModuleInfo("Glossary", "G1", ModuleType.Terminology, new Regex(@"\.txt$"), null), new[] { folder }) { Delay = 500 };
            var names = new List<string>();
            watcher.ContentChanged += (sender, e) =>
            {
                lock (names) names.AddRange(e.GetSousModuleEvents().Select(ev => ev.NomFichier));
                // Throwing on the batch holding a.txt checks that later batches still arrive.
                if (e.GetSousModuleEvents().Any(ev => ev.NomFichier == "a.txt")) throw new IOException("handler failed");
            };
            watcher.StartListening();
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            // Each 1500 ms pause outlasts the 500 ms delay, so each write's batch is raised before
            // the next step.
            Thread.Sleep(1500);
            File.WriteAllText(Path.Combine(folder, "b.txt"), "b");
            Thread.Sleep(1500);
            watcher.StopListening();
            // Restarting after a stop must resume delivery, which the c.txt write checks.
            watcher.StartListening();
            File.WriteAllText(Path.Combine(folder, "c.txt"), "c");
            Thread.Sleep(1500);
            watcher.StopListening();

            Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, names.Distinct());
            Assert.False(watcher.IsListening);
        }
    }
}
