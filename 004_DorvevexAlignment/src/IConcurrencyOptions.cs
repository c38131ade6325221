/*
 * Gives the worker counts for the preprocessing, processing, postprocessing and output stages.
 */
namespace Dorvevex.Alignment
{
    public interface IConcurrencyOptions
    {
        int NumPreprocessingWorkers { get; }
        int NumProcessingWorkers { get; }
        int NumPostprocessingWorkers { get; }
        int NumOutputWorkers { get; }
    }
}
