using System;

namespace Dorvevex.Threading
{
	/// <summary>
	/// This class is to send event args of type EndOfAsyncJobEventArgs.
	/// </summary>
	internal class EndOfAsyncJobEventArgs : EventArgs
	{
		/// <summary>
		/// Internal property to store the async job result.
		/// </summary>
		public IJobResult Result { get; private set; }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="jobResult">Result of type IJobResult.</param>
		public EndOfAsyncJobEventArgs(IJobResult jobResult)
		{
			// Fixed at construction; the private setter keeps handlers from replacing it. A null
			// result is stored as given.
			Result = jobResult;
		}
	}
}
