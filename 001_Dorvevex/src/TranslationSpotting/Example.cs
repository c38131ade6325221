using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvevex.TranslationSpotting
{
	public class ExampleException : Exception
	{
		public ExampleException(string message) : base (message){}					
	}
	/// <summary>
	///   <para>
	///     Must contain at least a source term, and a list of sentence
	///     pairs in each of which the translation (spotting) of the source
	///     term must be found. Note that the convention generally adopted
	///     is that sentenceS can be plural: they are mentioned as being
	///     in plural, but in reality, we can always build an example 
	///     with a single sentence.
	///   </para>
	/// </summary>
	public class Example
	{

		/// <summary>
		/// <para>An example can be built either from a list of sentence pairs
		/// (source sentence, expected target spotting), or from a list of
		/// expected target spottings and a list of source sentences, but
		/// not from both.
		/// </para>
		/// </summary>
		public Example(List<string> expectedTargetSpottings=null, 
							List<string> foundTargetSpottings=null,
								List<string> sourceSentences=null,
									   List<Tuple<string,string>> sentencePairs=null,
									   string sourceTerm = null,
									   Tuple<double,double> precisionRecallToBeat = null
									   )
		{
			// With no target given, the default target is perfect precision and recall, (1, 1).
			if (precisionRecallToBeat==null)
				precisionRecallToBeat = new Tuple<double, double>(1,1);

			this.sourceTerm 			= sourceTerm;

			this.precisionRecallToBeat 	= precisionRecallToBeat;


			// Both inputs describe the same expected spottings, so giving both would be ambiguous
			// and is rejected.
			if (sentencePairs!=null && expectedTargetSpottings!=null)
				throw new ExampleException("When building an instance of Dorvevex.TranslationSpotter.Example, you cannot provide values for both expectedTargetSpottings and sentencePairs.");

			// When found spottings are given, expected spottings must be given too; otherwise the
			// Count call fails on null instead of raising this exception.
			if (foundTargetSpottings!=null && expectedTargetSpottings.Count() != foundTargetSpottings.Count())
				throw new ExampleException("Attempt to create a Dorvevex.TranslationSpotter.Example class with lists of sentences whose lenghts differ.");

			//Make member fields:
			// -- if expectedTargetSpottings was given as a paramer
			// OR
			// -- if sentencePairs was given as a paramer but not expectedTargetSpottings
			if (expectedTargetSpottings!=null)
			{
				//Fill fields with values passed as params
				this.expectedTargetSpottings = expectedTargetSpottings;
				this.foundTargetSpottings = foundTargetSpottings;
				this.sourceSentences = sourceSentences;
			}
			else if (sentencePairs!=null)
			{
				this.expectedTargetSpottings = new List<string>(); //Yes, as a list of strings, even if it's only one string, cause can contain many spottings
				this.sourceSentences = new List<string>();

				//and fill them with values of sentence pairs
				foreach (Tuple<string,string> sentencePair in sentencePairs)
				{
					this.sourceSentences.Add(sentencePair.Item1);
					this.expectedTargetSpottings.Add(sentencePair.Item2);
				}
			}
		}

		/// <summary>
		/// Pairs each expected spotting with the source sentence at the same index. When there are
		/// no source sentences the sentence is null, and sourceSentences must be at least as long
		/// as expectedTargetSpottings.
		/// </summary>
		public List<Tuple<string,string>> SentencePairs()
		{
			List<Tuple<string,string>> sentencePairs = new List<Tuple<string,string>>();
			for (int i = 0; i <expectedTargetSpottings.Count; i++)
			{
				string currSrcSentence = null;
				if (sourceSentences!=null)
					currSrcSentence = sourceSentences[i];

				string currTargetSentence = expectedTargetSpottings[i];
				sentencePairs.Add(new Tuple<string,string>(currSrcSentence, currTargetSentence));
			}
			return sentencePairs;
		}
 
		/// <summary>
		/// Translations expected for the source term in our examples
		/// </summary>
		public List<string> expectedTargetSpottings=new List<string>();

		/// <summary>
		/// Translations spotted for the source term in our examples.
		/// </summary>
		public List<string> foundTargetSpottings; 
		
		/// <summary>
		/// List of sentences from which the spottings were spotted.
		/// </summary>
		public List<string> sourceSentences;
   
		public List<KeyValuePair<string,int>> spottedTranslations = 
				new List<KeyValuePair<string,int>>();

		public string sourceTerm;
		public Tuple<double,double> precisionRecallToBeat= new Tuple<double, double>(1,1); //Global or local precision to be attained by a processor, to consider it's a good performer on this specific example

		public double precision    = -999;
		public double recall       = -999;
		public double fMeasure     = -999;
	}
}
