using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dorvevex.Globalization
	{
	/// <summary>
	/// Exception thrown when a languages are requested with unsupported language code. 
	/// </summary>
	[Serializable]
	public class LanguageKeyNotFoundException : KeyNotFoundException
		{
		/// <summary>
		/// Constructors are internal, so only this library creates the exception. Callers can still
		/// catch it as KeyNotFoundException.
		/// </summary>
		internal LanguageKeyNotFoundException() { }
		internal LanguageKeyNotFoundException(string message) : base(message) { }
		internal LanguageKeyNotFoundException(string message, Exception e) : base(message, e) { }
		protected LanguageKeyNotFoundException(SerializationInfo s, StreamingContext c) : base(s, c) { }
		}
	}
