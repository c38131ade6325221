/*
 * Turns an XML file into markup fragments, one for each readable element that directly holds text
 * or markup children, and later writes translated fragments back into the same elements.
 * XmlDocWorker loads the document once, and a depth-first walk either collects fragments or
 * replaces element content from a list taken in that same order. Extraction and reinsertion must
 * therefore see the same source document and the same rules. The collected fragments feed a user
 * document with numbered sections, a plain-text dump, or a saved translated XML file.
 */
using Aspose.Words;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Dynamic;
using System.Xml;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.ContentParsing.Reinsertion;

namespace Dorvevex.ContentParsing.Documents
{
   
    static class Xml
    {
        /// <summary>
        /// Creates the user document from XML content. The parsing rules specify
        /// which tags are readable and which are markup.
        /// The rules may be null, in which case the tag types are guessed by XmlRuleSetGuesser.
        /// </summary>
        public static Aspose.Words.Document CreateUserDoc(string srcFilePath, Language lang,
                                                          Func<string, Language, string[]> segmentMethod,
                                                          List<Sentence> sentences,
                                                          IList<Block> blocks,
                                                          Dictionary<string, XmlTagType> rules)
        {
            // The file stays open until the fragments are collected, because the worker may read
            // it again to guess tag types for names the rules lack.
            using (FileStream inStream = File.OpenRead(srcFilePath))
            {
                XmlDocWorker response = new XmlDocWorker(inStream, rules);
                return CreateUserDoc(response.GetContent(), lang, segmentMethod, sentences, blocks);
            }
        }

        public static void ExtractText(string inDocPath, string outTxtPath, Dictionary<string, XmlTagType> rules)
        {
            using (var writer = new StreamWriter(outTxtPath))
            {
                // Writes one line per readable fragment, in document order.
                ParseText(inDocPath, rules, m => writer.WriteLine(TaggedText.Parse(m, TaggedTextParsingTool.Default).Text));
            }
        }
        public static void ParseText(string inDocPath, Dictionary<string, XmlTagType> rules, Action<string> handleText)
        {
            using (FileStream inStream = File.OpenRead(inDocPath))
            {
                XmlDocWorker response = new XmlDocWorker(inStream, rules);
                var taggedText = response.GetContent();
                foreach(var m in taggedText)
                {
                    // Each fragment is markup. Parsing it strips the tags, so the handler gets
                    // only the text, and a null handler is skipped.
                    var tt = TaggedText.Parse(m, TaggedTextParsingTool.Default);
                    handleText?.Invoke(tt.Text);
                }
            }
        }

        public static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
        {
            // Uses the rules stored with the translation data. Different rules would change which
            // elements qualify, and translations would land in the wrong elements. The caller's
            // stream is not disposed here.
            var worker = new XmlDocWorker(srcFileStream, ltData.XmlParsingRules);
            // The worker reads translations by position, so the list order must equal the
            // extraction order.
            worker.ReinsertTranslation(new List<string>(ReinsertionEngine.GetTranslatedMarkup(ltData)), tgtFilePath);
        }

        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath, Dictionary<string, XmlTagType> rules)
        {
            using (FileStream inStream = File.OpenRead(srcFilePath))
            {
                XmlDocWorker worker = new XmlDocWorker(inStream, rules);
                // One translated string per section of the user document, consumed in the order
                // the sections were written.
                worker.ReinsertTranslation(Word.ReadTranslatedXmlContent(ltDocPath), outFilePath);
            }
        }



        private static Aspose.Words.Document CreateUserDoc(List<string> content, Language lang,
                                                    Func<string, Language, string[]> segmentMethod,
                                                    List<Sentence> sentences,
                                                    IList<Block> blocks)
        {
            UserDocWriterXml userDoc = new UserDocWriterXml(lang, segmentMethod, sentences, blocks);
            foreach (var fragment in content)
            {
                userDoc.WriteContent(fragment);
            }
            // Passes whether any fragment was written, so an XML file with no readable content
            // still closes the document.
            return userDoc.CloseDocument(content.Count > 0);
        }

        /// <summary>
        /// Writes each XML fragment as a numbered section of the user document.
        /// </summary>
        private class UserDocWriterXml : UserDocTaggedTextWriter
        {
            private int _index = 0;
            public UserDocWriterXml(Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks) 
                : base(lang, segmentMethod, sentences, blocks)
            { }

            public void WriteContent(string markup)
            {
                // Pre-increment numbers sections from 1, so the third fragment becomes section 3.
                // Each block is appended so blocks stay aligned with sections.
                _ttDoc.AddSection(++_index, "", markup, _sentences, TaggedTextParsingTool.Default, out var b);
                _blocks.Add(b);
            }
        }

        /// <summary>
        /// Holds the XML document loaded at construction and extracts or reinserts
        /// the content of its readable elements.
        /// </summary>
        private class XmlDocWorker
        {
            /// <summary>
            /// In extract mode this is the collected output; in insert mode it holds the
            /// translations to consume.
            /// </summary>
            private List<string> _fragments;
            /// <summary>
            /// Index of the next translation to insert. It is only ever incremented, so one worker
            /// serves a single reinsertion pass.
            /// </summary>
            private int _fragmentIndex;
            private Stream _xmlFileStream;
            private bool _insertMode;
            /// <summary>
            /// Never changed, so CDATA sections always count as markup, both here and for the
            /// guesser.
            /// </summary>
            private bool _includeCDATA = true;
            private XmlDocument _xmlDocument;
            private Dictionary<string, XmlTagType> _rules;
            /// <summary>
            /// Guessed tag types. They are built in the constructor when no rules are given, or
            /// lazily the first time a name is missing from the given rules.
            /// </summary>
            private Dictionary<string, XmlTagType> _alternativeRules;
            public XmlDocWorker(Stream xmlFileStream, Dictionary<string, XmlTagType> rules)
            {
                _xmlFileStream = xmlFileStream;
                _xmlDocument = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities referenced by
                // the file.
                _xmlDocument.XmlResolver = null;
                _xmlDocument.Load(xmlFileStream);
                // Load reads the stream to its end. The guesser reads it again from the start,
                // either right below or lazily later.
                xmlFileStream.Seek(0, SeekOrigin.Begin);

                _rules = rules;

                if (rules == null)
                {
                    _alternativeRules = XmlRuleSetGuesser.DetermineTagTypes(xmlFileStream, _includeCDATA);
                }
            }

            public void ReinsertTranslation(List<string> content, string outputFilePath)
            {
                _fragments = content;
                TraverseXML(true);
                // Content is replaced in memory during the walk, and only then written to the
                // output path.
                _xmlDocument.Save(outputFilePath);
            }

            public List<string> GetContent()
            {
                // A fresh list on each call, so repeated calls do not accumulate fragments.
                _fragments = new List<string>();
                TraverseXML(false);
                return _fragments;
            }

            private void TraverseXML(bool insertMode)
            {
                _insertMode = insertMode;
                ProcessNode(_xmlDocument);
            }

            private XmlTagType GetTagTypeFromName(string name)
            {   
                // Comments are checked before the rules, so no rule can make a comment readable.
                if (name == "#comment")
                    return XmlTagType.Ignored;

                XmlTagType ret;
                // Explicit rules win over both the CDATA default and the guessed types.
                if (_rules != null && _rules.ContainsKey(name))  // Xml elements/attributes
                {
                    ret = _rules[name];
                }
                else if (name == "#cdata-section")
                {
                    ret = _includeCDATA ? XmlTagType.Markup : XmlTagType.Ignored;
                }
                else if (_alternativeRules != null) 
                {
                    // A name the guesser never records (whitespace, processing instruction) is
                    // ignored.
                    _alternativeRules.TryGetValue(name, out ret);
                }
                else
                {
                    // Reached only when rules were given but lack this name. It relies on the
                    // stream still being open and rewound, and runs at most once per worker.
                    _alternativeRules = XmlRuleSetGuesser.DetermineTagTypes(_xmlFileStream, _includeCDATA);
                    _alternativeRules.TryGetValue(name, out ret);
                }
                return ret;
            }

            private void ProcessNode(XmlNode node)
            {
                
                
                    // An element qualifies if it is readable and has a direct text child or a
                    // markup child. With p readable and b markup, <p>Hi <b>x</b></p> yields the
                    // fragment "Hi <b>x</b>". A readable element holding only other elements
                    // yields nothing itself, but its children are still visited.
                    if (node.NodeType == XmlNodeType.Element && 
                        GetTagTypeFromName(node.Name) == XmlTagType.Readable &&
                        node.ChildNodes.Cast<XmlNode>().Any(n => n.NodeType == XmlNodeType.Text || GetTagTypeFromName(n.Name) == XmlTagType.Markup))
                    {
                        if (_insertMode)
                        {
                        try {
                            // A lone CDATA child receives the translation as its text. This keeps
                            // the CDATA wrapper, and the text is not parsed as XML.
                            if (node.ChildNodes.Count == 1 && node.ChildNodes.Cast<XmlNode>().First().NodeType == XmlNodeType.CDATA)
                            {
                                node.ChildNodes.Cast<XmlNode>().First().InnerText = _fragments[_fragmentIndex];
                            }
                            else
                            {
                                // Parses the translation as XML and throws XmlException if it is
                                // not well-formed.
                                node.InnerXml = _fragments[_fragmentIndex];
                            }
                        }
                        catch (XmlException) // Potentially malformed XML has been introduced by either user or translator.
                        {
                            // Retries with repaired markup. If the repaired markup still fails,
                            // the exception leaves ProcessNode and the index is not advanced.
                            string token = Parser.TryFixXml(_fragments[_fragmentIndex]);
                            node.InnerXml = token;
                        }
                        _fragmentIndex++;
                        }
                        else 
                        {
                            if (node.ChildNodes.Count == 1 && node.ChildNodes.Cast<XmlNode>().First().NodeType == XmlNodeType.CDATA)
                            {
                                // Stores the CDATA content without its wrapper, matching how it is
                                // written back above.
                                _fragments.Add(node.ChildNodes.Cast<XmlNode>().First().InnerText);
                            }
                            else
                            {
                                // Whitespace in the element's inner markup is normalised before it
                                // becomes a fragment.
                                _fragments.Add(Html.FixWhiteSpace(node.InnerXml));
                            }
                        }
                    }

                    // Children are visited after the parent is handled, so nested readable
                    // elements get their own fragments after the parent's. In insert mode the walk
                    // descends into the just-inserted nodes. The order therefore matches
                    // extraction only while the translated markup keeps the same readable
                    // elements.
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        ProcessNode(child);
                    }

            }
        }

    }
}
