using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Dorvevex.Threading
{
	/// <summary>
	/// This class will manage a list of async job.
	/// </summary>
	internal class AsyncJobManager
	{
		private List<IAsyncJob> _jobs;
		private Queue<IAsyncJob> _jobQueue;
		private IList<IAsyncJob> _results;
		private int _jobsInProgress;

		/// <summary>
		/// Raised when all jobs are done.
		/// </summary>
		public event EventHandler NoMoreJobs;

		/// <summary>
		/// Raise the NoMoreJobs event.
		/// </summary>
		/// <param name="e">Classic event's args.</param>
		protected virtual void OnNoMoreJobs(EventArgs e)
		{
			EventHandler handler = NoMoreJobs;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private object _threadLock = new object();

		/// <summary>
		/// Constructor.
		/// </summary>
		public AsyncJobManager()
		{
			_jobs = new List<IAsyncJob>();
			_results = new List<IAsyncJob>();
			_jobQueue = new Queue<IAsyncJob>();
			_jobsInProgress = 0;
		}

		/// <summary>
		/// Add a job into the async job queue.
		/// </summary>
		/// <param name="job">Async job to add into queue.</param>
		public void EnqueueJob(IAsyncJob job)
		{
			lock (_threadLock)
			{
				_jobQueue.Enqueue(job);
			}
		}

		/// <summary>
		/// Lauch the jobs contained in the async job queue.
		/// </summary>
		/// <param name="maxConcurrent">Maximum number of jobs to launch.</param>
		public void LaunchJobs(int maxConcurrent)
		{
			// At most maxConcurrent jobs start here, and the rest start one by one as running jobs
			// end. Zero or a negative value launches nothing. A job that ends before the loop is
			// done may already have started the next queued one.
			int n = Math.Min(maxConcurrent, _jobQueue.Count);
			for (int i = 0; i < n; ++i)
			{
				lock (_threadLock)
				{
					if (_jobQueue.Count == 0)
						break;
					IAsyncJob job = _jobQueue.Dequeue();
					LaunchJob(job);
				}
			}
		}

		/// <summary>
		/// Block the current thread until all jobs are done.
		/// </summary>
		/// <returns>A list containing all jobs result.</returns>
		public IList<IAsyncJob> WaitForAllResults()
		{
            // Polls every 50 ms and returns at once if nothing was launched. The returned list is
            // the internal one, not a copy.
            while (this._jobsInProgress > 0)
			{
				Thread.Sleep(50);
			}
			return _results;
		}

		/// <summary>
		/// Both callers hold _threadLock here, so the counter and _jobs change only under the lock.
		/// </summary>
		private void LaunchJob(IAsyncJob job)
		{
			++_jobsInProgress;
			_jobs.Add(job);
			job.EndOfJob += new EventHandler<EndOfAsyncJobEventArgs>(HandleEndOfJob);
			// Each job runs on its own dedicated thread, not a pool thread.
			Thread thread = new Thread(job.Start);
			thread.Start();
		}

		private void HandleEndOfJob(object sender, EndOfAsyncJobEventArgs e)
		{
			// The sender must be the job itself, since the cast and the removal from _jobs rely on
			// it.
			IAsyncJob job = (IAsyncJob)sender;
			lock (_threadLock)
			{
				_jobs.Remove(job);
				_results.Add(job);
				--_jobsInProgress;
				// Canceled jobs are dropped and never added to the results. At most one
				// replacement starts per finished job, so the number running never grows here.
				while (_jobQueue.Count > 0)
				{
					IAsyncJob jobFromQueue = _jobQueue.Dequeue();
					if (jobFromQueue.Canceled)
					{
						continue;
					}
					else
					{
						LaunchJob(jobFromQueue);
						break;
					}
				}
				// NoMoreJobs fires inside the lock on the finishing job's thread. The lock is
				// reentrant, so a handler on that thread can still call EnqueueJob.
				if (_jobsInProgress == 0)
				{
					OnNoMoreJobs(new EventArgs());
				}
			}
		}
	}
}
