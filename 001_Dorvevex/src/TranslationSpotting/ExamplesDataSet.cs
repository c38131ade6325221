using System.Collections.Generic;

using Dorvevex.TranslationSpotting.DevUtils;

namespace Dorvevex.TranslationSpotting
{
	/// <summary>
	///   <para>
	///     An instance of this class must be filled with a bunch of examples 
	///     (source term, expected translations), before it is run
	///     by an ExperimentRunner. 
	///   </para>
	///   <para>
	///     After the run, performance measures precision, recall and 
	///     f-measure will summarize the performance of the translation spotter
	///     on all the examples.
	///   </para>
	/// </summary>
	public class ExamplesDataSet
	{
		public List<Example> examples = new List<Example>();

		/// <summary>
		/// -999 means "not computed yet"; ExperimentRunner.Run overwrites these three values.
		/// </summary>
		public double precision = -999;
		public double recall    = -999;
		public double fMeasure  = -999;
		
		/// <summary>
		/// Global precision to improve over.
		/// </summary>
		public double globalPrecisionToBeat = -999;
		public double globalRecallToBeat    = -999;
		public double globalFMeasureToBeat  = -999;

		/// <summary>
		/// Subclasses override this to fill examples before the data set is run; the base version
		/// adds none.
		/// </summary>
		public virtual void CreateExamples() {}

		public void AddExample(Example example)
		{
			examples.Add(example);
		}

	}
}
