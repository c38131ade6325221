using Dorvevex.TranslationSpotting.DevUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Class used to print debugging traces.
    /// </summary>
	public class Tracer
	{
		/// <summary>
		/// Turn on or off the trace for the whole software.
		/// By default traces are set to off.
		/// </summary>
		public static bool tracesOn = false;

        /// <summary>
        /// Allow to filter out traces which are not
        ///   in this list: active traces Id for debugging.
        /// </summary>
        public static HashSet<string> activeTracesIDs = new HashSet<string>()
        {
            "Spotter.SortNgrams"
            , ""
        };		

		/// <summary>
		/// Turn on or off the trace of HTML mode.
		/// By default traces are set to html so can be viewed
		///   on the web browser with new lines.
		/// </summary>
		public static bool printAsHtml = true;

		/// <summary>
		/// Path of the file containing the traces.
		/// By default is set to null.
		/// </summary>
		public static string traceFilePath = null;

		private static System.IO.TextWriter writer = null;
		private static string doubleDash = "--";
		private static string colon = ":";
		private static string htmlBreak = "<br/>";

		/// <summary>
		/// Main trace function.
		/// </summary>
		/// <param name="traceID">String identifying the trace.</param>
		/// <param name="message">Information to print in the traces.
		/// Can be for example a variable or anything.</param>
		public static void trace(string traceID, string message)
		{
			// Both switches must pass: traces turned on globally and the ID present in
			// activeTracesIDs. Matching is exact and case-sensitive, and the "" entry lets an
			// empty ID through.
			if (!tracesOn || !Tracer.activeTracesIDs.Contains(traceID))
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			// Writes "-- :" followed by the message; traceID itself is not written. With
			// printAsHtml, "<br/>" is added so browsers show line breaks.
			sb.AppendFormat("{0} {1}: {2}", Tracer.doubleDash, Tracer.colon, message);
			if (Tracer.printAsHtml)
			{
				sb.Append(htmlBreak);
			}
			// Reassigned on every call, so output always goes to Console.Out.
			MakeTraceWriter();
			writer.WriteLine(sb.ToString());
		}

		/// <summary>
		/// Sets the TextWriter for traces to the console output.
		/// </summary>
		public static void MakeTraceWriter()
		{
            writer = Console.Out;
		}
    }
}
