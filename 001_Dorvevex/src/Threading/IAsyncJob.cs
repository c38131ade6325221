using System;

namespace Dorvevex.Threading
{
	/// <summary>
	/// A job that AsyncJobManager runs on its own thread.
	/// </summary>
	internal interface IAsyncJob
	{
		void Start();
		IJobResult Result { get; }
		bool Canceled { get; }
		event EventHandler<EndOfAsyncJobEventArgs> EndOfJob;
	}

	/// <summary>
	/// What a job hands back when it ends.
	/// </summary>
	internal interface IJobResult
	{
	}
}
