/*
 * Loads and saves XML rule sets kept as JSON files in the xmlRulesets folder under a user
 * directory. A master.txt file in that folder names the default set. Lookups by name, by path or
 * for the whole folder all go through JSON deserialization and record the source path on the
 * result.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;
using System.Xml;

namespace Dorvevex.ContentParsing.Documents
{
    public static class XmlRuleSetHandler
    {
        public static XmlRuleSet GetMasterRuleSet(string userDir)
        {
            // A missing master.txt yields null. Otherwise its text is trimmed and a trailing .json
            // is dropped, so a file containing "rules.json" and a newline selects rules.
            var masterFile = Path.Combine(userDir, xmlRulesetsDir, "master.txt");
            if (File.Exists(masterFile))
            {
                var master = File.ReadAllText(masterFile).Trim();
                if (master.EndsWith(".json"))
                {
                    master = Path.GetFileNameWithoutExtension(master);
                }
                return GetRuleSetFromName(userDir, master);
            }
            return null;
        }

        public static bool HasRuleSets(string userDir)
        {
            var rsdir = Path.Combine(userDir, xmlRulesetsDir);
            if (Directory.Exists(rsdir))
            {
                // Only file names ending in .json, in exactly that letter case, count as rule
                // sets.
                return Directory.GetFiles(rsdir).Any(f => f.EndsWith(".json"));
            }
            return false;
        }

        public static List<XmlRuleSet> GetRuleSets(string userDir)
        {
            var dir = Path.Combine(userDir, xmlRulesetsDir);
            var res = new List<XmlRuleSet>();
            if (Directory.Exists(dir))
            {
                // Every matching file is loaded, in enumeration order and without sorting.
                var files = Directory.EnumerateFiles(dir).Where(f => f.EndsWith(".json"));
                foreach (var file in files)
                {
                    res.Add(GetRuleSetFromFilePath(file));
                }
            }
            return res;
        }

        public static XmlRuleSet GetRuleSetFromName(string userDir, string name)
        {
            var dir = Path.Combine(userDir, xmlRulesetsDir);
            // A null or empty name yields null. Any other name needs a matching .json file in the
            // folder, since that file is read directly.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            return GetRuleSetFromFilePath(Path.Combine(dir, name + ".json"));
        }

        public static XmlRuleSet GetRuleSetFromFilePath(string filePath)
        {
            var rs = JsonConvert.DeserializeObject<XmlRuleSet>(File.ReadAllText(filePath));
            // The path is set after deserialization because JsonFileName is excluded from the
            // JSON.
            rs.JsonFileName = filePath;
            return rs;
        }

        /// <summary>
        /// Writes a new set with the given name and rules as indented JSON, replacing any file
        /// already at filePath; the saved text records no source path.
        /// </summary>
        public static void OverwriteRuleSet(string ruleSetName, Dictionary<string, XmlTagType> rules, string filePath)
        {
            SaveRuleSetToFile(new XmlRuleSet
            {
                Name = ruleSetName,
                Rules = rules,
            }, filePath);
        }

        private static void SaveRuleSetToFile(XmlRuleSet ruleSet, string filePath)
        {
            var json = JsonConvert.SerializeObject(ruleSet, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText(filePath, json);
        }

        #region SUBS
        /// <summary>
        /// Folder name, relative to the user directory, that every lookup here uses.
        /// </summary>
        private static string xmlRulesetsDir = "xmlRulesets";
        #endregion
    }
}
