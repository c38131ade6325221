/*
 * Command-line driver that spots the translations of one source term across a parallel corpus. Run
 * parses the options into the underscore fields, then checks that a source term and a file root
 * path are set. It then runs three steps in a fixed order: read the paired input files, have a
 * Spotter process them, and write the two output files. The Spotter built in the middle step is
 * kept in _spotter, because the write step reads the highlighted source sentences from it. Errors
 * from options go through Usage, which prints the help text and stores it in _errorMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Dorvevex.TranslationSpotting.NDesk.Options;

namespace Dorvevex.TranslationSpotting
{
    public class SpotterRunner
    {
        public bool _help;
        public string _sourceTerm;
        public Tuple<string, string> _langPair;

        public string _sentencesFilesPath;
        public Spotter _spotter;
        public string _errorMessage;
        public PerformanceMeasures _optimizedMeasure = PerformanceMeasures.fMeasure;

        public List<Tuple<string,string>> _sentencePairs;
        public List<string> _targetSentencesWithSpottings;
        
        /// <summary>
        /// The sentence file root can come from here or from --sentencesFiles. If either supplies
        /// it, validation on the path passes.
        /// </summary>
        public SpotterRunner(string sourceLang = "en", string targLang = "fr", string sentencesFileRootPath = null)
        {
            _langPair = new Tuple<string, string>(sourceLang, targLang);
            _sentencesFilesPath = sentencesFileRootPath;
        } // ctor

        public void Run(string[] argsAndOptions = null)
        {
            // A null argument array counts as no options, so validation then fails unless the term
            // and path were set earlier.
            if (argsAndOptions == null) argsAndOptions = new string[] { };

            var p = new OptionSet() {
                { "whatConfig=", v => InterpretWhatConfigOption(v) },
                { "sourceTerm=", v => InterpretSourceTermOption(v) },
                { "langPair=", v => InterpretLangPairOption(v) },
                { "sentencesFiles=", v => InterpretSentencesFilesOption(v) },
                { "h|?|help", v => _help = v != null },
            };

            p.Parse(argsAndOptions);

            // Nothing is read or written unless validation passes. In that case the only result is
            // the usage message.
            if (ValidateCmdLineArgs())
            {
                ReadInputSentencePairs();
                SpotTranslations();
                WriteOutputSentenceFiles();
            }
        } // Run

        /// <summary>
        /// Builds root.lang.inOrOut. For example, root "data/corpus" with "fr" and "in" gives
        /// "data/corpus.fr.in".
        /// </summary>
        public string SentencesFilePath(string lang, string inOrOut) => _sentencesFilesPath + "." + lang + "." + inOrOut;

		public void InterpretWhatConfigOption(string whatConfig)
		{
			// An unknown value prints usage but does not stop parsing, so _optimizedMeasure keeps
			// its previous value (fMeasure by default).
			if (whatConfig == "bestPrecision") _optimizedMeasure = PerformanceMeasures.precision;
			else if (whatConfig == "bestRecall") _optimizedMeasure = PerformanceMeasures.recall;
			else if (whatConfig == "bestFMeasure") _optimizedMeasure = PerformanceMeasures.fMeasure;
			else Usage("Invalid --whatConfig= option");
        } // InterpretWhatConfigOption
        
        public void InterpretSourceTermOption(string term)
        {
            _sourceTerm = term;
        }

        public void InterpretLangPairOption(string langPair)
        {
            // Expects "source,target"; spaces around either code are trimmed, so "en, fr" gives
            // ("en","fr").
            string[] langs = langPair.Split(',');
            _langPair = new Tuple<string, string>(langs[0].Trim(), langs[1].Trim());
        }

        public void InterpretSentencesFilesOption(string fPath)
        {
            _sentencesFilesPath = fPath;
            // Double quotes are removed anywhere in the path, so a quoted argument like
            // "\"c:/data/x\"" becomes c:/data/x.
            _sentencesFilesPath = _sentencesFilesPath.Replace("\"", "");
        }

        public bool ValidateCmdLineArgs()
        {
            bool validationPassed = false;

            // The checks run in order and stop at the first missing value, so only one usage error
            // is shown per run.
            if (_sourceTerm == null)
            {
                Usage("You need to specify the --sourceTerm= option.");
            }
            else if (_sentencesFilesPath == null)
            {
                Usage("You need to specify the --sentencesFiles= option.");
            }
            else
            {
                validationPassed = true;
            }

            return validationPassed;
        } // ValidateCmdLineArgs

        public void ReadInputSentencePairs()
        {
            _sentencePairs = new List<Tuple<string, string>>();

            // The two input files are read line by line, and each line counts as one sentence.
            string[] _sourceSentences = ReadSentencesFromFile(SentencesFilePath(_langPair.Item1, "in"));
            string[] _targetSentences = ReadSentencesFromFile(SentencesFilePath(_langPair.Item2, "in"));


            // Sentences are paired by line position, so the files must have the same number of
            // lines. Otherwise an exception is thrown before any pair is built.
            if (_sourceSentences.Count() != _targetSentences.Count())
            {
                throw new Exception("Source and Target input sentence files did not contain the same number of sentences." );
            }

            for (int i = 0; i < _sourceSentences.Count(); i++)
            {
                string s = _sourceSentences[i];
                string t = _targetSentences[i];

                var newSentencePair = new Tuple<string, string>(s, t);
                _sentencePairs.Add(newSentencePair);
            }

        } // ReadInputSentencePairs

        public void SpotTranslations()
        {
            // A new Spotter is created on every call, using the language pair and the measure
            // chosen by --whatConfig.
            _spotter = new Spotter(_langPair.Item1, _langPair.Item2, _optimizedMeasure, 3);
            _targetSentencesWithSpottings = _spotter.SpotTranslations(_sentencePairs, _sourceTerm, _langPair);
        }// SpotTranslations

        public string[] ReadSentencesFromFile(string sentencesFPath)
        {
            // A file that does not exist or cannot be read makes File.ReadAllLines throw, and Run
            // does not catch the exception.
            string[] sentences = File.ReadAllLines(sentencesFPath, Encoding.UTF8);
            return sentences;
        }// ReadSentencesFromFile

        public void WriteOutputSentenceFiles()
        {
            // StreamWriter(path) overwrites an existing file. The target output goes to
            // root.target.out and holds one spotted sentence per line.
            StreamWriter outFile = new StreamWriter(SentencesFilePath(_langPair.Item2, "out"));
            foreach (string s in _targetSentencesWithSpottings)
                outFile.WriteLine(s);
            outFile.Close();

            outFile = new StreamWriter(SentencesFilePath(_langPair.Item1, "out"));
            // The source output comes from the Spotter made in SpotTranslations, so this method
            // needs that step to have run first.
            foreach (string s in _spotter.sourceSentencesWithHighlightedTerm)
                outFile.WriteLine(s);
            outFile.Close();
        } // WriteOutputSentenceFiles

        /// <summary>
        /// The error text is put ahead of the help text. The whole message is printed and also
        /// stored in _errorMessage for callers who do not read the console.
        /// </summary>
        public void Usage(string error="")
        {
            string msg = @"
" + error + @"

Usage: TranslationSpotter.exe <options>

OPTIONS
   --sourceTerm=term
        The source term for which we want to spot the translations.

   --whatConfig=(bestPrecision|bestRecall|bestFMeasure)
        The name of the configuration to use.
        See README.html file for explanations about those different configs.
   --langPair=source,target
        The source and target language of the sentence files (ex: 'en,fr')

   --sentencesFiles=filepath
        This is the 'root' path for all the input and output files. The 
        input files containing source and target language sentences will
        be obtained by appending the language code and '.in' (ex: '.en.in').
        The output files will be obtained by appending the language code 
        and '.out' (ex: '.en.out')
";

            _errorMessage = msg;
            Console.WriteLine(msg);
        } // Usage
    } // SpotterRunner class
} // namespace
