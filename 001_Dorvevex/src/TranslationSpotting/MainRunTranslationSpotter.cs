/*
 * Entry point: sets UTF-8 console output and HTML tracing, then hands the arguments to an
 * English-to-French SpotterRunner.
 */
using System;
using System.Text;
using Dorvevex.TranslationSpotting.DevUtils;

namespace Dorvevex.TranslationSpotting
{
	public class MainRunTranslationSpotter
	{
		public static void Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.GetEncoding("UTF-8");
			Tracer.printAsHtml = true;

			SpotterRunner sr = new SpotterRunner("en","fr", null);
			
			sr.Run(args);
			
		}
	}
}
