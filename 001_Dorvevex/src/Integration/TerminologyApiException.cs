/*
 * An exception type with no members of its own, only constructors that forward to Exception.
 */
using System;
using System.Runtime.Serialization;
namespace Dorvevex.Integration {
	[Serializable]
	public class TerminologyApiException : Exception {
		public TerminologyApiException() : base() { }

		public TerminologyApiException(string message) : base (message) { }

		public TerminologyApiException(string message, Exception e) : base (message, e) { }
		/// <summary>
		/// Rebuilds the exception from serialized data, to go with the Serializable attribute.
		/// </summary>
		protected TerminologyApiException(SerializationInfo s, StreamingContext c) : base(s, c) { }
	}
}
