using System;

namespace Dorvevex.Threading
{
	/// <summary>
	/// Async job base class.
	/// </summary>
	internal abstract class AsyncJob : IAsyncJob
	{
		private IJobResult _result;

		/// <summary>
		/// Async job starter.
		/// </summary>
		public abstract void Start();

		/// <summary>
		/// Async job result.
		/// </summary>
		public IJobResult Result
		{
			get { return _result; }
			protected set { _result = value; }
		}

		/// <summary>
		/// Raised when async job is done.
		/// </summary>
		public event EventHandler<EndOfAsyncJobEventArgs> EndOfJob;

		/// <summary>
		/// Raise the EndOfJob event.
		/// </summary>
		/// <param name="e">Event's args containing the async job result.</param>
		protected virtual void OnEndOfJob(EndOfAsyncJobEventArgs e)
		{
			// Copying the delegate first means a handler removed on another thread after the null
			// check cannot cause a NullReferenceException. Handlers run on whatever thread calls
			// this method.
			EventHandler<EndOfAsyncJobEventArgs> handler = EndOfJob;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// True if the user asked to cancel the async job.
		/// </summary>
		public bool Canceled { get; protected set; }

		/// <summary>
		/// Constructor.
		/// </summary>
		protected AsyncJob()
		{
		}
	}
}
