/*
 * Loads YAML streams whose documents each have a mapping as root, and passes every value reported
 * by ParseYamlNodes to one of three uses: text extraction, creation of the user document, or
 * reinsertion of translations. Every pass walks the documents and values in the same order, so the
 * n-th translated string replaces the n-th value. Reinsertion keeps each value's trailing
 * whitespace and saves the stream with "\n" line endings.
 */
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.ContentParsing.Reinsertion;
using YamlDotNet.RepresentationModel;

namespace Dorvevex.ContentParsing.Documents
{
    static partial class Yaml
    {
        public static void ExtractText(string inDocPath, string outTxtPath)
        {
            using (var writer = new StreamWriter(outTxtPath))
            {
                ParseText(inDocPath, t => writer.WriteLine(t));
            }
        }

        public static void ParseText(string inDocPath, Action<string> handleText)
        {
            var yaml = new YamlStream();

            using (var reader = new StreamReader(inDocPath))
            {
                yaml.Load(reader);
            }            

            foreach (var doc in yaml.Documents)
            {
                // The cast throws if a document's root is not a mapping. Only mapping values are
                // walked, never keys, and each value is parsed as HTML so its tags are stripped.
                ParseYamlNodes(((YamlMappingNode)doc.RootNode).Children.Values, s => 
                    handleText?.Invoke(TaggedText.Parse(s.Value, TaggedTextParsingTool.Html).Text));
            }
        }

        public static Aspose.Words.Document CreateUserDoc(string srcFilePath, Language lang,
                                                          Func<string, Language, string[]> segmentMethod,
                                                          List<Sentence> sentences,
                                                          IList<Block> blocks)
        {
            var document = new TaggedTextDocWriter(lang, segmentMethod);
            var yaml = new YamlStream();

            using (var reader = new StreamReader(srcFilePath))
            {
                yaml.Load(reader);
            }

            // A single counter runs across all YAML documents in the stream, so section numbers
            // continue from one document to the next.
            int index = 0;
            foreach (var doc in yaml.Documents)
            {
                ParseYamlNodes(((YamlMappingNode)doc.RootNode).Children.Values, s =>
                {
                    document.AddSection(++index, "", s.Value, sentences, TaggedTextParsingTool.Html, out Block b);
                    blocks.Add(b);
                });
            }

            // The flag is true only if at least one section was added.
            return document.EndDocument(index > 0);
        }


        public static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
        {
            // Translations are indexed by the same running counter as in CreateUserDoc, so their
            // order and count must match that traversal.
            var content = ReinsertionEngine.GetTranslatedMarkup(ltData);

            var yaml = new YamlStream();

            // Disposing the reader also closes the caller's stream, so it cannot be reused after
            // this call.
            using (var reader = new StreamReader(srcFileStream))
            {
                yaml.Load(reader);
            }

            int index = 0;
            foreach (var doc in yaml.Documents)
            {
                ParseYamlNodes(((YamlMappingNode)doc.RootNode).Children.Values, s =>
                {
                    // we keep the trailing whitespace of the source text:
                    s.Value = content[index++].AddFinalWhitespaceFrom(s.Value);                    
                });
            }

            using (var writer = new StreamWriter(tgtFilePath) { NewLine = "\n" })
            {
                // The false argument saves without assigning new anchors.
                yaml.Save(writer, false);
            }
        }


        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            // Each entry's RawText is the translated text for one value, in section order.
            var content = Word.ReadTranslatedHtmlContent(ltDocPath);

            var yaml = new YamlStream();

            using (var reader = new StreamReader(srcFilePath))
            {
                yaml.Load(reader);
            }

            int index = 0;
            foreach (var doc in yaml.Documents)
            {
                ParseYamlNodes(((YamlMappingNode)doc.RootNode).Children.Values, s =>
                {
                    // we keep the trailing whitespace of the source text
                    s.Value = content[index++].RawText.AddFinalWhitespaceFrom(s.Value);                    
                });
            }

            // lines end with "\n":
            using (var writer = new StreamWriter(outFilePath) { NewLine = "\n" })
            {
                yaml.Save(writer, false);
            }
        }


        /// <summary>
        /// Appends the trailing whitespace of the input string to the output string and returns the result.
        /// </summary>
        private static string AddFinalWhitespaceFrom(this string output, string input)
        {
            // Example: output "Hola" and input "Hello \n" give "Hola \n". An all-whitespace input
            // is appended whole, and an empty input leaves the output unchanged.
            var whiteSpaceList = new List<char>();

            // Scans backward from the end and stops at the first non-whitespace character,
            // collecting the trailing run in reverse.
            for (int i = input.Length - 1; i >= 0; i--)
            {
                if (Char.IsWhiteSpace(input[i]))
                {
                    whiteSpaceList.Add(input[i]);
                }
                else
                {
                    break;
                }
            }

            var whiteSpaceBuilder = new StringBuilder(whiteSpaceList.Count);
            // Reverses the collected characters back to their original order.
            for (int i = whiteSpaceList.Count - 1; i >= 0; i--)
            {
                whiteSpaceBuilder.Append(whiteSpaceList[i]);
            }

            return $"{output}{whiteSpaceBuilder}";
        }
    }
}
