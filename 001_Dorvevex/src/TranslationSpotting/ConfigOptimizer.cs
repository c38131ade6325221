/*
 * Parses command-line options that choose which translation-spotter configurations to evaluate. It
 * keeps the best configuration found so far for precision, recall and f-measure, and writes HTML
 * reports of each evaluation. The constructor sets a base configuration and a limit on how many
 * settings an evaluated configuration may differ from it. ConfigShouldBeEvaluated and
 * CurrentConfigHasAlreadyBeenEvaluated then filter the candidates. UpdateBestConfigs reads
 * runner.results, so runner must be assigned and run first. With logProgressIn, output is appended
 * to an .html file and progress is saved to and restored from a JSON .lastconfig file, so an
 * interrupted search can resume.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Dorvevex.TranslationSpotting.DevUtils;

namespace Dorvevex.TranslationSpotting
{
		public class ConfigOptimizer
	{
		private string examplesFilePath;
		private string onlyThisTerm;

		/// <summary>
		/// Holds the lowercased whatConfigs value once it passes the pattern check;
		/// SeveralConfigsWillBeEvaluated reads it, and the default "all" counts as several.
		/// </summary>
		private string configsToEvaluate = "all";//corresponds to arg #2 of Main()
		/// <summary>
		/// InterpretConfigsToEvaluateOption sets this to 999 for "all", 0 for values without the
		/// "around" prefix, and 1 to 4 for "around" values.
		/// </summary>
		public int maxDiffsFromBaseConfig = 999; //We'll make all evaluated configs differ from base config by at most this amound

		private Spotter spotter; 
		public ExperimentRunner runner;
		public SpotterConfig baseConfig;

		/// <summary>
		///   <para>
		///     If true, ConfigOptimizer will throw a ConfigOptimizerException
		///     if command line arguments to ConfigOptimizer are wrong
		///   </para>
		///   <para>
		///     The default is false, which means that ConfigOptimizer
		///     prints its usage when command line arguments are wrong.
		///   </para>
		///   <para>
		///     NOTE: Set this option to true if you are calling ConfigOptimizer
		///     from a test suite, so that malformed arguments to
		///     ConfigOptimizer make the tests fail. It is static, so it is set
		///     before the constructor parses the arguments.
		///   </para>
		/// </summary>
		public static bool throwExceptionUponUsageerror = false;

		public bool help = false;


		/// <summary>
		/// Configs numbered up to and including this value count as already done;
		/// ReadProgressStatus loads it from the progress file, and 0 skips none.
		/// </summary>
		public int startFromConfigNumber = 0;
		public string logProgressIn;
		/// <summary>
		/// Starts at 1, so with startFromConfigNumber 0 the very first config already counts as
		/// new.
		/// </summary>
		private int currentConfigNumber = 1;


		public  ExamplesDataSet lastResults;
		/// <summary>
		/// Snapshot that LogProgressStatus fills and serializes, and that ReadProgressStatus
		/// replaces with the deserialized one.
		/// </summary>
		ConfigOptimizationProgressStatus progressStatus = new ConfigOptimizationProgressStatus();
		/// <summary>
		///   <para>
		///     \[key\]   : Name of the performance measure for which we want a best config
		///     \[Item1\] : Text description of the config which is currently best for that measure
		///     \[Item2\] : Performance of that config for that measure
		///     \[Item3\] : All performance measures of that config
		///   </para>
		/// </summary>
		 private Dictionary<string, Tuple<string, double, Dictionary<string, double>>> bestConfigs =
			 new Dictionary<string, Tuple<string, double, Dictionary<string, double>>>
			 {
			 	{PerformanceMeasures.precision.ToString(),new Tuple<string,double,Dictionary<string, double>>("undef",-1,new Dictionary<string, double>())}, 
			 	{PerformanceMeasures.recall.ToString(),   new Tuple<string,double,Dictionary<string, double>>("undef",-1,new Dictionary<string, double>())}, 
			 	{PerformanceMeasures.fMeasure.ToString(), new Tuple<string,double,Dictionary<string, double>>("undef",-1,new Dictionary<string, double>())},
			 };

		/// <summary>
		/// Stays Console.Out unless the logProgressIn option redirects it; every report and usage
		/// message follows that redirection.
		/// </summary>
		private TextWriter outputFile = Console.Out;

		/// <summary>
		/// outputFile is switched inside the logProgressIn callback, so usage messages raised after
		/// that option has been handled go to the HTML file rather than the console.
		/// </summary>
		public ConfigOptimizer(string[] argsAndOptions = null)
		{
			// Set before parsing so that a whatConfigs option, handled next, can replace it;
			// without that option the f-measure config is the base.
			baseConfig = GetSpotterConfig("fmeasure");

			if (argsAndOptions == null)
				argsAndOptions = new string[]{};

			// Parse returns the arguments that match no option, and exactly one must remain: the
			// examples file path. For example, "data.cs --whatConfigs=bestRecall" leaves
			// ["data.cs"].
			List<string> xtraArgs = 
			new NDesk.Options.OptionSet () 
			{
				{ "whatConfigs=", v => InterpretConfigsToEvaluateOption(v)},
				{ "logProgressIn=", v => InterpretLogProgressOption(v)},
				{ "onlyThisTerm=", v => this.onlyThisTerm = v},
				{ "h|?|help",  v => help = v != null},
			}.Parse (argsAndOptions);

			if (xtraArgs.Count() == 0)
				UsageError("First argument should be the path to an examples file."); 

			else if (xtraArgs.Count() > 1)
				UsageError("You cannot specify more than 1 arguments.");

			else
				examplesFilePath = xtraArgs[0];

			// Checked after the path checks, so when exiting is disabled a missing path and a help
			// request are each reported in turn.
			if (help)
				UsageError();

		}

		public void InterpretConfigsToEvaluateOption(string arg)
		{
			// Example: "aroundBestPrecision2" gives around, best, "precision" and "2".
			// "bestRecall" gives no around, best, "recall" and an empty suffix. IgnoreCase lets
			// "AroundBestFMeasure" match as well.
			Match matches = Regex.Match(arg, @"^(around)*(best)*(all|custom|precision|recall|fmeasure)(\d*)$", RegexOptions.IgnoreCase);
	  		if (!matches.Success)
	  		{
	  			UsageError("Second argument was incorrect.");
	  			// This return matters when UsageError neither throws nor exits: the earlier
	  			// configsToEvaluate and baseConfig stay in place.
	  			return;
	  		}
	  		configsToEvaluate = arg.ToLower();

	  		bool around = matches.Groups[1].Value != "";
	  		bool best = matches.Groups[2].Value != "";
	  		string evalName = matches.Groups[3].Value.ToLower();
	  		string evalNameSuffix = matches.Groups[4].Value;


	  		// "all" ignores the prefixes and the suffix; it restores the f-measure base with a
	  		// limit of 999 settings.
	  		if (evalName == "all")
	  		{
	  			maxDiffsFromBaseConfig = 999;
	  			baseConfig = GetSpotterConfig("fmeasure");
	  			return;
	  		}
	  		else
		  		baseConfig = GetSpotterConfig(evalName);

	  		// Without the "around" prefix only a limit of 0 is used, so "bestRecall" and "recall"
	  		// behave alike.
	  		if (!around)
	  			maxDiffsFromBaseConfig = 0;
	  		else
	  		{
	  			maxDiffsFromBaseConfig = 1;
	  			// Only an empty suffix or 1 to 4 is accepted. "aroundBestRecall5" reaches
	  			// UsageError and, if that returns, keeps the limit of 1 set just above.
	  			if (evalNameSuffix == "" || evalNameSuffix == "1")
					maxDiffsFromBaseConfig = 1;
	  			else if (evalNameSuffix == "2")
					maxDiffsFromBaseConfig = 2;
	  			else if (evalNameSuffix == "3")
					maxDiffsFromBaseConfig = 3;
	  			else if (evalNameSuffix == "4")
					maxDiffsFromBaseConfig = 4;
				else
					UsageError("Invalid argument '" + arg + "'. Cannot set maximum allowed diffs to " + evalNameSuffix);
	  		}
		}

		public void InterpretLogProgressOption(string logProgressOption)
		{
			this.logProgressIn = logProgressOption;
			// The file is opened for appending when this option is parsed, so any HTML written by an
			// earlier run with the same name is kept.
			StreamWriter writer = File.AppendText(OutputFilePath());
			// AutoFlush pushes each line to disk as it is written, so report lines already written
			// survive if the run is killed.
			writer.AutoFlush = true;
			outputFile = writer;

			Console.WriteLine("\r\n\r\nAll ouptuts being redirected to file: " + OutputFilePath() + "\r\n");
		}

		/// <summary>
		/// "custom" builds a SpotterConfig directly; the three measure names go through
		/// SpotterConfigFactory for English to French; any other name throws.
		/// InterpretConfigsToEvaluateOption never passes "all" here because it returns before this
		/// call.
		/// </summary>
		public SpotterConfig GetSpotterConfig(string configName)
		{
			SpotterConfig config;
			if (configName == "custom")
			{
				config = new SpotterConfig(true, 999);
			}
			else
			{
				PerformanceMeasures currMeasure; 
				switch (configName)
				{
					case "precision":
						currMeasure = PerformanceMeasures.precision;
						break;
	
					case "recall":
						currMeasure = PerformanceMeasures.recall;
						break;
	
					case "fmeasure":
						currMeasure = PerformanceMeasures.fMeasure;
						break;
						
					default: 
						throw new Exception("Unknown spotter config name: "+configName);
				}
				config = SpotterConfigFactory.MakeConfig("en", "fr", currMeasure);
			}
			return config;
		}

		/// <summary>
		/// Defers to SpotterConfig.DifferByAtMostNSettings, comparing against baseConfig with the
		/// limit chosen from whatConfigs.
		/// </summary>
		public bool ConfigShouldBeEvaluated(SpotterConfig config)
		{
			bool should = false;
				if (ConfigsDifferByAtMostNSettings(baseConfig, config, maxDiffsFromBaseConfig))
					should = true;

			return should;
		}


		/// <summary>
		/// Used to resume a run: with startFromConfigNumber 120 read from the progress file,
		/// configs 1 to 120 report true and config 121 is the first evaluated again.
		/// </summary>
		public bool CurrentConfigHasAlreadyBeenEvaluated()
		{
			bool should = true;
			if (currentConfigNumber > startFromConfigNumber)
				should = false;
			return should;
		}


		public bool ConfigsDifferByAtMostNSettings(SpotterConfig config1, SpotterConfig config2, int maxDiffsAllowed)
		{
			return config1.DifferByAtMostNSettings(config2, maxDiffsAllowed);
		}
		/// <summary>
		/// Disposes any previous spotter first, then builds a fresh English-to-French spotter whose
		/// config is a Copy() of baseConfig rather than baseConfig itself.
		/// </summary>
		private void MakeSpotter()
		{
			if (spotter != null)
				spotter.Dispose();

			spotter = new Spotter("en", "fr", PerformanceMeasures.fMeasure, 3);
			spotter.config = baseConfig.Copy();
		}

		/// <summary>
		/// Writes the headline metrics for currentConfigNumber, then the benchmark deltas and
		/// memory use, with each "\n" replaced by Environment.NewLine. The observer's average is
		/// divided by 1000, so 2500 milliseconds prints as 2.5 secs.
		/// </summary>
		public void PrintPerformanceReport(ExamplesDataSet results, SpotterObserver observer=null)
		{
			outputFile.WriteLine(("\n<h1>=== Results of translation spotter config #"+currentConfigNumber.ToString()+" on a dataset ==</h1>\n").Replace("\n", Environment.NewLine));
			outputFile.WriteLine(("\n\n<options>Data File: " + examplesFilePath  + "</options>\n\n").Replace("\n", Environment.NewLine));
			outputFile.WriteLine(("\n\n<options>Precision : " + results.precision.ToString() + "</options>\n").Replace("\n", Environment.NewLine));
			outputFile.WriteLine(("<options>Recall     : " + results.recall.ToString() + "</options>\n").Replace("\n", Environment.NewLine));
			outputFile.WriteLine(("<options>F-measure  : " + results.fMeasure.ToString() + "</options>\n").Replace("\n", Environment.NewLine));

			if (observer!=null)
				outputFile.WriteLine("<options>Avg Time : " + (observer.AverageMillisecsPerSpotting()/1000.0).ToString() + " secs</options>\r\n");

			PrintImprovementReport(results);
			PrintMemoryUsageReport();
		}

		/// <summary>
		/// Loops over the three tracked measures inside one pre block, printing each winner's
		/// description, its score and all three metrics recorded when it won.
		/// </summary>
		private void PrintBestConfigsReport()
		{
			outputFile.WriteLine("\r\n                \r\n<pre>\r\n");
			foreach (string performanceMeasureName in this.bestConfigs.Keys)
			{
				Dictionary<string,double> allMetricsBest = AllMetricsForConfigWithBest(performanceMeasureName);
				outputFile.WriteLine("<h2>Best "+performanceMeasureName+"("+allMetricsBest[performanceMeasureName]+")</h2>\r\n\r\n");
				outputFile.WriteLine(
					configWithBest(performanceMeasureName)	
								+ "</br>\r\n");

				outputFile.WriteLine("<b>" + performanceMeasureName + ":</b> " 
					+ bestSoFarForMetric(performanceMeasureName) + "</br>\r\n\r\n"); 

				//Dump all meaures for currently best config
				outputFile.WriteLine(@"<b>All performance metrics for that config</b>" + "\r\n\r\n");
				outputFile.WriteLine(ObjectPrettyPrinter.Dump(allMetricsBest, true));


				outputFile.WriteLine("<b>Precision</b>");
			}
			outputFile.WriteLine("\r\n</pre>");


		}
		/// <summary>
		/// Must run after the runner has evaluated the current config, since it reads
		/// runner.results. A new score must be strictly greater to win, so on ties the earlier
		/// config stays, and the initial -1 entries lose to any higher score. Example: precisions
		/// 0.7, 0.7, 0.8 keep config 1, then switch to config 3.
		/// </summary>
		private void UpdateBestConfigs()
		{
			string configDescr = @"Config #" + currentConfigNumber.ToString()+"=" + ObjectPrettyPrinter.Dump(runner.spotter.config, true);

			double currPrecision = runner.results.precision;
			double currRecall = runner.results.recall;
			double currFMeasure = runner.results.fMeasure;

			//Update the config with the best precision so far
			if (configWithBest(PerformanceMeasures.precision.ToString()) == "" || currPrecision>bestSoFarForMetric(PerformanceMeasures.precision.ToString()))
				setBestConfigForMetric(PerformanceMeasures.precision.ToString(),configDescr, currPrecision);

			//Update the config with the best recall so far
			if (configWithBest(PerformanceMeasures.recall.ToString()) == "" || currRecall > bestSoFarForMetric(PerformanceMeasures.recall.ToString()))
				setBestConfigForMetric(PerformanceMeasures.recall.ToString(),configDescr, currRecall);

			//Update the config with the best f-measure so far
			if (configWithBest(PerformanceMeasures.fMeasure.ToString()) == "" || currFMeasure > bestSoFarForMetric(PerformanceMeasures.fMeasure.ToString()))
				setBestConfigForMetric(PerformanceMeasures.fMeasure.ToString(),configDescr, currFMeasure);

		}

		private string configWithBest(string metricName)
		{
			return bestConfigs[metricName].Item1;	
		}

		private double bestSoFarForMetric(string metricName)
		{
			return bestConfigs[metricName].Item2;	
		}

		/// <summary>
		/// Tuples are immutable, so a new entry replaces the old one. Its dictionary records all
		/// three metrics of runner.results at this moment, which is what the best-configs report
		/// later dumps.
		/// </summary>
		private void setBestConfigForMetric(string metricName, string configDescr, double configPerformance)
		{
			Tuple<string,double,Dictionary<string,double>> bestForMetric = 
			 									new Tuple<string,double,Dictionary<string, double>>(configDescr, configPerformance,new Dictionary<string, double>());
			//Make a list of all metrics for this config
			Dictionary<string, double> allMetricsForBestConfig = bestForMetric.Item3;
			allMetricsForBestConfig[PerformanceMeasures.precision.ToString()]=runner.results.precision;
			allMetricsForBestConfig[PerformanceMeasures.recall.ToString()] =runner.results.recall;
			allMetricsForBestConfig[PerformanceMeasures.fMeasure.ToString()] =runner.results.fMeasure;


			bestConfigs[metricName] = bestForMetric;

		}

		public Dictionary<string, double>  AllMetricsForConfigWithBest(string metricName)
		{
			return bestConfigs[metricName].Item3;
		}


		/// <summary>
		/// Each delta is the result minus the dataset's global target. A line is flagged WORSENED
		/// only when its delta is below the negative of runner.toleranceForPerformanceChange.
		/// Example: precision 0.80 against 0.82 gives -0.02000 and is flagged, while -0.000000001
		/// is not. runner must be set.
		/// </summary>
		public void PrintImprovementReport(ExamplesDataSet results)
		{
			double precisionDelta = results.precision - results.globalPrecisionToBeat;
			double recallDelta    = results.recall 	 - results.globalRecallToBeat;
			double fMeasureDelta    = results.fMeasure 	 - results.globalFMeasureToBeat;

			outputFile.WriteLine("\n\n<h2>=== Improvement/Decay compared to benchmark ===</h2>\n\n".FixNL());
			outputFile.Write("<options>Precision : " + String.Format("{0:0.00000}", precisionDelta));
			if (precisionDelta<-runner.toleranceForPerformanceChange)
				outputFile.Write(" *** WORSENED!!!</options>\n".FixNL());
			else
				outputFile.WriteLine("</options>");

			outputFile.Write("<options>Recall    : " + String.Format("{0:0.00000}", recallDelta));
			if (recallDelta<-runner.toleranceForPerformanceChange)
				outputFile.Write(" *** WORSENED!!!</options>\n".FixNL());
			else
				outputFile.WriteLine("</options>");

			outputFile.Write("<options>F-measure : " + String.Format("{0:0.00000}", fMeasureDelta));
			if (fMeasureDelta<-runner.toleranceForPerformanceChange)
				outputFile.Write(" *** WORSENED!!!</options>\n".FixNL());
			else
				outputFile.WriteLine("</options>");
		}

		/// <summary>
		/// WorkingSet64 is in bytes, and integer division by 1,000,000 truncates, so 1,234,567,890
		/// bytes prints as 1234 MBytes.
		/// </summary>
		public void PrintMemoryUsageReport()
		{
			long currMemUsed  = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64;
			outputFile.WriteLine("<options>Memory Used: " + (currMemUsed/1000000).ToString() + " MBytes</options>\r\n");
		}

		/// <summary>
		/// configsToEvaluate is stored lowercased, so the case-sensitive "^around" test still
		/// matches an option given as "AroundBestRecall". "all" and any "around" value give true;
		/// the "best" and "custom" values give false.
		/// </summary>
		public bool SeveralConfigsWillBeEvaluated()
		{
			bool configEval = false;
			if (configsToEvaluate == "all" || 
					Regex.Match(configsToEvaluate, @"^around").Success)
				configEval = true;			
			return configEval;
		}
		/// <summary>
		/// A non-empty message is prefixed with an ERROR line, and every newline in the result
		/// becomes Environment.NewLine.
		/// </summary>
		public string Usage(string errorMessage="")
		{
			if (errorMessage!="")
				errorMessage = "\n\nERROR: " + errorMessage;
			return (errorMessage + "\n\nUsage: TranslationSpotter.exe examplesFilePath configsToEvaluate onlyThisTerm*\n\n" + @"
Description
   Evaluates the translation spotter on a series of examples.

Arguments
   examplesFilePath
      Data file containing the definitions of examples on which to
      evaluate the spotter. It's a C# file. 

      For an example of that file, see file:
          EvaluationData/ExamplesFromWeBiText.cs 

Options
   whatConfigs= (Default: 'all')
      Specifies which configurations should be evaluated. Possible values
      described below.

      'all' (Default)
         Evaluate a sample of all possible configuratiosn, and find
         the ones that have best precision, recall and f-measure.

         Note that running with this value may require several hours
         as the program will evaluate tens of thouasands of alternative
         configurations.

         Note also that as of 2013-08-21, when the 'all' value is used, 
         the program crashes after about 3000 configuration evaluations. 
         This may be due to a memory leak.

         For those two resaons, we recommend that you use the various
         'aroundBestX' values described below, to search for optimum configs
         that are similar to the best configs for a given performance 
         measure.
 
      'bestPrecision'
         Evaluate only the configuration that is currently known
         to have the best precision.

      'bestRecall'
         Evaluate only the configuration that is currently known
         to have the best recall.

      'bestFMeasure'
         Evaluate only the configuration that is currently known
         to have the best f-measure.

      'custom'
         Evaluate only the 'custom' configuration. This custom
         config must be hardcoded in the code.

      'aroundBestPrecisionN'
         Where N is either the empty string, or a numeral between 
         1 and 6 (defaults to 1).
         Evaluate a sample of configurations that are 'around' 
         the 'best precision' config, i.e. configs that differ from
         the 'best precision' config by at most N settings.
         This option can be used to look for a similar configuration 
         with an even better precision, without having to do an 
         exhaustive search of all possible configs ('all' value).

      'aroundBestRecallN'
         Where N is either the empty string, or a numeral between 
         1 and 6 (defaults to 1).
         Evaluate a sample of configurations that are 'around' 
         the 'best recall' config, i.e. configs that differ from
         the 'best recall' config by at most N settings.
         This option can be used to look for a similar configuration 
         with an even better recall, without having to do an 
         exhaustive search of all possible configs ('all' value).

      'aroundBestFMeasureN'
         Where N is either the empty string, or a numeral between 
         1 and 6 (defaults to 1).
         Evaluate a sample of configurations that are 'around' 
         the 'best f-measure' config, i.e. configs that differ from
         the 'best f-measure' config by at most N settings.
         This option can be used to look for a similar configuration 
         with an even better f-measure, without having to do an 
         exhaustive search of all possible configs ('all' value).

   onlyThisTerm=
      If you only want to evaluate the configs on on one example, 
      specify the source term of the example in this argument.

   logProgressIn= 
      Useful when you want to look for optimal configurations over
      a large space of possibilites (ex: whatConfigs=all). It allows
      you to kill the program, and then restart it from where it 
      left off. 

      For example, if you specify logProgressIn=results, then the 
      output of the program will be sent to file 'results.html'. If 
      you kill the program and restart ot again with the same value
      for logProgressIn, then the program will pickup from the last
      configuration that was evaluated, and it will append its output
      to file 'results.html'.
").Replace("\n", Environment.NewLine);
		}

		/// <summary>
		/// Static, like throwExceptionUponUsageerror; clearing it makes UsageError return to its
		/// caller, which then continues with options only partly parsed.
		/// </summary>
		public static bool exitUponUsage=true;
		public bool promptUserToStartMemoryProfilingIfInDebugMode = true;

		/// <summary>
		/// Throwing takes priority: with throwExceptionUponUsageerror set, the exception carries
		/// the message and nothing is printed and the process does not exit. Otherwise the usage
		/// text goes to outputFile, and the process exits with code 1 when exitUponUsage is set.
		/// </summary>
		public void UsageError(string errorMessage="")
		{
			if (errorMessage!="")
				errorMessage = "ERROR: " + errorMessage;
				
			if (throwExceptionUponUsageerror)
				throw new ConfigOptimizerException(errorMessage);
			else
				outputFile.WriteLine(this.Usage(errorMessage));

			if (exitUponUsage)
				Environment.Exit(1);
		}

		
		/// <summary>
		/// The answer depends only on whether a stemmer can be made for the target language of
		/// runner.languagePair; any exception from that attempt yields true. spotter and runner
		/// must be assigned beforehand.
		/// </summary>
		public bool StemmingPolicyNotSupportedForCurrentLanguagePair(NgramStemmingPolicy policy)
		{
			bool will = false;

			try
			{
				string targetLang = runner.languagePair.Item2;
				spotter.MakeStemmer(targetLang); //Throws if no stemmer exists for that language
			}
			catch (Exception)
			{
				will = true; // policy not allowed for current language pair, skip it
			}

			return will;
		}

		/// <summary>
		/// Derived from logProgressIn; for example "results" gives "results.lastconfig". It is null
		/// when the option was not given, which turns saving and loading of progress off.
		/// </summary>
		public string ProgressStatusFilePath()
		{
			string file = null;
			if (this.logProgressIn!=null)
				file = this.logProgressIn+".lastconfig";
			return file;
		}
		/// <summary>
		/// Does nothing without logProgressIn or when the file is absent, leaving the defaults.
		/// Otherwise the JSON snapshot replaces bestConfigs wholesale and sets the point to resume
		/// from.
		/// </summary>
		public void  ReadProgressStatus()
		{
			string file = ProgressStatusFilePath();
			if (file!=null)
			{
				if (File.Exists(file))
				{
					StreamReader streamReader = new StreamReader(file);
					var dataContractJsonSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ConfigOptimizationProgressStatus));
			        progressStatus =  (ConfigOptimizationProgressStatus)dataContractJsonSerializer.ReadObject(streamReader.BaseStream);

			        streamReader.Close();

					this.startFromConfigNumber = this.progressStatus.lastConfigEvaluated;
			        this.bestConfigs = progressStatus.bestConfigs;
				}
			}
		}	
		/// <summary>
		/// The in-memory snapshot is updated even when there is no log file. The OpenOrCreate open
		/// makes sure the file exists; the StreamWriter then overwrites it, so the file holds only
		/// the latest status.
		/// </summary>
		public void LogProgressStatus()
		{
			progressStatus.lastConfigEvaluated=this.currentConfigNumber;
		    progressStatus.bestConfigs = this.bestConfigs;

			string file = this.ProgressStatusFilePath();
			if (file!=null)
			{
				File.Open(file,FileMode.OpenOrCreate,FileAccess.ReadWrite,FileShare.ReadWrite).Close();
				StreamWriter streamWriter = new StreamWriter(file);
				var dataContractJsonSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ConfigOptimizationProgressStatus));
				dataContractJsonSerializer.WriteObject(streamWriter.BaseStream, progressStatus);
				streamWriter.Close();
			}
		}
	

		/// <summary>
		/// Uses the same base name as the progress file; for example "results" gives
		/// "results.html". It is null when no logProgressIn was given.
		/// </summary>
		public string OutputFilePath()
		{
			string file = null;
			if (this.logProgressIn!=null)
				file = this.logProgressIn+".html";
			return file;
		}

	}


	/// <summary>
	/// Progress record in JSON; DataContractJsonSerializer writes and reads both members, including
	/// the nested tuple and dictionaries of best configs.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class ConfigOptimizationProgressStatus
	{
		[System.Runtime.Serialization.DataMember]
		public int lastConfigEvaluated;

		[System.Runtime.Serialization.DataMember]
		public Dictionary<string, Tuple<string, double, Dictionary<string, double>>> bestConfigs;

	}

}
