/*
 * Turns loaded LogiTrans data back into translated output files and returns the path written.
 * CreateTranslation and Reinsert load the XML, branch on SourceFormat, and then edit a Word
 * document through Aspose.Words, hand files to Parser, or both. On the Word route, each translated
 * segment's applied text becomes flat or nested RunForWord values. A writer places these between
 * the segment's bookmark while keeping the fields and footnotes found there. The other extension
 * methods build per-block strings for Xliff, InDesign, PowerPoint and Excel output by filling
 * "[&pId]" placeholders. Source document bytes come from the data or from the output directory,
 * and CheckSourceDoc must run before they are streamed.
 */
using Aspose.Words;
using Aspose.Words.Fields;
using Aspose.Words.Notes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Dorvevex.ContentParsing;
using Dorvevex.ContentParsing.Custom.InDesign;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;
using Text = Dorvevex.Text;

namespace Dorvevex.ContentParsing.Reinsertion
{
    public static class ReinsertionEngine
    {
        /// <summary>
        /// Collects the nodes that must survive the rewrite of one segment while its bookmark is
        /// scanned. Fields and footnotes are matched to the segment's field spans strictly in the
        /// order they are met, text runs are gathered for removal, and anything else is set aside
        /// as unmatched.
        /// </summary>
        private class SegmentNodesToPreserve
        {
            /// <summary>
            /// The segment's field spans in order; the index of the next span waiting for a match
            /// is always _matchedNodes.Count.
            /// </summary>
            private IReadOnlyList<FormatSpan> _fieldSpans;
            /// <summary>
            /// Maps a span Id to the nodes kept for it: either a single footnote node, or a field's
            /// start, code nodes, separator and end.
            /// </summary>
            private Dictionary<int, List<Node>> _matchedNodes;
            private List<Node> _unmatchedNodes;

            public Dictionary<int, List<Node>> MatchedNodes => _matchedNodes;
            /// <summary>
            /// Filled by GetPreserveNodesRecursive rather than by the Add methods;
            /// GetNodesToPreserve removes these runs from the document afterwards.
            /// </summary>
            public List<Node> TextRuns { get; private set; }
            public IReadOnlyDictionary<int, List<Node>> SpanNodes => _matchedNodes;
            public SegmentNodesToPreserve(IReadOnlyList<FormatSpan> fieldSpans)
            {
                _fieldSpans = fieldSpans;
                _matchedNodes = new Dictionary<int, List<Node>>();
                _unmatchedNodes = new List<Node>();
                TextRuns = new List<Node>();
            }

            /// <summary>
            /// A footnote matches the next span only when that span is a placeholder. Example: with
            /// spans [field Id 7, placeholder Id 9], a footnote met first goes to the unmatched
            /// list because span 0 is not a placeholder, while a footnote met after the field takes
            /// Id 9. A mismatch does not advance the index, so later nodes are still compared
            /// against the same span.
            /// </summary>
            public void AddFootnote(Node n)
            {
                if (_matchedNodes.Count < _fieldSpans.Count && _fieldSpans[_matchedNodes.Count].IsPlaceholder)
                {
                    _matchedNodes.Add(_fieldSpans[_matchedNodes.Count].Id, new List<Node>() { n });
                }
                else
                {
                    _unmatchedNodes.Add(n);
                }
            }

            public void AddField(Field f)
            {
                // The list is built in document order so that WriteAllRuns can put back everything
                // except the field result.
                List<Node> fieldNodes = new List<Node>();
                fieldNodes.Add(f.Start);
                // Without a separator the list is just start and end. With one, the loop walks
                // siblings from the start up to and including the separator, gathering the field
                // code nodes, so those nodes must share the start's parent.
                if (f.Separator != null)
                {
                    Node n = f.Start.NextSibling;
                    while (n != f.Separator.NextSibling)
                    {
                        fieldNodes.Add(n);
                        n = n.NextSibling;
                    }
                }
                fieldNodes.Add(f.End);

                // A field matches only a non-placeholder span at the current index; Dictionary.Add
                // throws if two spans share an Id.
                if (_matchedNodes.Count < _fieldSpans.Count && !_fieldSpans[_matchedNodes.Count].IsPlaceholder)
                {
                    _matchedNodes.Add(_fieldSpans[_matchedNodes.Count].Id, fieldNodes);
                }
                else
                {
                    // For an unmatched field only its end node is recorded.
                    _unmatchedNodes.Add(f.End);
                }
            }
            /// <summary>
            /// Covers user bookmarks and any other node kind. These nodes stay in the document
            /// after the written runs, and WriteWordSegment then moves them into the leftover
            /// bookmark.
            /// </summary>
            public void AddMysteryNode(Node n)
            {
                _unmatchedNodes.Add(n);
            }
        }

        /// <summary>
        /// Runs once, before any static member of this class is used, and hands License.SetLicense
        /// to TxBase.GrantAsposeLicense.
        /// </summary>
        static ReinsertionEngine()
        {
            TxBase.GrantAsposeLicense(new License().SetLicense);
        }

        /// <summary>
        /// Builds one string per block, in block order, by replacing each "[&amp;pId]" in the
        /// block's Data with the markup of that segment's applied text. Example: Data "Intro
        /// [&amp;4]" with PIDs [4] becomes "Intro " followed by segment 4's applied markup.
        /// </summary>
        internal static IReadOnlyList<string> GetTranslatedMarkup(this LogiTransData ltData)
        {
            List<string> markedUpText = new List<string>();
            foreach (Block b in ltData.Blocks)
            {
                string output = b.Data;
                foreach (int pId in b.PIDs)
                {
                    // Writes each pId to the trace listeners and has no effect on the result.
                    Trace.WriteLine(pId);
                    output = output.Replace($"[&{pId}]", ltData.Segments[pId].AppliedText.GetMarkup());
                }
                markedUpText.Add(output);
            }
            return markedUpText;
        }

        /// <summary>
        /// Fills the same placeholders twice: once with each segment's own markup for the source,
        /// and once with its applied-text markup for the target. The pair is stored as an
        /// XliffTransUnit keyed by block Id, and Dictionary.Add throws on a repeated block Id.
        /// </summary>
        internal static Dictionary<string, XliffTransUnit> GetTranslatedXliffUnits(this LogiTransData ltData)
        {
            Dictionary<string, XliffTransUnit> trans_units = new Dictionary<string, XliffTransUnit>();
            foreach (Block b in ltData.Blocks)
            {
                string outSource = b.Data;
                string outTarg = b.Data;
                foreach (int pId in b.PIDs)
                {
                    outSource = outSource.Replace($"[&{pId}]", ltData.Segments[pId].GetMarkup());
                    outTarg = outTarg.Replace($"[&{pId}]", ltData.Segments[pId].AppliedText.GetMarkup());
                }
                trans_units.Add(b.Id, new XliffTransUnit(b.Id, outSource, outTarg, false));
            }
            return trans_units;
        }

        /// <summary>
        /// Keys results by block position starting at 0 and uses the applied text's plain Data
        /// rather than markup.
        /// </summary>
        internal static IdmlContent GetTranslatedInDesignContent(this LogiTransData ltData)
        {
            Dictionary<int, string> headerItems = new Dictionary<int, string>();
            int ndx = 0;
            foreach (Block b in ltData.Blocks)
            {
                // "<br>" in the block frame becomes Environment.NewLine before substitution, so a
                // "<br>" inside translated text is left as it is.
                string text = b.Data.Replace("<br>", Environment.NewLine);
                foreach (int pId in b.PIDs)
                {
                    text = text.Replace($"[&{pId}]", ltData.Segments[pId].AppliedText.Data);
                }
                headerItems.Add(ndx++, text);
            }
            return new IdmlContent(headerItems);
        }

        /// <summary>
        /// Same substitution as the InDesign variant, except that "&lt;br&gt;" becomes a vertical
        /// tab ("\v") and results form a list in block order.
        /// </summary>
        internal static IReadOnlyList<string> GetTranslatedPowerPointContent(this LogiTransData ltData)
        {
            List<string> translations = new List<string>();
            foreach (Block b in ltData.Blocks)
            {
                string text = b.Data.Replace("<br>", "\v");
                foreach (int pId in b.PIDs)
                {
                    text = text.Replace($"[&{pId}]", ltData.Segments[pId].AppliedText.Data);
                }
                translations.Add(text);
            }
            return translations;
        }

        internal static IReadOnlyList<string> GetTranslatedExcelContent(this LogiTransData ltData)
        {
            List<string> translations = new List<string>();
            foreach (Block b in ltData.Blocks)
            {
                // Because of the null-conditional, a null Data gives a null text, and a block with
                // no PIDs then adds null to the list.
                string text = b.Data?.Replace("<br>", Environment.NewLine);
                foreach (int pId in b.PIDs)
                {
                    text = text.Replace($"[&{pId}]", ltData.Segments[pId].AppliedText.Data);
                }
                translations.Add(text);
            }
            return translations;
        }

        /// <summary>
        /// Uses the LTX file's directory as the output directory and keeps the file open until the
        /// translation has been written.
        /// </summary>
        public static string CreateTranslation(string ltxPath)
        {
            using (FileStream fs = File.OpenRead(ltxPath))
            {
                return CreateTranslation(fs, Path.GetDirectoryName(ltxPath));
            }
        }

        /// <summary>
        /// The stream is not disposed here.
        /// </summary>
        public static string CreateTranslation(Stream ltDataStream, string outDir)
        {
            LogiTransData ltData = LogiTransData.LoadXml(ltDataStream);
            return CreateTranslation(ltData, outDir);
        }

        /// <summary>
        /// Word sources are rebuilt from the embedded source document through Aspose.Words; every
        /// other format goes to Parser.
        /// </summary>
        private static string CreateTranslation(LogiTransData ltData, string outDir)
        {
            switch (ltData.SourceFormat())
            {
                case SourceFormat.Word:
                    {
                        return ApplyTranslatedWordContent(ltData, outDir);
                    }
                default:
                    {
                        return ApplyTranslatedContent(ltData, outDir);
                    }
            }
        }

        private static string ApplyTranslatedWordContent(this LogiTransData ltxData, string outDir)
        {
            if (ltxData.SrcSegRules != null && ltxData.Version > 22015)   // .ltx files that are being reinserted in this block are those exported from LogiTerm and Term'Use
            {                                                             // after 6.1.3.22015, where the "<User>" element is unused and the source document is stored as binary within the
                ltxData.CheckSourceDoc(outDir);                           // LTX file.  In this case, a source document MUST be present in order to re-insert the translation. If not, we exit with error.
                Document sourceDoc = ltxData.GetSourceWordDoc();          // Now reconsitute the Word document from the binary input
                sourceDoc.ConvertToUserDoc(ltxData.SrcLang, (t, l) => Srx.Parse(t, ltxData.SrcSegRules), new List<Sentence>(), false, false, false);  // here we create the "User Document", which 
                                                                                                                                                        // is the baseline for translation re-insertion.
                                                                                                                                                        // NOTE THAT THE CREATION OF THE USER DOCUMENT MUST
                                                                                                                                                        // USE THE SAME LANGUAGE AND SRX RULES THAT WERE USED TO CREATE THE ORIGINAL .ltx FILE. The LogiTrans XML file
                                                                                                                                                        // stores these language and SRX's used. We retrieve these here and use them while processing the Word document.
                ltxData.ProcessTranslations(GetRunsForWord,(seg, runs) => WriteWordSegment(sourceDoc, seg, runs));   // this will fill in the user document with the new translations
                // Runs only after ProcessTranslations, whose writers look each segment up by
                // bookmark name.
                sourceDoc.CleanBookmarks();
                // TranslatedFileName keeps only the file name and inserts ".LT", so "report.docx"
                // is saved as "report.LT.docx" in outDir.
                string translatedFilePath = Path.Combine(outDir, ltxData.TranslatedFileName());
                sourceDoc.Save(translatedFilePath);
                return translatedFilePath;
            }
            else
            {
                throw new NotSupportedException("This method is not supported for LogiTrans XML files genetated from Word documents by LogiTerm 6.1.3.22015 or earlier. For such files, you must use the tools provided by the LogiTerm Toolbar for Word.");
            }
        }

        /// <summary>
        /// When blocks are present, the source bytes (embedded, or read from outDir by
        /// CheckSourceDoc) are streamed to Parser.CreateTranslatedDocument. When there are no
        /// blocks, Parser.ReinsertTranslation instead needs the user document and the source file
        /// to exist in outDir, and a FileNotFoundException is thrown if either is absent.
        /// </summary>
        private static string ApplyTranslatedContent(this LogiTransData ltxData, string outDir)
        {
            string translatedFilePath = Path.Combine(outDir, ltxData.TranslatedFileName());
            if (ltxData.Blocks.Count > 0)
            {
                ltxData.CheckSourceDoc(outDir);
                // The memory stream is disposed once Parser has written the translated file.
                using (Stream sourceDocStream = ltxData.GetSourceDocStream())
                {
                    Parser.CreateTranslatedDocument(sourceDocStream, translatedFilePath, ltxData);
                }
            }
            else
            {
                Parser.ReinsertTranslation(ltxData.CheckUserDocPath(outDir), ltxData.CheckSourcePath(outDir), translatedFilePath);
            }
            return translatedFilePath;
        }

        /// <summary>
        /// Calls writeSegment for each segment whose HasUserAppliedText is true, passing the runs
        /// that getRuns built from its applied text; all other segments leave the document
        /// untouched. The two callbacks carry the target document and the format-specific logic, so
        /// both Word routes share this loop.
        /// </summary>
        private static void ProcessTranslations(this LogiTransData ltxData, Func<AppliedText,IReadOnlyList<RunForWord>> getRuns, Action<Segment,IReadOnlyList<RunForWord>> writeSegment)
        {
            foreach (Segment seg in ltxData.Segments.Values)
            {
                if (seg.HasUserAppliedText())
                {
                    writeSegment(seg, getRuns(seg.AppliedText));
                }
            }
        }

        /// <summary>
        /// Wraps SourceDocBin in a new MemoryStream that the caller disposes; both callers run
        /// CheckSourceDoc first so the bytes are present.
        /// </summary>
        private static Stream GetSourceDocStream(this LogiTransData ltxData)
        {
            MemoryStream ms = new MemoryStream(ltxData.SourceDocBin);
            return ms;
        }
        /// <summary>
        /// Loads the source bytes as an Aspose.Words Document; the stream is disposed once the
        /// constructor returns.
        /// </summary>
        private static Document GetSourceWordDoc(this LogiTransData ltxData)
        {
            using (Stream docxStream = ltxData.GetSourceDocStream())
            {
                return new Document(docxStream);
            }
        }
        /// <summary>
        /// Same as GetSourceWordDoc but reads UserDocBin, which Reinsert checks for null before
        /// calling.
        /// </summary>
        private static Document GetUserDoc(this LogiTransData ltxData)
        {
            using (MemoryStream docxStream = new MemoryStream(ltxData.UserDocBin))
            {
                return new Document(docxStream);
            }
        }

        /// <summary>
        /// Removes every bookmark whose name starts with "lt_pId" across the whole document range.
        /// </summary>
        private static void CleanBookmarks(this Document userDoc)
        {
            foreach (Bookmark b in userDoc.Range.Bookmarks.Where(b => b.Name.StartsWith("lt_pId")))
            {
                userDoc.Range.Bookmarks.Remove(b);
            }
        }

        /// <summary>
        /// Example: a SourceFilePath of "C:\in\deck.pptx" gives "deck.LT.pptx"; the directory is
        /// dropped.
        /// </summary>
        internal static string TranslatedFileName(this LogiTransData ltData)
        {
            return $"{Path.GetFileNameWithoutExtension(ltData.SourceFilePath)}.LT{Path.GetExtension(ltData.SourceFilePath)}";
        }

        /// <summary>
        /// Expects a copy of the source file, under its own file name, in outDir and returns that
        /// path.
        /// </summary>
        private static string CheckSourcePath(this LogiTransData ltxData, string outDir)
        {
            string sourcePath = Path.Combine(outDir, Path.GetFileName(ltxData.SourceFilePath));
            if (File.Exists(sourcePath))
            {
                return sourcePath;
            }
            else
            {
                throw new FileNotFoundException($"The file {sourcePath} is required for this operation.");
            }
        }
        /// <summary>
        /// The path is DocName plus UserDocExtension inside outDir, and the exception carries that
        /// path as its FileName.
        /// </summary>
        private static string CheckUserDocPath(this LogiTransData ltxData, string outDir)
        {
            string userDocPath = Path.Combine(outDir, $"{ltxData.DocName()}{ltxData.UserDocExtension()}");
            if (File.Exists(userDocPath))
            {
                return userDocPath;
            }
            else
            {
                throw new FileNotFoundException($"For LogiTrans XML files generated by LogiTerm 6.1.3.22010 or earlier, the accompanying LogiTrans Document file ({userDocPath}) is required for this operation.", userDocPath);
            }
        }
        /// <summary>
        /// Does nothing when SourceDocBin already holds bytes. Otherwise it reads the file with the
        /// source's name from outDir into SourceDocBin, which changes ltxData so that later
        /// GetSourceDocStream calls see those bytes. If that file is missing, it throws.
        /// </summary>
        private static void CheckSourceDoc(this LogiTransData ltxData, string outDir)
        {
            if (ltxData.SourceDocBin == null || ltxData.SourceDocBin.Length == 0)
            {
                string filePath = Path.GetFileName(ltxData.SourceFilePath);
                string origFileLoc = Path.Combine(outDir, filePath);   // we expect to find in the output directory either native source file (if input was a Word, InDesign, or Excel doc by user), or extracted source doc (if input was a PowerPoint file)
                if (File.Exists(origFileLoc))
                {
                    ltxData.SourceDocBin = File.ReadAllBytes(origFileLoc);
                }
                else
                {
                    throw new Exception($"The contents of {filePath} are required to create a translated copy. These contents were not found in the <SourceDocument> element of the submitted LogiTrans XML Document nor was the file {filePath} found in {outDir}.");
                }
            }
        }

        /// <summary>
        /// Writes the result next to the LTX file.
        /// </summary>
        public static string Reinsert(string ltxPath)
        {
            return Reinsert(ltxPath, Path.GetDirectoryName(ltxPath));
        }

        /// <summary>
        /// The LTX file is read and closed before any document work starts.
        /// </summary>
        public static string Reinsert(string ltxPath, string outDir)
        {
            LogiTransData ltxData;
            using(FileStream fs = File.OpenRead(ltxPath))
            {
                ltxData = LogiTransData.LoadXml(fs);
            }
            return Reinsert(ltxData, outDir);
        }

        public static string Reinsert(Stream ltxStream, string outDir)
        {
            return Reinsert(LogiTransData.LoadXml(ltxStream), outDir);
        }

        /// <summary>
        /// Requires the embedded user document. For non-Word sources it also requires embedded
        /// source bytes, and unlike CheckSourceDoc it does not fall back to a file in outDir. The
        /// callbacks chosen below decide how each segment's applied text becomes runs and where
        /// they are written. The output name is built in the same way as TranslatedFileName.
        /// </summary>
        internal static string Reinsert(LogiTransData ltxData, string outDir)
        {
            Document userDoc;
            if (ltxData.UserDocBin != null)
            {
                userDoc = ltxData.GetUserDoc();
            }
            else
            {
                throw new Exception("UserDoc data not found.");
            }

            SourceFormat srcfm = ltxData.SourceFormat();
            if (srcfm != SourceFormat.Word)
            {
                if (ltxData.SourceDocBin == null || ltxData.SourceDocBin.Length == 0)
                {
                    throw new Exception("Original document data not found");
                }
            }
            Func<AppliedText, IReadOnlyList<RunForWord>> getRunsForAppliedText;
            Action<Segment, IReadOnlyList<RunForWord>> writeSegment;
            // Tagged sources write escaped text and raw tags at the segment's bookmark. Word
            // sources get formatted runs, and any other format gets one unformatted run holding
            // the applied text's plain Data.
            if (srcfm == SourceFormat.Tagged)
            {
                getRunsForAppliedText = GetTaggedTextRunsForWord;
                writeSegment = (seg, runs) => WriteTaggedTextSegment(userDoc, seg.PId.FormatBookmarkName(), runs);
            }
            else
            {
                writeSegment = (seg, runs) => WriteWordSegment(userDoc, seg, runs);
                if (srcfm == SourceFormat.Word)
                {
                    getRunsForAppliedText = GetRunsForWord;
                }
                else
                {
                    getRunsForAppliedText = a => new[] { CreateWordNoFormatSentence(a.Data) };
                }
            }
            ltxData.ProcessTranslations(getRunsForAppliedText, writeSegment);

            string fileName = Path.GetFileNameWithoutExtension(ltxData.SourceFilePath);
            string userDocPath = Path.Combine(outDir, $"{fileName}.LT{Path.GetExtension(ltxData.SourceFilePath)}");
            // For Word, the output is the edited user document itself. Other formats need Parser
            // to carry the translation from that Word file back into the native source format.
            if (srcfm == SourceFormat.Word)
            {
                userDoc.Save(userDocPath);
            }
            else
            {
                // For non-Word formats, both inputs to the Parser, and the LTX beside the user
                // document (where the PO reader reads its LogiTrans data), are written to the temp
                // folder under fixed names and deleted after the final file is produced.
                string userWordDocPath = Path.Combine(Path.GetTempPath(), $"{fileName}.LT.docx");
                string sourceDocPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(ltxData.SourceFilePath));
                userDoc.Save(userWordDocPath);
                File.WriteAllBytes(sourceDocPath, ltxData.SourceDocBin);
                // ChangeExtension turns "report.LT.docx" into "report.LT.xml", the same path that
                // is deleted below.
                ltxData.SaveXml(Path.ChangeExtension(userWordDocPath, ".xml"));
                Parser.ReinsertTranslation(userWordDocPath, sourceDocPath, userDocPath);
                File.Delete(userWordDocPath);
                File.Delete(Path.ChangeExtension(userWordDocPath, ".xml"));
                File.Delete(sourceDocPath);
            }
            return userDocPath;
        }

        /// <summary>
        /// Parse reports plain-text pieces and markup tags in order. Text goes through
        /// ToSafeXmlString and is flagged for insertion without further encoding, tags are kept
        /// verbatim, and a tag starting with "&lt;!--" is flagged as a comment.
        /// </summary>
        internal static IReadOnlyList<RunForWord> GetTaggedTextRunsForWord(AppliedText appliedText)
        {
            List<RunForWord> runsForWord = new List<RunForWord>();
            appliedText.Parse(s => runsForWord.Add(CreateTextRun(s)), m => runsForWord.Add(CreateTagRun(m.Tag, m.Tag.StartsWith("<!--"))));
            return runsForWord;
        }

        /// <summary>
        /// Without spans, returns one unformatted run. Otherwise it walks GetStyleMap, whose keys
        /// are character offsets into Data, and emits the text between offsets under the flags
        /// active at that point. formats is a running bitmask that start markers switch on and end
        /// markers switch off. Footnote and endnote bodies collect on a pushed list and become
        /// children of a Hyperlink-format run carrying the span Id, which WriteAllRuns later
        /// matches to preserved nodes.
        /// </summary>
        internal static IReadOnlyList<RunForWord> GetRunsForWord(AppliedText appliedText)
        {
            if (appliedText.Spans.Count == 0)
            {
                return new[] { CreateWordNoFormatSentence(appliedText.Data) };
            }
            // The stack starts with one root list, and runs always go to the list on top, so text
            // inside a note lands among that note's children.
            Stack<List<RunForWord>> runStack = new Stack<List<RunForWord>>(new[] { new List<RunForWord>() });
            TextFormat formats = 0;
            void ProcessStartMarker(StyleMarker mark)
            {
                switch (mark.Span.Style)
                {
                    case SpanStyle.Bold:
                        formats |= TextFormat.Bold;
                        break;
                    case SpanStyle.Italic:
                        formats |= TextFormat.Italic;
                        break;
                    case SpanStyle.Underline:
                        formats |= TextFormat.Underline;
                        break;
                    case SpanStyle.Strikeout:
                        formats |= TextFormat.Strikeout;
                        break;
                    case SpanStyle.Subscript:
                        formats |= TextFormat.Subscript;
                        break;
                    case SpanStyle.Superscript:
                        formats |= TextFormat.Superscript;
                        break;
                    // A note reference adds a childless superscript run with the span Id at the
                    // current level. It has no end counterpart, so an end marker for it throws.
                    case SpanStyle.FootnoteRef:
                    case SpanStyle.Endnoteref:
                        runStack.Peek().Add(CreateWordNoteRef(mark.Span.Id));
                        break;
                    // Opening a note body pushes a fresh list; the matching end marker pops it and
                    // wraps it.
                    case SpanStyle.Endnote:
                    case SpanStyle.Footnote:
                        runStack.Push(new List<RunForWord>());
                        break;
                }
            }
            void ProcessEndMarker(StyleMarker mark)
            {
                switch (mark.Span.Style)
                {
                    case SpanStyle.Bold:
                        formats &= ~TextFormat.Bold;
                        break;
                    case SpanStyle.Italic:
                        formats &= ~TextFormat.Italic;
                        break;
                    case SpanStyle.Underline:
                        formats &= ~TextFormat.Underline;
                        break;
                    case SpanStyle.Strikeout:
                        formats &= ~TextFormat.Strikeout;
                        break;
                    case SpanStyle.Subscript:
                        formats &= ~TextFormat.Subscript;
                        break;
                    case SpanStyle.Superscript:
                        formats &= ~TextFormat.Superscript;
                        break;
                    case SpanStyle.FootnoteRef:
                    case SpanStyle.Endnoteref:
                        throw new Exception("Bad programmer!!!");
                    case SpanStyle.Endnote:
                    case SpanStyle.Footnote:
                        // Pop comes before Peek so that the note's runs are placed inside the run
                        // added to the enclosing list.
                        List<RunForWord> runsAsChildren = runStack.Pop();
                        runStack.Peek().Add(CreateWordHyperlink(runsAsChildren, mark.Span.Id));
                        break;
                }
            }
            // Example: Data "Hello world" with Bold over 6..11. Offset 6 emits "Hello "
            // unformatted and then sets Bold. Offset 11 emits "world" in bold and then clears
            // Bold. prev ends at 11, equal to the length, so no tail run is added.
            int prev = 0;
            IDictionary<int, List<StyleMarker>> styleMap = appliedText.GetStyleMap();
            foreach (int loc in styleMap.Keys)
            {
                // Text is emitted only when the offset has moved past prev, so several markers at
                // one offset produce no empty runs.
                if (prev < loc)
                {
                    // Underline is carried twice: as a flag in Format and as Underline.Single or
                    // Underline.None.
                    runStack.Peek().Add(CreateWordText(appliedText.Data.Substring(prev, loc - prev), formats, formats.HasFlag(TextFormat.Underline) ? Aspose.Words.Underline.Single : Aspose.Words.Underline.None));
                }
                foreach (StyleMarker mark in styleMap[loc])
                {
                    if (!mark.IsEndMarker)
                    {
                        ProcessStartMarker(mark);
                    }
                    else
                    {
                        ProcessEndMarker(mark);
                    }
                    prev = loc;
                }
            }
            // Any text after the last marker is emitted under whichever formats are still on.
            if (prev < appliedText.Data.Length)
            {
                runStack.Peek().Add(CreateWordText(appliedText.Data.Substring(prev, appliedText.Data.Length - prev), formats, formats.HasFlag(TextFormat.Underline) ? Aspose.Words.Underline.Single: Aspose.Words.Underline.None));
            }
            // A note start without its end leaves extra lists on the stack, and this throws rather
            // than dropping that text.
            if (runStack.Count > 1)
            {
                throw new Exception("Bad programmer!!!");
            }
            return runStack.Pop();
        }

        /// <summary>
        /// Text is escaped here and marked so it is not encoded again when written.
        /// </summary>
        private static RunForWord CreateTextRun(string text)
        {
            return new RunForWord() { Text = TaggedTextParser.ToSafeXmlString(text), Format = TextFormat.TagFormatTextNoEncode };
        }
        private static RunForWord CreateTagRun(string text, bool isComment)
        {
            // Tags keep their text verbatim; only the flag differs between comments and other
            // tags.
            return new RunForWord() { Text = text, Format = isComment ? TextFormat.TagFormatTextIsComment : TextFormat.TagFormatTag };
        }
        private static RunForWord CreateWordNoFormatSentence(string text)
        {
            return new RunForWord() { Text = text, Format = TextFormat.NoFormat };
        }
        private static RunForWord CreateWordText(string text, TextFormat format, Aspose.Words.Underline underline)
        {
            return new RunForWord { Text = text, Format = format, Underline = underline };
        }
        private static RunForWord CreateWordNoteRef(int id)
        {
            // A childless superscript run that stands for a note reference, identified by its span
            // Id.
            return new RunForWord { Children = new RunForWord[0], Format = TextFormat.Superscript, SpanId = id };
        }
        private static RunForWord CreateWordHyperlink(IReadOnlyList<RunForWord> children, int id)
        {
            // A span run whose children are the note body; its SpanId links it to preserved nodes
            // in WriteAllRuns.
            return new RunForWord { Children = children, Format = TextFormat.Hyperlink, SpanId = id };
        }

        /// <summary>
        /// Each run is inserted directly after the previous one, starting at the named bookmark's
        /// start. Every sibling still left between the last inserted node and the bookmark end,
        /// which is the old content, is then removed. Runs of any other format are skipped. With no
        /// runs, all old content is cleared.
        /// </summary>
        private static void WriteTaggedTextSegment(Document userDoc, string bmkName, IReadOnlyList<RunForWord> runs)
        {
            Bookmark b = userDoc.Range.Bookmarks[bmkName];
            Node currNode = b.BookmarkStart;
            foreach (RunForWord r in runs)
            {
                if (r.Format == TextFormat.TagFormatTextNoEncode)
                {
                    currNode = currNode.ParentNode.InsertAfter(r.ToAsposeTextRun(userDoc), currNode);
                }
                else if (r.Format == TextFormat.TagFormatTag)
                {
                    currNode = currNode.ParentNode.InsertAfter(r.ToAsposeTagRun(userDoc, false), currNode);
                }
                else if (r.Format == TextFormat.TagFormatTextIsComment)
                {
                    currNode = currNode.ParentNode.InsertAfter(r.ToAsposeTagRun(userDoc, true), currNode);
                }
            }
            while (b.BookmarkEnd.PreviousSibling != currNode)
            {
                b.BookmarkEnd.PreviousSibling.Remove();
            }
        }

        /// <summary>
        /// Finds the segment by its bookmark and splits out the field spans of the source segment,
        /// which decide whether preserved nodes are needed.
        /// </summary>
        private static void WriteWordSegment(Document userDoc, Segment seg, IReadOnlyList<RunForWord> runs)
        {
            Bookmark b = userDoc.Range.Bookmarks[seg.PId.FormatBookmarkName()];
            List<FormatSpan> fieldSpans = new List<FormatSpan>();
            foreach(FormatSpan fs in seg.Spans)
            {
                if(fs.Style.IsField())
                {
                    fieldSpans.Add(fs);
                }
            }
            if (fieldSpans.Count == 0)
            {
                // Without fields, a single run overwrites the text of the first run after the
                // bookmark start, so that run's formatting is kept. Several runs are inserted as
                // new runs, and an empty list inserts nothing. Either way, every old node up to
                // the bookmark end is then removed.
                Node lastNode;
                if (runs.Count == 1)
                {
                    // The single-run shortcut throws if the node right after the bookmark start is
                    // not a Run.
                    if (b.BookmarkStart.NextSibling is Run r)
                    {
                        r.Text = runs[0].Text;
                        lastNode = r;
                    }
                    else
                    {
                        throw new Exception("Bad programmer!!!");
                    }
                }
                else
                {
                    Node prevNode = b.BookmarkStart;
                    foreach (RunForWord t in runs)
                    {
                        Run r = t.ToAsposeWordRun(userDoc);
                        prevNode = prevNode.ParentNode.InsertAfter(r, prevNode);
                    }
                    lastNode = prevNode;
                }
                while (b.BookmarkEnd.PreviousSibling != lastNode)
                {
                    b.BookmarkEnd.PreviousSibling.Remove();
                }
            }
            else
            {
                // With fields, preserved fields and footnotes are reused by WriteAllRuns. Nodes
                // that no longer fit are moved into a leftover bookmark that sits right after the
                // segment.
                var pNodes = GetNodesToPreserve(userDoc, b, seg, fieldSpans);
                Node lastNode  = WriteAllRuns(userDoc, b.BookmarkStart, runs, pNodes);
                List<Node> leftoverNodes = new List<Node>();
                // Nodes are collected before any are moved, because InsertAfter takes a node out
                // of its current position, which would break this NextSibling walk.
                for (Node stragglerNode = lastNode.NextSibling; stragglerNode != b.BookmarkEnd; stragglerNode = stragglerNode.NextSibling)
                {
                    leftoverNodes.Add(stragglerNode);
                }
                if (leftoverNodes.Count > 0)
                {
                    string leftoverBmName = b.Name.GetLeftoverBookmarkName();
                    Bookmark lob = userDoc.Range.Bookmarks[leftoverBmName];
                    // When no leftover bookmark exists, one is created right after the segment's
                    // bookmark end and the nodes are moved inside it in order. Otherwise they are
                    // moved to just after its start, ahead of what it already holds.
                    if (lob == null)
                    {
                        Node spaceMaintainer = b.BookmarkEnd.ParentNode.InsertAfter(new BookmarkStart(userDoc, leftoverBmName), b.BookmarkEnd);
                        foreach (Node loneWolf in leftoverNodes)
                        {
                            spaceMaintainer = spaceMaintainer.ParentNode.InsertAfter(loneWolf, spaceMaintainer);
                        }
                        spaceMaintainer.ParentNode.InsertAfter(new BookmarkEnd(userDoc, leftoverBmName), spaceMaintainer);
                    }
                    else
                    {
                        Node leftoverNode = lob.BookmarkStart;
                        foreach (Node loneWolf in leftoverNodes)
                        {
                            leftoverNode = leftoverNode.ParentNode.InsertAfter(loneWolf, leftoverNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the segment bookmark and deletes its text runs, since WriteAllRuns writes
        /// replacements. It returns the matched field and footnote nodes keyed by span Id. When the
        /// applied text has more field spans than the source segment, the extra span Ids are
        /// matched, in order, against nodes inside the leftover bookmark, which must already exist
        /// or this throws.
        /// </summary>
        private static Dictionary<int, List<Node>> GetNodesToPreserve(Document userDoc, Bookmark b, Segment seg, IReadOnlyList<FormatSpan> oldFieldSpans)
        {
            SegmentNodesToPreserve currSegNodes = new SegmentNodesToPreserve(oldFieldSpans);
            GetPreserveNodesRecursive(currSegNodes, b.BookmarkStart, b.BookmarkEnd);
            foreach (Node n in currSegNodes.TextRuns)
            {
                n.Remove();
            }
            var pNodes = currSegNodes.MatchedNodes;
            if (seg.AppliedText.FieldSpans.Count > oldFieldSpans.Count)
            {
                // now preserve any field spans that were created by the translator.
                Bookmark leftoverBM = userDoc.Range.Bookmarks[b.Name.GetLeftoverBookmarkName()];
                if(leftoverBM == null)
                {
                    throw new Exception("Bad programmer!!!");
                }
                // Ids that appear among the segment's own field spans are excluded, leaving only
                // spans that exist in the applied text alone.
                HashSet<int> oldFsIds = new HashSet<int>();
                foreach(FormatSpan fs in oldFieldSpans)
                {
                    oldFsIds.Add(fs.Id);
                }
                List<FormatSpan> leftoverFieldSpans = new List<FormatSpan>();
                foreach(FormatSpan fs in seg.AppliedText.FieldSpans)    // These are all the field Spans as they were created by the first top half of the reinsertion process
                {
                    if(!oldFsIds.Contains(fs.Id))
                    {
                        leftoverFieldSpans.Add(fs);
                    }
                }
                var leftoverSegNodes = new SegmentNodesToPreserve(leftoverFieldSpans);
                GetPreserveNodesRecursive(leftoverSegNodes, leftoverBM.BookmarkStart, leftoverBM.BookmarkEnd);
                foreach(int id in leftoverSegNodes.MatchedNodes.Keys)
                {
                    // Dictionary.Add throws if an Id was already matched inside the segment.
                    pNodes.Add(id, leftoverSegNodes.MatchedNodes[id]);
                }
                // The leftover bookmark is deleted only when nothing lies between its start and
                // end.
                if (leftoverBM.BookmarkStart.NextSibling == leftoverBM.BookmarkEnd)
                {
                    leftoverBM.Remove();
                }
            }
            return pNodes;
        }

        /// <summary>
        /// Walks the siblings strictly between start and end and classifies each one. For a field,
        /// it records the field's nodes, then recurses from the separator (or from the start when
        /// there is none) to the end, so result runs are removed and nested fields are matched in
        /// document order. It then jumps to the field end so the loop resumes after it. "_GoBack"
        /// bookmark nodes are skipped and not recorded.
        /// </summary>
        private static void GetPreserveNodesRecursive(SegmentNodesToPreserve pNodes, Node start, Node end)
        {
            for (Node n = start.NextSibling; n != end; n = n.NextSibling)
            {
                switch (n.NodeType)
                {
                    case NodeType.Run:
                        pNodes.TextRuns.Add(n);
                        break;
                    case NodeType.Footnote:
                        pNodes.AddFootnote(n);
                        break;
                    case NodeType.FieldStart:
                        Field f = ((FieldChar)n).GetField();
                        pNodes.AddField(f);
                        GetPreserveNodesRecursive(pNodes, f.Separator ?? f.Start, f.End);
                        n = f.End; // Include the whole of the field in the preserved nodes
                        break;
                    case NodeType.BookmarkStart:
                        BookmarkStart bs = (n as BookmarkStart);
                        if (bs.Name == "_GoBack")
                        {
                            continue;
                        }
                        pNodes.AddMysteryNode(bs);
                        break;
                    case NodeType.BookmarkEnd:
                        BookmarkEnd be = (n as BookmarkEnd);
                        if (be.Name == "_GoBack")
                        {
                            continue;
                        }
                        pNodes.AddMysteryNode(be);
                        break;
                    default:
                        pNodes.AddMysteryNode(n);
                        break;
                }
            }
        }
        /// <summary>
        /// Rebuilds content after start and returns the last node inserted, so callers and the
        /// recursion can chain from it. Span runs take their preserved nodes from pNodes by SpanId,
        /// and a missing Id makes the Dictionary indexer throw KeyNotFoundException. Any other run
        /// becomes a new Aspose Run.
        /// </summary>
        private static Node WriteAllRuns(Document userDoc, Node start, IEnumerable<RunForWord> runs, Dictionary<int, List<Node>> pNodes)
        {
            Node prevNode = start;
            foreach (RunForWord r in runs)
            {
                if (r.IsSpan)
                {
                    List<Node> nodesAtCurrSpan = pNodes[r.SpanId];
                    // A footnote is reinserted whole, and its run's children are not written.
                    if (nodesAtCurrSpan[0] is Footnote)
                    {
                        prevNode = prevNode.ParentNode.InsertAfter(nodesAtCurrSpan[0], prevNode);
                    }
                    else
                    {
                        // For a field list [start, code run, separator, end] with Count 4, i goes
                        // from 0 to 2. The child runs then become the new field result, and index
                        // 3, the end, closes it.
                        for (int i = 0; i < nodesAtCurrSpan.Count - 1; i++)
                        {
                            prevNode = prevNode.ParentNode.InsertAfter(nodesAtCurrSpan[i], prevNode);
                        }
                        prevNode = WriteAllRuns(userDoc, prevNode, r.Children, pNodes);
                        prevNode = prevNode.ParentNode.InsertAfter(nodesAtCurrSpan[nodesAtCurrSpan.Count - 1], prevNode);
                    }
                }
                else
                {
                    Run r2 = r.ToAsposeWordRun(userDoc);
                    prevNode = prevNode.ParentNode.InsertAfter(r2, prevNode);
                }
            }
            return prevNode;
        }
    }
}
