/*
 * Turns documents of many formats into plain text, written either to a file or to a stream
 * positioned at its start. Each public static entry point builds a private instance with a fixed
 * set of options. The instance first sends names ending in _BT.XML to the bitext handler, then
 * dispatches on the extension: XML, XLIFF, SGML, TTX and PDF get their own handlers, and the rest
 * go to the shared content parser with commands derived from the options. Each extraction resets
 * _propCache, and the content-parser paths replace it with the properties the parser returns.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dorvevex.ContentParsing;
using static Dorvevex.ContentParsing.Legacy;
using Dorvevex.Text;
using static Dorvevex.IO.Deformatage.InDesign;

namespace Dorvevex.IO.Deformatage {
    public class Deformateur {
        bool _bHyperlienC;
        /// <summary>
        /// Holds the inverse of the constructor's bNotesPpt; when true, GetExtraCommands adds
        /// PPDIAPO=0.
        /// </summary>
        bool _suppressPptNotes;
        /// <summary>
        /// DEFAUT adds no frame command, while OUI adds FRAME=1 and NON adds FRAME=-1.
        /// </summary>
        WdFramesOption _sWordFramesC;
        bool _bFormLocalC;

        /// <summary>
        /// Starts true and is read only by GetSgmlContent, where it turns on the rejoining of lines
        /// split by tags.
        /// </summary>
        bool _bRecoudreC =true;

        /// <summary>
        /// Holds the properties from the last content-parser call. Formats handled inside this
        /// class leave it as the empty dictionary set at the start of the extraction.
        /// </summary>
        Dictionary<string, string> _propCache;
        bool _forceUtf8OnHtmlWithNoEndodingInfo;
        bool _pdfBidiOpt;

        /// <summary>
        /// Private, so instances exist only inside the static entry points, each passing its own
        /// option set.
        /// </summary>
        Deformateur(bool bNotesPpt = true, bool bHyperlien = false,
                    WdFramesOption sWordFrames = WdFramesOption.DEFAUT,
                    bool bFormLocal = false, bool forceUtf8OnHtmlWithNoEndodingInfo = false,
                    bool pdfBidiOpt = false) {
            _suppressPptNotes = !bNotesPpt;
            _bHyperlienC = bHyperlien;
            _sWordFramesC = sWordFrames;
            _bFormLocalC = bFormLocal;
            _propCache = new Dictionary<string, string>();
            _forceUtf8OnHtmlWithNoEndodingInfo = forceUtf8OnHtmlWithNoEndodingInfo;
            _pdfBidiOpt = pdfBidiOpt;
        }

        /// <summary>
        /// Uses notes off and frames NON, so every file is parsed with PPDIAPO=0 and FRAME=-1 ahead
        /// of its own arguments.
        /// </summary>
        public static void DeformatClassicWordTermino(string[] inputDocs, string outputFile) {
            new Deformateur(false, false, WdFramesOption.NON, false).ExtractClassicWordTermino(inputDocs, outputFile);
        }

        /// <summary>
        /// Goes straight to DeformaterCA, bypassing the extension switch. With these options
        /// GetExtraCommands is empty, so the parser receives exactly lf=1 and props=2.
        /// </summary>
        public static void ExtractClassicTerminoContent(string inputFilePath, string outputTextPath) {
            new Deformateur(true, false, WdFramesOption.DEFAUT, false).DeformaterCA(inputFilePath, outputTextPath, "lf=1");
        }

        /// <summary>
        /// Differs from ExtractText only in pdfBidiOpt, which matters only for PDF input, where it
        /// adds bidi=1.
        /// </summary>
        public static void ExtractPdfRtlText(string inputFilePath, string outputTextPath) {
            new Deformateur(true, false, WdFramesOption.DEFAUT, false, false, true).ExtractToTextFile(inputFilePath, outputTextPath);
        }

        public static void ExtractText(string inputFilePath, string outputTextPath) {
            new Deformateur(true, false, WdFramesOption.DEFAUT, false).ExtractToTextFile(inputFilePath, outputTextPath);
        }

        /// <summary>
        /// ommitFrames maps to NON or OUI and never to DEFAUT, so FRAME=-1 or FRAME=1 is sent
        /// whenever the content parser is used.
        /// </summary>
        public static Stream ExtractToStream(string inputFile, out Dictionary<string, string> docProperties,
                                             bool bNotesPpt, bool bFormLocal, bool forceUtf8OnHtlmWithNoEncodingInfo,
                                             bool pdfBidiOption, bool ommitFrames) {

            var deformateur = new Deformateur(bNotesPpt, false, ommitFrames ? WdFramesOption.NON : WdFramesOption.OUI, bFormLocal, forceUtf8OnHtlmWithNoEncodingInfo, pdfBidiOption);
            Stream s = deformateur.ExctractToStream(inputFile);
            // This is read after the extraction because the extraction replaces the field instead
            // of filling the dictionary created by the constructor.
            docProperties = deformateur._propCache;
            return s;
        }

        /// <summary>
        /// Same dispatch as ExtractToTextFile, but returns a stream instead of writing a file; a
        /// format added to one switch has no effect on the other. The _BT.XML suffix is tested
        /// first so bitext XML is not handled as generic XML.
        /// </summary>
        Stream ExctractToStream(string inputFilePath) {
            _propCache = new Dictionary<string, string>();

            if (inputFilePath.ToUpper().EndsWith("_BT.XML")) {
                //bitext
                return Legacy.StreamXmlBitextAsClassic(inputFilePath);
            } else {
                // Matching ignores case and the dot. A file with no extension gives an empty
                // string and, like any unlisted extension, falls to the content parser with only
                // the option commands.
                switch (Path.GetExtension(inputFilePath).TrimStart('.').ToUpper()) {
                    case "TXT":
                        return Legacy.ForceStreamAsUtf8(inputFilePath);
                    case "XML":
                        return StreamExtractedXmlContent(inputFilePath);
                    case "XLF":
                    case "XLIFF":
                        return StreamExtractedXliffContent(inputFilePath);
                    case "SGM":
                        return StreamExtractedSgmlContent(inputFilePath);
                    case "INX":
                        return AsposeINX.ExtractToStream(inputFilePath);
                    case "IDML":
                        return InDesign.ExtractToStream(inputFilePath);
                    case "TTX":
                        return StreamExtractedTradosContent(inputFilePath);
                    case "PDF":
                        return StreamExtractedPdfContent(inputFilePath);
                    case "WPD":
                        return StreamExtractedContent(inputFilePath, "TOCENTRY=1");

                    case "HTM":
                    case "HTML":
                    case "ASP":
                    case "ASPX":
                        return GetExtractedHtmlContent(inputFilePath);

                    default:
                        return StreamExtractedContent(inputFilePath);
                }
            }
        }

        /// <summary>
        /// Writes to outputTextPath rather than returning a stream; it must be kept in step with
        /// ExctractToStream when formats are added.
        /// </summary>
        private void ExtractToTextFile(string inputFilePath, string outputTextPath) {
            _propCache = new Dictionary<string, string>();

            if (inputFilePath.ToUpper().EndsWith("_BT.XML")) {
                //bitext
                Legacy.DeformaterBitexteXML(inputFilePath, outputTextPath);
            } else {
                switch (Path.GetExtension(inputFilePath).TrimStart('.').ToUpper()) {
                    case "TXT":
                        Legacy.ForceUtf8(inputFilePath, outputTextPath);
                        break;
                    case "XML":
                        DeformaterFichierXML(inputFilePath, outputTextPath);
                        break;
                    case "XLF":
                    case "XLIFF":
                        DeformaterFichierXliff(inputFilePath, outputTextPath);
                        break;
                    case "SGM":
                        DeformaterFichierSGML(inputFilePath, outputTextPath);
                        break;
                    case "INX":
                        AsposeINX.ExtractToTextFile(inputFilePath, outputTextPath);
                        break;
                    case "IDML":
                        InDesign.ExtractToTextFile(inputFilePath, outputTextPath);
                        break;
                    case "TTX":
                        DeformaterFichierTradosTTX(inputFilePath, outputTextPath);
                        break;
                    case "PDF":
                        DeformaterCaPdf(inputFilePath, outputTextPath);
                        break;
                    case "WPD":
                        DeformaterCA(inputFilePath, outputTextPath, "TOCENTRY=1");
                        break;

                    case "HTM":
                    case "HTML":
                    case "ASP":
                    case "ASPX":
                        DeformaterCaHtml(inputFilePath, outputTextPath);
                        break;

                    default:
                        DeformaterCA(inputFilePath, outputTextPath);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the whole extracted stream into memory and writes it out through a StreamWriter,
        /// which encodes as UTF-8.
        /// </summary>
        void DeformaterCaHtml(string path, string outPath) {
            using (Stream s = GetExtractedHtmlContent(path))
            using (StreamReader r = new StreamReader(s))
            using (StreamWriter w = new StreamWriter(outPath)) {
                w.Write(r.ReadToEnd());
            }
        }

        /// <summary>
        /// defu8=1 is sent only when the constructor's forceUtf8OnHtmlWithNoEndodingInfo flag is
        /// set; otherwise the parser gets only the option commands.
        /// </summary>
        Stream GetExtractedHtmlContent(string path) {
            string[] extraCommands = (_forceUtf8OnHtmlWithNoEndodingInfo ? new string[] { "defu8=1" } : new string[0]);

            return StreamExtractedContent(path, extraCommands);
        }

        /// <summary>
        /// The parser writes the file first, and then its text is read back, passed through
        /// ContentParser.FixPdfContent and written over the same path.
        /// </summary>
        void DeformaterCaPdf(string sFichEntreeP, string sFichSortieP) {
            DeformaterCA(sFichEntreeP, sFichSortieP, _pdfBidiOpt ? new string[] { "bidi=1" } : new string[0]);
            var pdfContent = System.IO.File.ReadAllText(sFichSortieP);
            pdfContent = ContentParser.FixPdfContent(pdfContent);
            System.IO.File.WriteAllText(sFichSortieP, pdfContent);
        }

        /// <summary>
        /// The parser stream is read to a string and released by the using block before the fixed
        /// text is copied into a new MemoryStream.
        /// </summary>
        Stream StreamExtractedPdfContent(string inputFile) {
            string pdfContent = null;
            using (var rdr = new StreamReader(StreamExtractedContent(inputFile, _pdfBidiOpt ? new string[] { "bidi=1" } : new string[0])))
                pdfContent = rdr.ReadToEnd();

            // The length only sets the initial capacity; the stream grows if the encoded text
            // needs more bytes.
            var str = new MemoryStream(pdfContent.Length);
            var wtr = new StreamWriter(str);
            wtr.Write(ContentParser.FixPdfContent(pdfContent));
            // The writer is flushed but not disposed, because disposing it would close the
            // MemoryStream returned to the caller. Position is reset so reading starts at the
            // first byte; the other stream helpers follow the same pattern.
            wtr.Flush();
            str.Position = 0;
            return str;
        }

        string DeformaterCA(string sFichEntreeP, string sFichSortieP) {
            // Passing null to a params parameter sends a null array rather than an array holding
            // null, which the null check in the overload handles.
            return DeformaterCA(sFichEntreeP, sFichSortieP, null);
        }

        /// <summary>
        /// Arguments go in a fixed order: option commands, then additionalArgs, then props=2 last.
        /// For example, DeformatClassicWordTermino gives [PPDIAPO=0, FRAME=-1, props=2], and
        /// ExtractClassicTerminoContent gives [lf=1, props=2].
        /// </summary>
        string DeformaterCA(string sDocsEntreeP, string sFichSortieP, params string[] additionalArgs) {
            if (sFichSortieP.Length == 0) {
                throw new ArgumentException("Value cannot be empty", "sFichSortieP");
            }
            if (sDocsEntreeP.Length == 0) {
                throw new ArgumentException("Value cannot be empty", "aDocsEntreeP");
            }

            List<string> argList = new List<string>();
            argList.AddRange(GetExtraCommands());
            if (additionalArgs != null) {
                argList.AddRange(additionalArgs);
            }
            argList.Add("props=2");

            // _propCache is replaced by the parser's out dictionary. Any non-empty error text
            // becomes a ContentAccessException, so the string this method returns is always empty.
            string sErreurP = ContentParser.ParseToTargetFile(sDocsEntreeP, sFichSortieP, argList.ToArray(), out _propCache);
            if (sErreurP.Length > 0) {
                throw new ContentAccessException(sErreurP);
            }
            return sErreurP;
        }

        Stream StreamExtractedContent(string inputFile) {
            return StreamExtractedContent(inputFile, null);
        }

        /// <summary>
        /// Builds the same argument list as DeformaterCA, but a null stream, not a non-empty
        /// message, signals failure; the message is trimmed before it is thrown.
        /// </summary>
        Stream StreamExtractedContent(string inputFile, params string[] additionalArgs) {
            List<string> argList = new List<string>();
            argList.AddRange(GetExtraCommands());
            if (additionalArgs != null) {
                argList.AddRange(additionalArgs);
            }
            argList.Add("props=2");

            string errMessage;
            var stream = ContentParser.ParseToStream(inputFile, argList.ToArray(), out errMessage, out _propCache);
            if (stream == null) {
                throw new ContentAccessException(errMessage.Trim());
            }
            return stream;
        }

        /// <summary>
        /// Commands are added in a fixed order: hyperlinks, notes, frames, formats. With bNotesPpt
        /// true, DEFAUT frames and both flags off, the array is empty.
        /// </summary>
        string[] GetExtraCommands() {
            List<string> list = new List<string>();
            if (_bHyperlienC) {
                list.Add("HYPERLIEN=1");
            }
            if (_suppressPptNotes) {
                list.Add("PPDIAPO=0");
            }
            if (_sWordFramesC == WdFramesOption.OUI) {
                list.Add("FRAME=1");
            } else if (_sWordFramesC == WdFramesOption.NON) {
                list.Add("FRAME=-1");
            }
            if (_bFormLocalC) {
                list.Add("FORMATS=1");
            }

            return list.ToArray();
        }

        /// <summary>
        /// Every input goes through the content parser via DeformaterCA whatever its extension. The
        /// output is deleted first; each input is then extracted to its own randomly named file in
        /// a new working folder, passed with outputFile to File.AppendFile and deleted. The folder
        /// is removed recursively at the end.
        /// </summary>
        void ExtractClassicWordTermino(string[] inputDocs, string outputFile) {
            System.IO.File.Delete(outputFile);

            string tempDir = Directory.CreateWorkingFolder();

            foreach (var inputDoc in inputDocs) {
                var thisTempFile = Path.Combine(tempDir, Path.GetRandomFileName());

                var errMessage = DeformaterCA(inputDoc, thisTempFile);
                if (errMessage.Length > 0) {
                    throw new Exception(errMessage);
                }
                File.AppendFile(outputFile, thisTempFile);
                System.IO.File.Delete(thisTempFile);
            }
            System.IO.Directory.Delete(tempDir, true);
        }

        void DeformaterFichierXliff(string inputDoc, string ouputDoc) {
            using (StreamWriter writer = new StreamWriter(ouputDoc)) {
                // ParseText calls back once per line, and each line is written followed by a line
                // break.
                XliffParsing.ParseText(inputDoc, line => writer.WriteLine(line));
            }
        }

        Stream StreamExtractedXliffContent(string inputDoc) {
            var str = new MemoryStream(65536);
            var writer = new StreamWriter(str);
            // The callback captures the writer, and the writer is flushed only after parsing, so
            // every buffered line reaches the stream before it is rewound.
            XliffParsing.ParseText(inputDoc, line => writer.WriteLine(line));
            writer.Flush();
            str.Position = 0;
            return str;
        }

        void DeformaterFichierTradosTTX(string sFichierTTX, string sFichierDeformate) {
            // The file is opened in append mode, so the text is added after anything already in
            // sFichierDeformate.
            using(var sw = new StreamWriter(sFichierDeformate, true, Encoding.UTF8)){
                sw.Write(GetTradosTtxContent(sFichierTTX));
            }
        }

        Stream StreamExtractedTradosContent(string sFichierTTX) {
            var str = new MemoryStream(65536);
            var wtr = new StreamWriter(str);
            wtr.Write(GetTradosTtxContent(sFichierTTX));
            wtr.Flush();
            str.Position = 0;
            return str;
        }

        /// <summary>
        /// Collects every text node of the TTX file, one per line. Nodes that look like a whole tag
        /// are dropped, text containing a paragraph end becomes a line break, and a node holding a
        /// single character reference becomes that character wrapped in marker characters. The
        /// markers then glue the character to its neighbours, and runs of line breaks collapse to
        /// one.
        /// </summary>
        string GetTradosTtxContent(string sFichierTTX) {
             XmlReaderSettings settings = new XmlReaderSettings();
            // A null resolver keeps external references from being fetched even though DTD parsing
            // is on. CheckCharacters off lets characters that are invalid in XML pass through.
            settings.XmlResolver = null;
            settings.CheckCharacters = false;
            settings.DtdProcessing = DtdProcessing.Parse;
            settings.IgnoreWhitespace = true;
            
            XmlReader reader = XmlReader.Create(sFichierTTX, settings);
            
            var doc = new XmlDocument();
            doc.Load(reader);

            XPathNavigator xTTX = doc.CreateNavigator();
            XPathNodeIterator iterateur = null;

            xTTX.MoveToNamespace("//Body/Raw");

            StringBuilder builder = new StringBuilder();
            string valeur = string.Empty;
            string sCaractere = string.Empty;
            string sFinLigne = Environment.NewLine;

            iterateur = xTTX.SelectDescendants(XPathNodeType.Text, false);

            while (iterateur.MoveNext()) {
                valeur = iterateur.Current.Value;

                // Only values that both start with < and end with > are skipped; text with a tag
                // in the middle is kept.
                if (!(valeur.StartsWith("<") & valeur.EndsWith(">"))) {
                    if (valeur.Contains("</paragraph>")) {
                        builder.Append(Environment.NewLine);
                    } else if (Regex.IsMatch(valeur, @"^&(#[0-9]+|[a-zA-Z]+);$")) {
                        sCaractere = ConvertirHtmlEtMarquer(valeur, true);
                        builder.Append(sCaractere + Environment.NewLine);
                    } else {
                        sCaractere = valeur + Environment.NewLine;
                        builder.Append(sCaractere);
                    }
                }
            }

            // Each marker next to a line break deletes that break. For example, with markers on
            // both sides, the nodes A, &amp; and B give A, newline, marker, &, marker, newline, B,
            // newline; the two Replace calls leave A&B and a newline. For &reg; the marker is only
            // in front, so Acme, &reg; and x give Acme® and x on separate lines.
            return Regex.Replace(builder.ToString().Replace(Environment.NewLine + "\uF8B2", "").Replace("\uF8B2" + Environment.NewLine, ""), "[\r\n]+", Environment.NewLine);
        }

        void DeformaterFichierXML(string sFichierXML, string sFichierDeformate) {
            
            using(var rdr = new StreamReader(StreamExtractedXmlContent(sFichierXML)))
            using (var sw = new StreamWriter(sFichierDeformate)) {
                sw.Write(rdr.ReadToEnd());
            }
        }

        /// <summary>
        /// Makes two passes over the file. The first pass finds names of elements that sit next to
        /// text: one that opens right after a text node, or one that closes or is empty right
        /// before one. The second pass writes text, flattens whole subtrees of those elements onto
        /// the current line, and ends a line at every other closing tag.
        /// </summary>
        Stream StreamExtractedXmlContent(string sFichierXML) {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.XmlResolver = null;
            settings.CheckCharacters = false;
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.IgnoreWhitespace = true;

            // Names are collected for the whole document, so an element name found next to text
            // once is flattened wherever it occurs.
            List<string> textElements = new List<string>();

            string valeur = string.Empty;
            string residu = string.Empty;

            using (XmlReader lecteur = XmlReader.Create(sFichierXML, settings)) {
                while (lecteur.Read()) {
                    switch (lecteur.NodeType) {
                        case XmlNodeType.Element:
                            // residu records the previous event: "text", an opening tag, or a
                            // closing tag, with an empty element counted as closed.
                            if (residu == "text" && !textElements.Contains(lecteur.Name)) {
                                textElements.Add(lecteur.Name);
                            }
                            residu = "<" + lecteur.Name + ">";
                            if (lecteur.IsEmptyElement) {
                                residu = "</" + lecteur.Name + ">";
                            }
                            break;
                        case XmlNodeType.Text:
                            if (residu.Contains("</")) {
                                string textNode = residu.Replace("</", "").Replace(">", "");
                                if (!textElements.Contains(textNode)) {
                                    textElements.Add(textNode);
                                }
                            }
                            residu = "text";
                            break;
                        case XmlNodeType.EndElement:
                            residu = "</" + lecteur.Name + ">";
                            break;
                        default:
                            break;
                    }
                }
            }

            // For example, in <p>Hello <b>big</b> world</p> the first pass adds b, because it
            // opens after Hello. The second pass writes Hello, then big from the flattened <b>
            // subtree, then world, then a line break at </p>.
            MemoryStream str = new MemoryStream(65536);
            StreamWriter wtr = new StreamWriter(str);

             using (XmlReader lecteur = XmlReader.Create(sFichierXML, settings)) {

                StringBuilder builder = new StringBuilder(10000);
                Stack<string> openTags = new Stack<string>();
                bool alreadyOnNextNode = false;

                // ReadOuterXml leaves the reader on the node after the element, so the next
                // iteration must not call Read or that node would be skipped. EOF ends the loop in
                // that state.
                while (alreadyOnNextNode ? !lecteur.EOF : lecteur.Read()) {
                    alreadyOnNextNode = false;
                    switch (lecteur.NodeType) {
                        case XmlNodeType.Element:
                            if (textElements.Contains(lecteur.Name)) {
                                // Write all the subtree
                                wtr.Write(TraiterTexteXML(lecteur.ReadOuterXml()));
                                alreadyOnNextNode = true;
                            } else {
                                openTags.Push(lecteur.Name);
                                // An empty element has no EndElement, so the push is undone at
                                // once and no line break is written for it.
                                if (lecteur.IsEmptyElement) {
                                    openTags.Pop();
                                    continue;
                                }
                            }
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            wtr.Write(TraiterTexteXML(lecteur.Value));
                            break;
                        case XmlNodeType.EndElement:
                            openTags.Pop();

                            // Every closing tag of an element not in textElements ends the current
                            // line.
                            wtr.WriteLine();

                            break;
                        default:
                            break;
                    }
                }
            }

            wtr.Flush();
            str.Position = 0;
            return str;
        }

        void DeformaterFichierSGML(string sFichierSGML, string sFichierDeformate) {
            // WriteAllText with Encoding.UTF8 writes a byte-order mark before the text.
            System.IO.File.WriteAllText(sFichierDeformate, GetSgmlContent(sFichierSGML), Encoding.UTF8);
        }

        Stream StreamExtractedSgmlContent(string sFichierSGML) {
            MemoryStream str = new MemoryStream(65536);
            StreamWriter wtr = new StreamWriter(str);
            wtr.Write(GetSgmlContent(sFichierSGML));
            wtr.Flush();
            str.Position = 0;
            return str;
        }

        /// <summary>
        /// Flattens SGML by pattern matching rather than parsing. All line breaks become spaces,
        /// runs from &amp; to ; are removed, and every tag becomes a line break; with _bRecoudreC
        /// set, lines split by tags are then rejoined according to DoitEtreRecousu.
        /// </summary>
        string GetSgmlContent(string sFichierSGML) {
            string sContenuC = EncodingAnalyzer.ReadTextFile(sFichierSGML);
            // After this step the only line breaks in the text are the ones that tags insert
            // below.
            sContenuC = Regex.Replace(sContenuC, "\r?\n", " ");
            sContenuC = sContenuC.Replace(Environment.NewLine + " " + Environment.NewLine, Environment.NewLine);
            sContenuC = sContenuC.Replace(Environment.NewLine + " " + Environment.NewLine, Environment.NewLine);

            // Removes an & and everything up to a ; with no space in between, so references
            // disappear rather than being converted.
            sContenuC = Regex.Replace(sContenuC, @"&[^ ]+;", "");

            // This pattern also matches closing tags, so every tag is already a line break once
            // this line runs.
            sContenuC = Regex.Replace(sContenuC, "<[^>]*>", Environment.NewLine);
            sContenuC = Regex.Replace(sContenuC, "</[^>]*>", Environment.NewLine);

            if (_bRecoudreC) {
                // Splitting on both \r and \n with empty entries removed drops blank lines, and
                // lines that are a single space are skipped below.
                string[] sLignes = sContenuC.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                StringBuilder builder = new StringBuilder();
                string sRetour = string.Empty;
                string sLigne = string.Empty;

                for (int iLigne = 0; iLigne <= sLignes.GetUpperBound(0); iLigne++) {
                    if (sLignes[iLigne] != " ") {
                        sLigne = sLignes[iLigne];
                        if (Regex.IsMatch(sLigne, @"^&(#[0-9]+|[a-zA-Z]+);$")) {
                            sLigne = ConvertirHtmlCharEntity(sLigne);
                        }

                        // A line that wants to join the next one is appended with no break. One
                        // that wants to join the previous one gets a leading tab and a break. For
                        // example, the lines "The cat " and "sat down" become "The cat ", newline,
                        // tab, "sat down", newline, and then "The cat sat down".
                        if (DoitEtreRecousu(sLigne, string.Empty)) {
                            builder.Append(sLigne);
                        } else if (DoitEtreRecousu(string.Empty, sLigne)) {
                            builder.Append("\t" + sLigne + Environment.NewLine);
                        } else {
                            builder.Append(sLigne + Environment.NewLine);
                        }
                    }

                }

                sContenuC = builder.ToString();
                // Removing newline plus tab does the joining. The second Replace drops tabs left
                // where the previous line had no newline, such as after a line that already joined
                // forward.
                sContenuC = sContenuC.Replace(Environment.NewLine + "\t", string.Empty);
                sContenuC = sContenuC.Replace("\t", string.Empty);
                System.Diagnostics.Trace.WriteLine("RECOUDRE-SGML");
            }

            // Collapses runs of line breaks, so there are no empty lines in the result.
            return Regex.Replace(sContenuC, "[\r\n]+", Environment.NewLine);
        }

        /// <summary>
        /// With only the first string, the result is true when it ends with (, «, comma-space, “, –
        /// or ±, or is one character long. With only the second string, the result is true when it
        /// starts with one of the listed closing or sign characters, is one character long, or
        /// starts with optional spaces and a lowercase letter. Any other case returns false;
        /// because GetSgmlContent tests forward first, one-character lines join the next line.
        /// </summary>
        bool DoitEtreRecousu(string sChaine1, string sChaine2) {
            Regex pattern = new Regex(@"^ *\p{Ll}");
            if (sChaine2 == string.Empty) {
                if (sChaine1.EndsWith("(") | sChaine1.EndsWith("«") | sChaine1.EndsWith(", ") | sChaine1.EndsWith("“") | sChaine1.EndsWith("–") | sChaine1.EndsWith("±")) {
                    return true;
                } else if (sChaine1.Length == 1) {
                    return true;
                }
            }

            if (sChaine1 == string.Empty) {
                if (sChaine2.StartsWith(")") | sChaine2.StartsWith(",") | sChaine2.StartsWith(":") | sChaine2.StartsWith(".") | sChaine2.StartsWith("»") | sChaine2.StartsWith("°") | sChaine2.StartsWith("–") | sChaine2.StartsWith("™") | sChaine2.StartsWith("®") | sChaine1.EndsWith("–")) {
                    return true;
                } else if (sChaine2.Length == 1) {
                    return true;
                } else if (pattern.IsMatch(sChaine2)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles both single text nodes and whole inline subtrees from ReadOuterXml. Tags are
        /// stripped and every whitespace run, line breaks included, becomes one space, so the
        /// result never contains a line break.
        /// </summary>
        string TraiterTexteXML(string sChaine) {
            sChaine = sChaine.Replace(Environment.NewLine, " ");
            sChaine = sChaine.Replace('\r', ' ');
            sChaine = sChaine.Replace('\n', ' ');
            sChaine = Regex.Replace(sChaine, @"<[^>]*>", "");
            sChaine = Regex.Replace(sChaine, @"</[^>]*>", "");
            sChaine = Regex.Replace(sChaine, @"\s+", " ", RegexOptions.Multiline);

            return sChaine;
        }

        /// <summary>
        /// Wraps the converted character in the markers that GetTradosTtxContent uses to remove
        /// adjacent line breaks. With bAvecMarqueurs, the characters that &amp;bull; and &amp;copy;
        /// map to get a marker only after them, so they join the following text. Those of
        /// &amp;hellip;, &amp;trade; and &amp;reg; get a marker only before them, so they join the
        /// preceding text; all other characters get markers on both sides.
        /// </summary>
        string ConvertirHtmlEtMarquer(string sValeurHtml, bool bAvecMarqueurs) {
            string sCharEntity = ConvertirHtmlCharEntity(sValeurHtml);

            string sMarqueur = System.Convert.ToChar(0xF8B2).ToString();

            if (bAvecMarqueurs) {
                // sCharEntity is never empty here: numeric and known references give one
                // character, and unknown ones come back as the non-empty input.
                switch (sCharEntity[0]) {
                    case (char)0x2022:
                        return sCharEntity + sMarqueur;
                    case (char)0x2026:
                        return sMarqueur + sCharEntity;
                    case (char)0x2122:
                        return sMarqueur + sCharEntity;
                    case (char)0x00A9:
                        return sCharEntity + sMarqueur;
                    case (char)0x00AE:
                        return sMarqueur + sCharEntity;
                    default:
                        break;
                }
            }
            return sMarqueur + sCharEntity + sMarqueur;
        }

        /// <summary>
        /// Decimal references are decoded numerically, and named ones come from the table below,
        /// where &amp;ensp; and &amp;emsp; both become a plain space. Hexadecimal references and
        /// unknown names are returned unchanged; for example, &amp;#65; gives A, while &amp;#x41;
        /// and &amp;foo; stay as they are.
        /// </summary>
        string ConvertirHtmlCharEntity(string sCaractere) {
            if (Regex.IsMatch(sCaractere, @"^&#\d+;$")) {
                sCaractere = sCaractere.Replace("&#", "").Replace(";", "");
                // Int32.Parse throws OverflowException for digit runs beyond the int range.
                return ((char)Int32.Parse(sCaractere)).ToString();
            }

            switch (sCaractere) {
                case "&quot;":
                    return "\x0022";
                case "&amp;":
                    return "\x0026";
                case "&lt;":
                    return "\x003C";
                case "&gt;":
                    return "\x003E";
                case "&nbsp;":
                    return "\x00A0";
                case "&iexcl;":
                    return "\x00A1";
                case "&cent;":
                    return "\x00A2";
                case "&pound;":
                    return "\x00A3";
                case "&curren;":
                    return "\x00A4";
                case "&yen;":
                    return "\x00A5";
                case "&brvbar;":
                    return "\x00A6";
                case "&sect;":
                    return "\x00A7";
                case "&uml;":
                    return "\x00A8";
                case "&copy;":
                    return "\x00A9";
                case "&ordf;":
                    return "\x00AA";
                case "&laquo;":
                    return "\x00AB";
                case "&not;":
                    return "\x00AC";
                case "&shy;":
                    return "\x00AD";
                case "&reg;":
                    return "\x00AE";
                case "&macr;":
                    return "\x00AF";
                case "&deg;":
                    return "\x00B0";
                case "&plusmn;":
                    return "\x00B1";
                case "&sup2;":
                    return "\x00B2";
                case "&sup3;":
                    return "\x00B3";
                case "&acute;":
                    return "\x00B4";
                case "&micro;":
                    return "\x00B5";
                case "&para;":
                    return "\x00B6";
                case "&middot;":
                    return "\x00B7";
                case "&cedil;":
                    return "\x00B8";
                case "&sup1;":
                    return "\x00B9";
                case "&ordm;":
                    return "\x00BA";
                case "&raquo;":
                    return "\x00BB";
                case "&frac14;":
                    return "\x00BC";
                case "&frac12;":
                    return "\x00BD";
                case "&frac34;":
                    return "\x00BE";
                case "&iquest;":
                    return "\x00BF";
                case "&euro;":
                    return "\x20AC";
                case "&ensp;":
                    return "\x0020";
                case "&emsp;":
                    return "\x0020";
                case "&bull;":
                    return "\x2022";
                case "&trade;":
                    return "\x2122";
                case "&ndash;":
                    return "\x2013";
                case "&mdash;":
                    return "\x2014";
                case "&lsquo;":
                    return "\x2018";
                case "&rsquo;":
                    return "\x2019";
                case "&sbquo;":
                    return "\x201A";
                case "&ldquo;":
                    return "\x201C";
                case "&rdquo;":
                    return "\x201D";
                case "&bdquo;":
                    return "\x201E";
                case "&dagger;":
                    return "\x2020";
                case "&Dagger;":
                    return "\x2021";
                case "&hellip;":
                    return "\x2026";
                case "&permil;":
                    return "\x2030";
                case "&lsaquo;":
                    return "\x2039";
                case "&rsaquo;":
                    return "\x203A";
                default:
                    return sCaractere;

            }
        }
    }

}
