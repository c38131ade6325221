namespace Dorvevex.TranslationSpotting.NDesk.Options
{
    /// <summary>
    /// The option parser of NDesk.Options, whose copy beside this file is only a fragment; it hands
    /// on to its successor, the Mono.Options package.
    /// </summary>
    public class OptionSet : Mono.Options.OptionSet
    {
    }
}
