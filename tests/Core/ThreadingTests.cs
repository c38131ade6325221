/*
 * Exercises AsyncJobManager, where jobs are queued, LaunchJobs starts them up to a concurrency
 * cap, and WaitForAllResults collects one result per finished job. The nested Job records how many
 * jobs run at once and the peak, in a Stats object shared by every job of a run. The test then
 * checks that the cap held, that a canceled job gave no result, and that NoMoreJobs fired.
 */
using System;
using System.Threading;
using Dorvevex.Threading;
using Xunit;

namespace Dorvevex.Tests.Core
{
    public class ThreadingTests
    {
        /// <summary>
        /// Running is changed only with Interlocked; Max is written under a lock on this object.
        /// </summary>
        private class Stats
        {
            public int Running;
            public int Max;
        }

        private class Job : AsyncJob
        {
            private readonly Stats _stats;
            private readonly int _sleep;

            public Job(Stats stats, int sleep, bool canceled = false)
            {
                _stats = stats;
                _sleep = sleep;
                // A job made canceled is expected to be skipped, so it adds nothing to Running,
                // Max or the result count.
                Canceled = canceled;
            }

            public override void Start()
            {
                int running = Interlocked.Increment(ref _stats.Running);
                // Increment returns the new count atomically, but comparing and writing Max takes
                // two steps, so the lock stops a concurrent job from overwriting a higher peak.
                lock (_stats)
                    _stats.Max = Math.Max(_stats.Max, running);
                Thread.Sleep(_sleep);
                Interlocked.Decrement(ref _stats.Running);
                // Signals the end of the job, which is the point where the manager may start the
                // next queued one.
                OnEndOfJob(new EndOfAsyncJobEventArgs(null));
            }
        }

        [Fact]
        public void RunsQueuedJobsWithinTheCapAndSkipsCanceledOnes()
        {
            // A job that ends at once may start the next queued one before LaunchJobs gets to it.
            for (int round = 0; round < 20; round++)
            {
                // Repeated rounds of zero-sleep jobs make the race more likely, where a finishing
                // job launches the next job itself; each round must still yield exactly two
                // results.
                var quick = new AsyncJobManager();
                quick.EnqueueJob(new Job(new Stats(), 0));
                quick.EnqueueJob(new Job(new Stats(), 0));
                quick.LaunchJobs(2);
                Assert.Equal(2, quick.WaitForAllResults().Count);
            }

            var stats = new Stats();
            var manager = new AsyncJobManager();
            var noMoreJobs = new ManualResetEventSlim();
            manager.NoMoreJobs += (s, e) => noMoreJobs.Set();
            for (int i = 0; i < 5; i++)
                manager.EnqueueJob(new Job(stats, 30));
            // Six jobs are queued and one is canceled, so five results are expected.
            manager.EnqueueJob(new Job(stats, 0, canceled: true));
            manager.LaunchJobs(2);

            Assert.Equal(5, manager.WaitForAllResults().Count);
            // The 30 ms sleeps make the jobs overlap. Max may stay at 1 if timing keeps them
            // apart, but must never go past the cap of 2.
            Assert.InRange(stats.Max, 1, 2);
            // The 5-second timeout bounds the test if NoMoreJobs never fires.
            Assert.True(noMoreJobs.Wait(5000));
        }
    }
}
