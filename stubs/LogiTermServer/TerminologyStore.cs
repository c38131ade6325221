// Stands in for the LogiTerm web server, which is not available. Written from the client's calls
// (001_Dorvevex/src/Integration/TerminologyAPI.cs, LogiTermWebServer.cs): terminology modules and
// their records, kept in memory, in the reply shapes that the client reads, with their word count
// and dictionary terms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace LogiTermServer
{
    internal class TerminologyStore
    {
        private class Module
        {
            public string Name;
            public Dictionary<string, List<KeyValuePair<string, string>>> Records = new Dictionary<string, List<KeyValuePair<string, string>>>();
        }

        private readonly object _lock = new object();
        private readonly Dictionary<string, Module> _modules = new Dictionary<string, Module>();

        public TerminologyStore(IEnumerable<string> moduleNames)
        {
            foreach (string name in moduleNames)
                _modules.Add(NewCode(), new Module { Name = name });
        }

        public string ModuleList()
        {
            var sb = new StringBuilder("<ModuleList>");
            foreach (var module in _modules)
                sb.Append("<Module><Base>termino_modules</Base><ModeWeb>1</ModeWeb><Name>" + Text(module.Value.Name) + "</Name><Code>" + module.Key + "</Code></Module>");
            return sb.Append("</ModuleList>").ToString();
        }

        /// <summary>
        /// All records of the module, or those that match every "field|text" part of a query
        /// joined by "###": the field holds the text, case aside.
        /// </summary>
        public string Records(string moduleCode, string query)
        {
            var criteria = query?.Split("###").Select(part => part.Split('|', 2)).ToList();
            var sb = new StringBuilder("<Records>");
            lock (_lock)
            {
                foreach (var record in Find(moduleCode).Records)
                {
                    if (criteria == null || criteria.All(c => record.Value.Any(f => string.Equals(f.Key, c[0], StringComparison.OrdinalIgnoreCase)
                                                                                  && f.Value.Contains(c.Length > 1 ? c[1] : "", StringComparison.OrdinalIgnoreCase))))
                        sb.Append(RecordXml(record.Key, record.Value));
                }
            }
            return sb.Append("</Records>").ToString();
        }

        public string Get(string moduleCode, string uuid)
        {
            lock (_lock)
                return Find(moduleCode).Records.TryGetValue(uuid, out var fields) ? RecordXml(uuid, fields) : "ERR";
        }

        public string Create(string moduleCode, XmlElement record)
        {
            if (record == null)
                return "ERR";
            string uuid = NewCode();
            lock (_lock)
                Find(moduleCode).Records.Add(uuid, Fields(record));
            return uuid;
        }

        public string Update(string moduleCode, string uuid, XmlElement record)
        {
            lock (_lock)
            {
                var records = Find(moduleCode).Records;
                if (record == null || !records.ContainsKey(uuid))
                    return "ERR";
                records[uuid] = Fields(record);
                return uuid;
            }
        }

        public string Delete(string moduleCode, string uuid)
        {
            lock (_lock)
                return Find(moduleCode).Records.Remove(uuid) ? "OK" : "ERR";
        }

        public string Empty(string moduleCode)
        {
            lock (_lock)
                Find(moduleCode).Records.Clear();
            return "OK";
        }

        /// <summary>
        /// The words, split at white space, of every field of every stored record.
        /// </summary>
        public int TotalWords()
        {
            lock (_lock)
                return _modules.Values.SelectMany(m => m.Records.Values).SelectMany(fields => fields)
                               .Sum(f => f.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length);
        }

        /// <summary>
        /// The terms of the named fields (split by ';' or ',') in the records of the modules (codes
        /// split the same way), one a line.
        /// </summary>
        public string Terms(string moduleCodes, string fieldNames)
        {
            var names = Split(fieldNames);
            var sb = new StringBuilder();
            lock (_lock)
            {
                foreach (var fields in RecordsOf(moduleCodes))
                    foreach (var field in fields.Where(f => f.Value.Length > 0 && names.Contains(f.Key, StringComparer.OrdinalIgnoreCase)))
                        sb.Append(field.Value + "\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// The source and target terms, joined by a tab, of the records of the modules that hold
        /// both, one pair a line.
        /// </summary>
        public string Pairs(string moduleCodes, string source, string target)
        {
            var sb = new StringBuilder();
            lock (_lock)
            {
                foreach (var fields in RecordsOf(moduleCodes))
                {
                    string sourceTerm = Field(fields, source), targetTerm = Field(fields, target);
                    if (!string.IsNullOrEmpty(sourceTerm) && !string.IsNullOrEmpty(targetTerm))
                        sb.Append(sourceTerm + "\t" + targetTerm + "\n");
                }
            }
            return sb.ToString();
        }

        private IEnumerable<List<KeyValuePair<string, string>>> RecordsOf(string moduleCodes)
        {
            return Split(moduleCodes).Select(Find).SelectMany(module => module.Records.Values).ToList();
        }

        private static string[] Split(string list)
        {
            return list.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        private static string Field(List<KeyValuePair<string, string>> fields, string name)
        {
            return fields.FirstOrDefault(f => string.Equals(f.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        }

        private Module Find(string moduleCode)
        {
            if (_modules.TryGetValue(moduleCode, out var module))
                return module;
            throw new KeyNotFoundException("Unknown terminology module: " + moduleCode);
        }

        private static List<KeyValuePair<string, string>> Fields(XmlElement record)
        {
            return record.ChildNodes.OfType<XmlElement>().Select(e => new KeyValuePair<string, string>(e.Name, e.InnerText)).ToList();
        }

        private static string RecordXml(string uuid, List<KeyValuePair<string, string>> fields)
        {
            var sb = new StringBuilder("<record uuid=\"" + uuid + "\">");
            foreach (var field in fields)
                sb.Append("<" + field.Key + ">" + Text(field.Value) + "</" + field.Key + ">");
            return sb.Append("</record>").ToString();
        }

        private static string NewCode()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The client escapes every '&amp;' of a reply that holds no "&amp;amp;", so text without
        /// '&amp;' goes in CDATA and text with it is escaped.
        /// </summary>
        internal static string Text(string text)
        {
            return text.Contains('&') ? Escape(text) : "<![CDATA[" + text + "]]>";
        }

        internal static string Escape(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
