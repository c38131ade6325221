using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Writes an object's public fields and properties as JSON, for reports and traces.
    /// </summary>
    public static class ObjectPrettyPrinter
    {
        public static string Dump(object o, bool pretty)
        {
            return JsonConvert.SerializeObject(o, pretty ? Formatting.Indented : Formatting.None, new StringEnumConverter());
        }
    }
}
