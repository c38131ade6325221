/*
 * Adds up the time spent in spotting runs and counts how many runs there were. OnSpottingStart and
 * OnSpottingEnd must be called in pairs around each run. AverageMillisecsPerSpotting divides the
 * total time by the count.
 */
using System;

namespace Dorvevex.TranslationSpotting
{
	// Just to time things for the optimizer.
	public class SpotterObserver : IDisposable {
		System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
		public long totalMillisecondsSpentSpotting = 0;
		public int totalNumOfSpottingsDone = 0;

		public int verbosity = 0;

		public void Dispose() 
		{
			// After Dispose the stopwatch is gone, so the start and end methods belong before it.
			stopwatch = null;
		} // Dispose()

		public void OnSpottingStart(Spotter spotterUnderObservation)
		{
			// Restart sets the elapsed time to zero first, so each run is timed on its own before
			// End adds it to the total.
			stopwatch.Restart();
		} // OnSpottingStart

		public void OnSpottingEnd(Spotter spotterUnderObservation)
		{
			stopwatch.Stop();
			totalMillisecondsSpentSpotting += stopwatch.ElapsedMilliseconds;
			totalNumOfSpottingsDone++;
		} // OnSpottingEnd

		public void Reset()
		{
			// Only the totals are cleared; the stopwatch is left as it is.
			totalMillisecondsSpentSpotting = 0;
			totalNumOfSpottingsDone = 0;
		} // Reset

		public double AverageMillisecsPerSpotting ()
		{
			double result = 0.0;

			if (totalNumOfSpottingsDone > 0) {
				// For example, 1500 ms over 4 spottings gives 375.0. With no spottings the method
				// returns 0.0 instead of dividing by zero.
				result = (double)totalMillisecondsSpentSpotting / totalNumOfSpottingsDone;
			}

			return result;
		} // AverageMillisecsPerSpotting
	} // class SpotterObserver
} // namespace
