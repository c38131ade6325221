/*
 * Exception that ConfigOptimizer.UsageError throws when throwExceptionUponUsageerror is set.
 */
using System;

using Dorvevex.TranslationSpotting.DevUtils;

namespace Dorvevex.TranslationSpotting
{
	public class ConfigOptimizerException : Exception
	{
		public ConfigOptimizerException(string message) : 
									base (message) {}					
	}
}
