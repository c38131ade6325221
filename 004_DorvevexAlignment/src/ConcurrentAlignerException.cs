/*
 * Exception whose Message adds a fixed fault label in front and, when an inner exception exists,
 * adds that inner message in parentheses; an AggregateException reports only its first wrapped
 * exception's message.
 */
using System;
using System.Linq;

namespace Dorvevex.Alignment
{
	public class ConcurrentAlignerException : Exception
	{
		public ConcurrentAlignerException(string message)
			: base(message)
		{
		}

		public ConcurrentAlignerException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public override string Message
		{
			get
			{
				return "CONCURRENT ENGINE FAULT: " + base.Message + this.SubMessage;
			}
		}

		private string SubMessage
		{
			get
			{
				if (this.InnerException != null)
					return " (" + this.InnerMessage + ")";

				// Concatenating null adds nothing, so Message ends right after the base text.
				return null;
			}
		}

		private string InnerMessage
		{
			get
			{
				var aggregate = this.InnerException as AggregateException;

				if (aggregate == null)
					return this.InnerException.Message;

				return aggregate.InnerExceptions.First().Message;
			}
		}
	}
}
