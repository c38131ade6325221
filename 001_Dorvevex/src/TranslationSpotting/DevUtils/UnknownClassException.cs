/*
 * Defines an exception that only passes its message to the base Exception.
 */
using System;

namespace Dorvevex.TranslationSpotting.DevUtils
{
	public class UnknownClassException : Exception
	{
		public UnknownClassException(string message) : base(message)
		{
		}
	}
}
