/*
 * Turns XLIFF files into user documents and writes translations back into XLIFF. The writing path
 * parses the trans-units, adds one tagged-text section and one block per unit, and then closes the
 * document. The reinsertion path loads the source XLIFF, walks the body of every file element
 * recursively and puts each translated unit's text into its target element. Units are matched by
 * id@original. A unit whose translation equals its current target, or its rebuilt source when it
 * has no target, is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using Aspose.Words;
using Dorvevex.ContentParsing.Reinsertion;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;

namespace Dorvevex.ContentParsing.Documents
{
    internal static class Xliff
    {
        /// <summary>
        /// Numbers sections from 1 in the order the units are written, and adds each section's
        /// block to the shared block list.
        /// </summary>
        private class UserDocWriterXliff : UserDocTaggedTextWriter
        {
            /// <summary>
            /// Pre-incremented in WriteUnit, so the first unit gets index 1.
            /// </summary>
            private int ndx = 0;
            protected Dictionary<int, Sentence> _preAppiedText;
            protected Language _tgtLang;
            public UserDocWriterXliff(Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks, Dictionary<int, Sentence> preAppliedText, Language tgtLang)
                : base(lang, segmentMethod, sentences, blocks)
            {
                _preAppiedText = preAppliedText;
                _tgtLang = tgtLang;
            }

            public void WriteUnit(XliffTransUnit unit)
            {
                (TaggedText sl, TaggedText tl) = XliffParsing.ProcessUnit(unit);
                // Passes the shared sentence list and the pre-applied text along. The block built
                // for the unit comes back through the out parameter and is appended in unit order.
                _ttDoc.AddSection(++ndx, unit.Id, sl, tl, _sentences, _preAppiedText, _tgtLang, out Block block);
                _blocks.Add(block);
            }
        }

        public static void ExtractText(string inDocPath, string outTxtPath)
        {
            // Each text item reported by ParseText becomes one line, and the writer overwrites
            // outTxtPath.
            using (StreamWriter writer = new StreamWriter(outTxtPath))
            {
                XliffParsing.ParseText(inDocPath, t => writer.WriteLine(t));
            }
        }

        public static Document CreateUserDoc(string srcFilePath, Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks, Dictionary<int, Sentence> preAppliedText, Language tgtLang)
        {
            List<XliffTransUnit> content = XliffParsing.ExtractContent(srcFilePath, out Language srcDocLang);
            // When the file names no language, the tgtLang argument is used, and failing that
            // lang. For example, with tgtLang null and lang French, the document language is taken
            // as French and a warning is traced.
            if (srcDocLang == null)
            {
                if (tgtLang != null)
                {
                    srcDocLang = tgtLang;
                }
                else
                {
                    srcDocLang = lang;
                }
                Trace.WriteLine("Warning: XLIFF document does not provide a target language. Assuming " + srcDocLang.DisplayName);
            }

            // The language read from the file, or its fallback, is passed on as the writer's
            // target language.
            return CreateUserDoc(content, lang, segmentMethod, sentences, blocks, preAppliedText, srcDocLang);
        }

        private static Document CreateUserDoc(List<XliffTransUnit> content, Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences,
            IList<Block> blocks, Dictionary<int, Sentence> preAppliedText, Language tgtLang)
        {
            UserDocWriterXliff docWriter = new UserDocWriterXliff(lang, segmentMethod, sentences, blocks, preAppliedText, tgtLang);
            foreach (XliffTransUnit unit in content)
            {
                docWriter.WriteUnit(unit);
            }
            // The document is told whether any unit existed, so an XLIFF file with no units still
            // closes, with hasContent false.
            return docWriter.CloseDocument(content.Count > 0);
        }

        /// <summary>
        /// Matches an escaped closing paragraph tag in any letter case, because the tag is
        /// upper-cased before the search.
        /// </summary>
        private static bool IsLineBreakingTag(string tag)
        {
            if (tag.ToUpperInvariant().Contains("&LT;/P&GT;"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Here the translations come from the in-memory data through the reinsertion engine, while
        /// ReinsertTranslation reads them from a translated Word document; both feed the same
        /// ReinsertContent.
        /// </summary>
        public static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
        {
            ReinsertContent(ReinsertionEngine.GetTranslatedXliffUnits(ltData), srcFileStream, tgtFilePath);
        }

        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            using (FileStream srcFile = File.OpenRead(srcFilePath))
            {
                ReinsertContent(Word.ReadTranslatedXliffContent(ltDocPath), srcFile, outFilePath);
            }
        }

        private static void ReinsertContent(Dictionary<string, XliffTransUnit> content, Stream srcXliffStream, string outXliffPath)
        {
            XmlDocument srcXliffDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched during Load, and
            // PreserveWhitespace keeps the source's whitespace in the saved output.
            srcXliffDoc.XmlResolver = null;
            srcXliffDoc.PreserveWhitespace = true;
            srcXliffDoc.Load(srcXliffStream);
            // Only direct children named file are processed. Each one must carry source-language
            // and original attributes; the original value becomes part of the unit key.
            foreach (XmlNode fileNode in srcXliffDoc.DocumentElement.ChildNodes)
            {
                if (fileNode.Name == "file")
                {
                    Language srcDocLang = Languages.Ref[fileNode.Attributes["source-language"].Value];
                    RecurseNodesWrite(srcXliffDoc, XliffParsing.GetBodyNode(fileNode), content, fileNode.Attributes["original"].Value, srcDocLang);
                }
            }
            srcXliffDoc.Save(outXliffPath);
        }

        /// <summary>
        /// Any child that is not a trans-unit is searched recursively, so groups at any depth are
        /// reached. Text and other leaf nodes are visited too, but they hold no trans-units.
        /// </summary>
        private static void RecurseNodesWrite(XmlDocument xlfDoc, XmlNode grpNode, Dictionary<string, XliffTransUnit> content, string rootName, Language lang)
        {
            foreach (XmlNode unitNode in grpNode.ChildNodes)
            {
                if (unitNode.Name == "trans-unit")
                {
                    WriteTransUnit(xlfDoc, unitNode, content, rootName, lang);
                }
                else
                {
                    RecurseNodesWrite(xlfDoc, unitNode, content, rootName, lang);
                }
            }
        }

        private static void WriteTransUnit(XmlDocument xlfDoc, XmlNode unitNode, Dictionary<string, XliffTransUnit> content, string rootName, Language lang)
        {
            // Units are keyed as id@original to match the keys of the content dictionary; units
            // with no translation are left as they are.
            string contentKey = unitNode.Attributes["id"].Value + "@" + rootName;
            if (content.ContainsKey(contentKey))
            {
                XmlNode nodeToInsert = unitNode["target"];
                string sourceXml;
                // When there is no target yet, the comparison baseline is the source rebuilt as
                // segmented markup.
                if (nodeToInsert == null)
                {
                    sourceXml = RebuildInitialEditTemplate(unitNode, lang, rootName);
                }
                else
                {
                    // A target holding a single CDATA child is compared by that CDATA's value.
                    // Otherwise the walk descends through single non-text children, so
                    // <target><mrk>text</mrk></target> is compared by the inner XML of mrk.
                    if (nodeToInsert.ChildNodes.Count == 1 && nodeToInsert.FirstChild.NodeType == XmlNodeType.CDATA)
                    {
                        sourceXml = nodeToInsert.FirstChild.Value;
                    }
                    else
                    {
                        while (nodeToInsert.ChildNodes.Count == 1 && nodeToInsert.FirstChild.NodeType != XmlNodeType.Text)
                        {
                            nodeToInsert = nodeToInsert.FirstChild;
                        }
                        sourceXml = nodeToInsert.InnerXml;
                    }
                }
                // Line endings are normalised to LF and outer whitespace is trimmed on both sides,
                // so a translation that differs only in those is not rewritten.
                if (content[contentKey].TgtData.Replace("\r\n", "\n").Trim() != sourceXml.Replace("\r\n", "\n").Trim())
                {
                    if (nodeToInsert == null)
                    {
                        nodeToInsert = xlfDoc.CreateElement("target", unitNode.NamespaceURI);
                        unitNode.AppendChild(nodeToInsert);
                    }
                    // Re-reads the target element, because the comparison walk above may have left
                    // nodeToInsert on a nested child.
                    nodeToInsert = unitNode["target"];
                    XmlNode srcNodeToInsert = unitNode["seg-source"] != null ? unitNode["seg-source"] : unitNode["source"];
                    // The target is first reset to a copy of seg-source, or of source when there
                    // is no seg-source. This way the translated text lands inside the same wrapper
                    // elements the source uses.
                    nodeToInsert.InnerXml = srcNodeToInsert.InnerXml;
                    if (nodeToInsert.ChildNodes.Count == 1 && nodeToInsert.FirstChild.NodeType == XmlNodeType.CDATA)
                    {
                        // In the CDATA case, the translation's line feeds are removed before it is
                        // stored.
                        nodeToInsert.FirstChild.Value = content[contentKey].TgtData.Replace("\n", "");
                    }
                    else
                    {
                        // Descends through the single non-text children of the copied source to
                        // the innermost wrapper, whose content is then replaced by the
                        // translation.
                        while (nodeToInsert.ChildNodes.Count == 1 && nodeToInsert.FirstChild.NodeType != XmlNodeType.Text)
                        {
                            nodeToInsert = nodeToInsert.FirstChild;
                        }
                        try
                        {
                            nodeToInsert.InnerXml = content[contentKey].TgtData;
                        }
                        catch (XmlException)
                        {
                            // When the translation is not well-formed XML, the text returned by
                            // Parser.TryFixXml is inserted instead, and both versions are traced.
                            Trace.WriteLine("WARNING: Bad xml was not inserted in document:");
                            Trace.WriteLine(content[contentKey].TgtData);
                            string val = Parser.TryFixXml(content[contentKey].TgtData);
                            nodeToInsert.InnerXml = val;
                            Trace.WriteLine("The following was inserted instead:");
                            Trace.WriteLine(val);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the segmented markup of the unit's source, using Srx rules and the
        /// abbreviations for the language, and appends both callback outputs in order. The result
        /// serves only as the comparison baseline for units that have no target.
        /// </summary>
        private static string RebuildInitialEditTemplate(XmlNode unitNode, Language lang, string rootName)
        {
            XliffTransUnit xltu = XliffTransUnit.FromXliffNode(unitNode, rootName);
            StringBuilder markup = new StringBuilder();
            TaggedText tt = TaggedText.Parse(xltu.SrcData, xltu.ParsingKit);
            Func<string, Language, string[]> segmentMethod = (s, l) =>
            {
                Abbreviations abbrs = new AbbreviationProvider()[l];
                SrxRules rules = Srx.GetRulesLtrans(l, BreakOptions.None, abbrs);
                return Srx.Parse(s, rules);
            };
            TaggedTextParser.ParseSegmentedMarkup(tt, lang, false, segmentMethod, s => markup.Append(s), s => markup.Append(s));
            return markup.ToString();
        }
    }
}
