using System;
using System.IO;
using System.Text;
using System.Xml;
using Dorvevex.ContentParsing;

namespace Dorvevex.IO.Deformatage {
    /// <summary>
    /// Text of InDesign documents for Deformateur, one paragraph a line: IDML packages through
    /// the Parser, INX (InDesign Interchange XML) files through AsposeINX.
    /// </summary>
    static class InDesign {
        public static Stream ExtractToStream(string idmlPath) {
            return ToStream(handleText => Parser.ParseText(idmlPath, false, null, handleText));
        }

        public static void ExtractToTextFile(string idmlPath, string outputTextPath) {
            Parser.ExtractText(idmlPath, outputTextPath, false, null, null);
        }

        public static class AsposeINX {
            public static Stream ExtractToStream(string inxPath) {
                return ToStream(handleText => ParseInx(inxPath, handleText));
            }

            public static void ExtractToTextFile(string inxPath, string outputTextPath) {
                ToTextFile(outputTextPath, handleText => ParseInx(inxPath, handleText));
            }

            /// <summary>
            /// A story (Stry) holds its text in pcnt elements, each string value starting with the
            /// "c_" type prefix. Paragraphs end with U+2029, and a forced line break (U+2028)
            /// becomes a newline.
            /// </summary>
            static void ParseInx(string inxPath, Action<string> handleText) {
                var doc = new XmlDocument();
                using (var reader = XmlReader.Create(inxPath, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) {
                    doc.Load(reader);
                }
                foreach (XmlElement story in doc.GetElementsByTagName("Stry")) {
                    var text = new StringBuilder();
                    foreach (XmlElement content in story.GetElementsByTagName("pcnt")) {
                        string value = content.InnerText;
                        text.Append(value.StartsWith("c_") ? value.Substring(2) : value);
                    }
                    foreach (var paragraph in text.ToString().Split('\u2029')) {
                        if (paragraph.Length > 0) {
                            handleText(paragraph.Replace("\u2028", Environment.NewLine));
                        }
                    }
                }
            }
        }

        static Stream ToStream(Action<Action<string>> parse) {
            var str = new MemoryStream();
            var wtr = new StreamWriter(str);
            parse(wtr.WriteLine);
            wtr.Flush();
            str.Position = 0;
            return str;
        }

        static void ToTextFile(string outputTextPath, Action<Action<string>> parse) {
            using (var wtr = new StreamWriter(outputTextPath)) {
                parse(wtr.WriteLine);
            }
        }
    }
}
