using System;

namespace Dorvevex.TranslationSpotting.DevUtils
{
	/// <summary>
	/// String Extension class.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// String.FixNL() method.
		/// Equals: Str.Replace("\n", Environment.NewLine);
		/// </summary>
		public static string FixNL(this string str)
		{
			// Every "\n" is replaced, including one already preceded by "\r".
			return str.Replace("\n", Environment.NewLine);
		}
	}
}
