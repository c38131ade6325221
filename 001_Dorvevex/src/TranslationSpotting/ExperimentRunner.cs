/*
 * Runs a Spotter over each example of an ExamplesDataSet, or only the examples whose source term
 * equals onlyThisTerm, and stores each example's spottings on the Example itself. A
 * PerformanceCalculator collects those examples and computes aggregate precision, recall and
 * f-measure, which are written back into the same dataset. HTML reports of progress, configuration
 * and per-example results go to outputFile according to verbosity.
 */
using System;
using System.Collections.Generic;

using Dorvevex.TranslationSpotting.DevUtils;

namespace Dorvevex.TranslationSpotting
{
	public class ExperimentRunner
	{
		PerformanceCalculator perfCalculator = new PerformanceCalculator();

		public Spotter spotter; // Terminology extraction tool whose performance is tested

		public int verbosity;	// 2=also print the results of each example,
							    // 1=print config and progress, 
							    // 0=print nothing

		public string onlyThisTerm;

		public ExamplesDataSet results;

		public Tuple<string,string> languagePair = new Tuple<string,string>("en","fr");

		/// <summary>
		/// Needed because computation of precision and recall
		/// sometimes returns 0.99999999998, 1e-12, etc.
		/// </summary>
		public double toleranceForPerformanceChange = 0.00000001;

		public System.IO.TextWriter outputFile =Console.Out;
			

		/// <summary>
		/// perfCalculator is replaced on each call so metrics from an earlier run do not carry
		/// over. The dataset passed in is modified and returned. spotter.spottedTranslations is
		/// read right after SpotTranslations, so it must describe that last call.
		/// </summary>
		public ExamplesDataSet Run(ExamplesDataSet dataset, Spotter spotter)
		{
			this.spotter = spotter;
			
			this.spotter.observer.verbosity = this.verbosity;

			PossiblyPrintSpotterConfig();

			perfCalculator = new PerformanceCalculator();
			foreach (Example example in dataset.examples)
			{
				if (ExampleShouldBeEvaluated(example))
				{
					List<Tuple<string,string>> sentencePairs = example.SentencePairs();
					
					List<string> spottings = spotter.SpotTranslations(
														sentencePairs, 
														example.sourceTerm, languagePair);//languagePair is an instance variable
  					
					
					example.foundTargetSpottings = spottings;
					example.spottedTranslations  = spotter.spottedTranslations;

					{
						perfCalculator.AddExample(example);
						PossiblyEchoExampleProgress(example);
					}
				}
			}

			perfCalculator.CalculatePerformance();



			dataset.precision = perfCalculator.precision; 
			dataset.recall    = perfCalculator.recall;
			dataset.fMeasure  = perfCalculator.fMeasure;
			
			PossiblyPrintAllExampleResults(dataset);
			return dataset;
		}


		/// <summary>
		/// Also updates the observer of a spotter that is already attached; Run copies verbosity
		/// into the observer as well.
		/// </summary>
		public void SetVerbosity(int verbosityToSet)
		{
			verbosity = verbosityToSet;
			if (spotter!=null)
				spotter.observer.verbosity = verbosityToSet;
		}

		int exampleNumberBeingProcessed;

		private void PossiblyEchoExampleProgress(Example example)
		{
			if (verbosity>0)
				outputFile.WriteLine(string.Format("Processing term '{0}'....<br/>\n", example.sourceTerm).FixNL());
		}

		private void PossiblyPrintSpotterConfig()
		{
			if (verbosity>0)
			{
				outputFile.WriteLine(@"
<h2>Spotter configuration</h2>
<pre>
" + ObjectPrettyPrinter.Dump(spotter.config, true) +@"
</pre>
" );
			}
		}


		/// <summary>
		/// Prints only at verbosity 2 or more, and resets the anchor counter so anchors start at
		/// example-0 on each run.
		/// </summary>
		private void PossiblyPrintAllExampleResults(ExamplesDataSet dataset)
		{
			exampleNumberBeingProcessed = 0;
 			if (verbosity>1)
				foreach (Example example in dataset.examples)
					if (ExampleShouldBeEvaluated(example))
						PossiblyPrintExampleResults(example);
		}

		bool reportPerformanceDeltasForEachExample;

		/// <summary>
		/// A null onlyThisTerm accepts every example; otherwise the source term must match exactly
		/// as a string, case included.
		/// </summary>
		private bool ExampleShouldBeEvaluated(Example example)
		{
			bool should = true;
			if (onlyThisTerm!=null && onlyThisTerm!=example.sourceTerm)
				should = false;
			return should;
		}
		/// <summary>
		/// Each printed example gets anchor example-N plus links to N-1 and N+1. The third printed
		/// example gets example-2, with links to example-1 and example-3.
		/// </summary>
		private void PossiblyPrintExampleResults(Example example)
		{
			if (verbosity>0)
			{
				outputFile.WriteLine($"\r\n<a name=\"example-{exampleNumberBeingProcessed}\"></a>\r\n");
				outputFile.WriteLine("\r\n<h2>Results for '"+example.sourceTerm+"'</h2>\r\n\r\n");

				outputFile.WriteLine("<p/>");
				int prevExampleNumber = exampleNumberBeingProcessed-1;
				int nextExampleNumber = exampleNumberBeingProcessed+1;
				outputFile.WriteLine($"<a href=\"#example-{prevExampleNumber}\">Previous example</a> | <a href=\"#example-{nextExampleNumber}\">Next example</a>");
				outputFile.WriteLine("</p>");
				exampleNumberBeingProcessed++;

				outputFile.WriteLine("\n\n<p><b>Translations found:</b><br/>\n   ".FixNL());
				foreach (KeyValuePair<string,int> translationAndFrequency in example.spottedTranslations)
				{
					string translation = translationAndFrequency.Key;
					int frequency   = translationAndFrequency.Value;

					outputFile.Write($"{translation} ({frequency}); ");
				}
				outputFile.WriteLine("</p>\n\n".FixNL());
				outputFile.WriteLine("\r\n<p><b>Precision:</b> "+example.precision.ToString()+"</p>\r\n\r\n<p><b>Recall:</b> "+example.recall.ToString()+"\r\n\r\n");
				if (reportPerformanceDeltasForEachExample)
				{
					// Example: an expected precision of 1 and a found 0.75 give -0.25, which is
					// beyond the tolerance and is reported as worsened.
					double precisionDelta = example.precision - example.precisionRecallToBeat.Item1;
					if (Math.Abs(precisionDelta) > toleranceForPerformanceChange)
					{
						string word = "improved";
						if (precisionDelta<0) word="worsened";
						outputFile.WriteLine("\n\n<h3>\n"+"!!!Precision " + word +"!!!\n</h3>".FixNL());
						outputFile.WriteLine(("\n<p>Expected  :\n   "+
	                           example.precisionRecallToBeat.Item1.ToString()+"\n</p>").FixNL());
						outputFile.WriteLine(("\n<p>Found     :\n   "+
	                           example.precision.ToString()+"\n</p>").FixNL());
					}

					double recallDelta = example.recall - example.precisionRecallToBeat.Item2;
					if (Math.Abs(recallDelta) > toleranceForPerformanceChange)
					{
						string word = "improved";
						if (recallDelta<0) word="worsened";
						outputFile.WriteLine("\n\n<h3>\n"+"!!!Recall " + word +"!!!\n</h3>".FixNL());
						outputFile.WriteLine(("\n<p>Expected  :\n   "+
	                           example.precisionRecallToBeat.Item2.ToString()+"\n</p>").FixNL());
						outputFile.WriteLine(("\n<p>Found     :\n   "+
	                           example.recall.ToString()+"\n</p>").FixNL());
					}
				}
				outputFile.WriteLine();

				//Print expected und found spottings:
				outputFile.WriteLine("<table cellpadding=\"5\">");
				outputFile.WriteLine("\r\n<tr>");
				outputFile.WriteLine(@"<td><b>Expected Spottings:</b>");
				outputFile.WriteLine(@"<td><b>Found Spottings   :</b>");
				outputFile.WriteLine(@"</tr>");
				// Rows pair expectedTargetSpottings[i] with foundTargetSpottings[i], so the found
				// list must have at least as many entries as the expected list.
				for (int i = 0; i < example.expectedTargetSpottings.Count; i++)
				{
					outputFile.WriteLine("\r\n<tr>");
					outputFile.WriteLine(@"<td>"+example.expectedTargetSpottings[i]+"</td>");
					outputFile.WriteLine(@"<td>"+example.foundTargetSpottings[i]+"</td>");
					outputFile.WriteLine(@"</tr>");
				}
				outputFile.WriteLine("\r\n</table>");


				outputFile.WriteLine("");
			}
		}

	}
}
