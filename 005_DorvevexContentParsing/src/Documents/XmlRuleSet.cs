/*
 * Named set of per-tag XML handling rules as stored in JSON. The path of the file it came from is
 * kept only in memory.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using Dorvevex.Globalization;

namespace Dorvevex.ContentParsing.Documents
{
    public class XmlRuleSet
    {
        public string Name { get; set; }
        public Dictionary<string, XmlTagType> Rules { get; set; }
        [JsonIgnore]
        public string JsonFileName { get; set; }
        /// <summary>
        /// Null while JsonFileName is unset; otherwise the bare name, so a path ending in set1.json
        /// gives set1.
        /// </summary>
        [JsonIgnore]
        public string JsonFileNameWithoutExtension
        {
            get
            {
                if(JsonFileName == null)
                {
                    return null;
                }

                return Path.GetFileNameWithoutExtension(JsonFileName);
            }
        }
    }
}
