/*
 * Offers one static method with an empty body, so calling it has no effect.
 */
namespace Dorvevex.TranslationSpotting.DevUtils
{
	public class DebugUtils
	{
		public static void PossiblyPromptUserToTakeAMemorySnapshot(){
		}
	}
}
