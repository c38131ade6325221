/*
 * Reads Word documents through Aspose.Words and either emits their cleaned text line by line,
 * dumps their node tree, or turns them into user documents whose sentences are bookmarked in
 * place. Each path opens a Document and hands it to a DocumentParsingVisitor configured by a
 * WordDocParsing preset, and text chunks pass through the shared WordTextCleaner. For user
 * documents, the visitor calls back into UserDocBuilder, which first gathers runs and field or
 * footnote markers, each positioned in the text being built, and then has MarkSegments split that
 * text with the caller's segmentation method. HandleSegment maps each segment back to its runs,
 * builds a Sentence with field and format spans, and wraps it in bookmarks, closing and reopening
 * fields that cross its edges. The run and marker lists are per-paragraph state: they must be
 * filled before MarkSegments runs, and MarkSegments empties them.
 */
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Fields;
using Aspose.Words.Markup;
using Aspose.Words.Notes;

namespace Dorvevex.ContentParsing
{
    /// <summary>
    /// The static entry points open a document with Aspose.Words and pass it to a
    /// DocumentParsingVisitor. Derived builders such as UserDocBuilder supply their own options
    /// through the protected constructor.
    /// </summary>
    public class WordDocParser
    {
        // Class constructor -------------------------------------------------
        static WordDocParser()
        {
            // A static constructor runs once, before any static member or instance of the class is
            // used, so the license is granted before any Document below is opened. SetLicense is
            // passed as a delegate for TxBase.GrantAsposeLicense to call.
            TxBase.GrantAsposeLicense(new License().SetLicense);
        }

        // Inheritance constructor --------------------------------------
        protected WordDocParser(WordDocParsing options)
        {
            // The options are kept in _opt so that derived builders such as UserDocBuilder can
            // hand them to the visitor.
            _opt = options;
        }

        // Public methods 

        public static void ExtractText(string srcDocPath, string txtPath, bool doComments = false, bool doFieldData = false)
        {
            // The writer is disposed when parsing returns or throws, which flushes every line
            // ParseText produced; each handled piece becomes one line of the output file.
            using (var writer = new StreamWriter(txtPath))
                ParseText(srcDocPath, t => writer.WriteLine(t), doComments, doFieldData);
        }

        /// <summary>
        /// Loads the document from a path. doComments feeds both the Simplify call and the LtText
        /// preset, while doFieldData only reaches the preset.
        /// </summary>
        public static void ParseText(string srcDocPath, Action<string> handleText, bool doComments = false, bool doFieldData = false)
        {
            var userDoc = new Document(srcDocPath);
            userDoc.Unprotect();
            userDoc.Simplify(!doComments);
            ParseText(userDoc, WordDocParsing.LtText(doComments, doFieldData), handleText);
        }

        /// <summary>
        /// Each chunk of text the visitor reports is cleaned and then split on '\v'. The cleaner
        /// has no case for '\v' and copies it through, so a chunk 'a\vb' reaches handleText as 'a'
        /// and then 'b', and a chunk ending in '\v' also yields a trailing empty string. With a
        /// null handleText the visit still runs but nothing is passed on.
        /// </summary>
        internal static void ParseText(Document userDoc, WordDocParsing options, Action<string> handleText)
        {
            userDoc.AcceptDocLevelVisitor(new DocumentParsingVisitor(t =>
            {
                foreach (string line in TextCleaner.Word.Clean(t).Split('\v'))
                    handleText?.Invoke(line);
            }, options));
        }

        /// <summary>
        /// Dumps the node tree below parentNode to outputFile, echoing string lines to the trace.
        /// The file is closed only after the whole traversal has finished.
        /// </summary>
        private static void TraverseAllNodes(string outputFile, CompositeNode parentNode)
        {
            var output = new TraceAndTextWrtiter(outputFile);
            TraverseAllNodes(output, parentNode);
            output.Close();
        }

        /// <summary>
        /// Writes one pseudo-XML element per child node in sibling order. Bookmarks add their name,
        /// field characters their field type, structured document tags their sdt type and headers
        /// or footers their header-footer type. A Run prints its text in braces on a line of its
        /// own. A composite node with children recurses with one more tab of indent, and any other
        /// node closes as '/&gt;'. A paragraph holding one run 'Hi' prints its tag, the Run tag,
        /// '{Hi}' and the closing tags, each inner level indented by a tab.
        /// </summary>
        private static void TraverseAllNodes(TextWriter output, CompositeNode parentNode, string prefix = "")
        {
            for (var node = parentNode.FirstChild; node != null; node = node.NextSibling) {
                output.Write(prefix + '<' + Node.NodeTypeToString(node.NodeType));
                switch (node.NodeType) {
                    case NodeType.BookmarkEnd:
                        output.Write(" name=" + '"' + ((BookmarkEnd) node).Name + '"');
                        break;
                    case NodeType.BookmarkStart:
                        output.Write(" name=" + '"' + ((BookmarkStart) node).Name + '"');
                        break;
                    case NodeType.FieldStart:
                        output.Write(" type=" + '"' + ((FieldChar) node).FieldType.ToString() + '"');
                        break;
                    case NodeType.FieldSeparator:
                        output.Write(" type=" + '"' + ((FieldChar) node).FieldType.ToString() + '"');
                        break;
                    case NodeType.FieldEnd:
                        output.Write(" type=" + '"' + ((FieldChar) node).FieldType.ToString() + '"');
                        break;
                    case NodeType.StructuredDocumentTag:
                        output.Write(" sdtType=" + '"' + ((StructuredDocumentTag) node).SdtType.ToString() + '"');
                        break;
                    case NodeType.HeaderFooter:
                        output.Write(" type=" + '"' + ((HeaderFooter) node).HeaderFooterType.ToString() + '"');
                        break;
                }
                // Run is tested first, so its text is printed in braces instead of any child
                // listing.
                if (node.NodeType == NodeType.Run) {
                    output.WriteLine('>');
                    output.WriteLine(prefix + '{' + ((Run) node).Text + '}');
                    output.WriteLine(prefix + "</" + Node.NodeTypeToString(node.NodeType) + '>');
                }
                else if (node.IsComposite && ((CompositeNode) node).Count > 0) {
                    output.WriteLine('>');
                    var composite = (CompositeNode)node;
                    TraverseAllNodes(output, composite, prefix + '\t');
                    output.WriteLine(prefix + "</" + Node.NodeTypeToString(node.NodeType) + '>');
                }
                else {
                    output.WriteLine(" />");
                }
            }
        }

        // Class methods 

        public static Document CreateUserDoc(string srcDocPath,
                                             Language lang,
                                             Func<string, Language, string[]> segmentMethod,
                                             IList<Sentence> sentences,
                                             IList<Block> blocks,
                                             bool doComments = false,
                                             bool doFieldData = false,
                                             bool keepDocProtection = false)
        {
            // ConvertToUserDoc changes the document in place and fills sentences. Afterwards, one
            // Block named by the source path lists the sentence ordinals.
            var userDoc = new Document(srcDocPath);
            userDoc.ConvertToUserDoc(lang, segmentMethod, sentences, doComments, doFieldData, keepDocProtection);
            int pId = 0;
            // PIDs counts from 0 over every item in sentences, so three sentences give 0, 1 and 2.
            // The counter advances inside Select as the List constructor enumerates it, and items
            // already in the list before the call are counted too.
            blocks.Add(new Block() { Id = srcDocPath, PIDs = new List<int>(sentences.Select(s => pId++)) });
            return userDoc;
        }

        /// <summary>
        /// Builds LtUserDoc options from the flags and runs a fresh UserDocBuilder over doc. The
        /// builder appends one Sentence per non-whitespace segment to sentences and bookmarks each
        /// one in doc.
        /// </summary>
        internal static void LoadUserDoc(Document doc,
                                         Language lang,
                                         Func<string, Language, string[]> segmentMethod,
                                         IList<Sentence> sentences,
                                         bool doComments = false,
                                         bool doFieldData = false,
                                         bool isProtectedForm = false)
        {
            var builder = new UserDocBuilder(WordDocParsing.LtUserDoc(doComments, doFieldData, isProtectedForm));
            builder.ParseUserDoc(doc, lang, segmentMethod, sentences);
        }

        /// <summary>
        /// Loads the terminology document, unprotects it, simplifies it with true and streams its
        /// text lines to writer under the options the caller passes in.
        /// </summary>
        internal static void ExtractClassicTerminology(string termDocPath, TextWriter writer, WordDocParsing opt)
        {
            Document termDoc = new Document(termDocPath);
            termDoc.Unprotect();
            termDoc.Simplify(true);
            ParseText(termDoc, opt, t => writer.WriteLine(t));
        }

        /// <summary>
        /// Splits a run at position. The original run keeps the first position characters, and a
        /// deep clone with the same formatting holds the rest and is inserted right after it in the
        /// same parent. For text 'Hello world' and position 5, the run keeps 'Hello' and the
        /// returned run holds ' world'. position must lie between 0 and the text length, or
        /// Substring throws, and the run must have a parent node.
        /// </summary>
        public static Run SplitRun(Run run, int position)
        {
            Run afterRun = (Run)run.Clone(true);
            afterRun.Text = run.Text.Substring(position);
            run.Text = run.Text.Substring(0, position);
            run.ParentNode.InsertAfter(afterRun, run);
            return afterRun;
        }

        /// <summary>
        /// Produces a raw node dump. Revisions are accepted and tracking is turned off so the tree
        /// shows the final text, and runs with identical formatting are joined so each Run line
        /// covers as much text as possible before TraverseAllNodes writes outPath.
        /// </summary>
        public static void ExtractRaw(string docPath, string outPath)
        {
            var doc = new Document(docPath);
            doc.Unprotect();
            doc.AcceptAllRevisions();
            doc.TrackRevisions = false;
            doc.JoinRunsWithSameFormatting();
            TraverseAllNodes(outPath, doc);
        }
        // Inheritance methods ------------------------------------------

        protected WordDocParsing _opt;

        /// <summary>
        /// Option set handed to DocumentParsingVisitor. Being a struct, it is copied on assignment,
        /// so a builder's _opt is its own copy. The two ClassicTerminology presets set only three
        /// members, and every other flag keeps its default of false.
        /// </summary>
        protected internal struct WordDocParsing
        {
            // If a new array of segments would otherwise have empty lines
            // between segments (the lines containing, perhaps, only tabs or
            // spaces), suppress them.
            public bool SuppressEmptyLines { get; set; }

            // Treatment of headers and footers.
            public SectionTreatment HeaderFooterTreatment { get; set; }

            // Treatment of shapes.
            public SectionTreatment ShapeTreatment { get; set; }

            // Output note text or mark boundaries around note references,
            // if the document contains any.
            public bool MarkNotes { get; set; }
            public bool OutputNotes { get; set; }

            // Output field data, if a field is found.  This adds delimiters
            // between discreet text boundaries. Note that it is not yet clear
            // what the semantics of segmenting fields should be.
            public bool MarkFieldBoundaries { get; set; }
            public bool OutputFieldData { get; set; }

            // Output comments or mark comment boundaries, if the document
            // contains any.
            public bool MarkCommentBoundaries { get; set; }
            public bool OutputComments { get; set; }

            /// <summary>
            /// Filled from the isProtectedForm argument of LtUserDoc and LtText; both
            /// ClassicTerminology presets leave it false.
            /// </summary>
            public bool IsProtectedForm { get; set; }

            /// <summary>
            /// Preset for building the user document: field boundaries and notes are always marked,
            /// comments and field data follow the arguments. Empty lines are kept, so the markers
            /// of a paragraph without text are dropped at its end.
            /// </summary>
            public static WordDocParsing LtUserDoc(bool doComments = false, bool doFieldData = false, bool isProtectedForm = false)
            {
                return new WordDocParsing {
                    SuppressEmptyLines = false,
                    HeaderFooterTreatment = SectionTreatment.InFlow,
                    ShapeTreatment = SectionTreatment.InFlow,
                    MarkFieldBoundaries = true,
                    OutputFieldData = doFieldData,
                    MarkNotes = true,
                    OutputNotes = true,
                    MarkCommentBoundaries = doComments,
                    OutputComments = doComments,
                    IsProtectedForm = isProtectedForm
                };
            }

            /// <summary>
            /// Same as LtUserDoc except that field boundaries and notes are not marked, since only
            /// plain text is produced, and empty lines are suppressed.
            /// </summary>
            public static WordDocParsing LtText(bool doComments = false, bool doFieldData = false, bool isProtectedForm = false)
            {
                return new WordDocParsing
                {
                    SuppressEmptyLines = true,
                    HeaderFooterTreatment = SectionTreatment.InFlow,
                    ShapeTreatment = SectionTreatment.InFlow,
                    MarkFieldBoundaries = false,
                    OutputFieldData = doFieldData,
                    OutputNotes = true,
                    MarkNotes = false,
                    MarkCommentBoundaries = doComments,
                    OutputComments = doComments,
                    IsProtectedForm = isProtectedForm
                };
            }

            /// <summary>
            /// Suppresses headers, footers, shapes and empty lines. Notes, fields and comments are
            /// neither marked nor output, because their flags stay false.
            /// </summary>
            public static WordDocParsing ClassicTerminology()
            {
                return new WordDocParsing
                {
                    SuppressEmptyLines = true,
                    HeaderFooterTreatment = SectionTreatment.Supress,
                    ShapeTreatment = SectionTreatment.Supress,
                };
            }

            /// <summary>
            /// Differs from ClassicTerminology only in leaving SuppressEmptyLines false.
            /// </summary>
            public static WordDocParsing ClassicTerminologyForServer()
            {
                return new WordDocParsing
                {
                    SuppressEmptyLines = false,
                    HeaderFooterTreatment = SectionTreatment.Supress,
                    ShapeTreatment = SectionTreatment.Supress,
                };
            }
        };

        /// <summary>
        /// Turns each paragraph's text into sentences and bookmarks them in the document. While the
        /// visitor builds a paragraph's text, it calls GatherText for runs and MarkFieldLimit or
        /// MarkFootnotePlaceholder for field characters and footnotes, and then calls MarkSegments
        /// with that text. _tRuns and _fieldMarkers are filled by the first callbacks and emptied
        /// by the last one.
        /// </summary>
        private class UserDocBuilder : WordDocParser
        {
            /// <summary>
            /// Cleaned, non-empty runs of the current paragraph in document order. Their
            /// concatenated Text must match the text MarkSegments receives, because ParseRuns and
            /// IncrementWhitespace walk both in step.
            /// </summary>
            private List<TextRun> _tRuns;
            /// <summary>
            /// Field and footnote markers of the current paragraph. Each is positioned at the
            /// builder length when it was met, so positions never decrease along the list.
            /// </summary>
            private List<WordMarker> _fieldMarkers = new List<WordMarker>();
            /// <summary>
            /// The sentence list and the segmentation inputs are set by ParseUserDoc for one visit.
            /// The list belongs to the caller and is only appended to.
            /// </summary>
            private IList<Sentence> _sentences;
            private Language _lang;
            private Func<string, Language, string[]> _SegmentMethod;

            public UserDocBuilder(WordDocParsing options) : base(options) {}

            /// <summary>
            /// Resets the per-document lists before the visit, so one builder can parse several
            /// documents in turn. sentences itself is not cleared, so ordinals and bookmark names
            /// continue from its current count.
            /// </summary>
            public void ParseUserDoc(Document doc,
                                    Language lang,
                                    Func<string, Language, string[]> segmentMethod,
                                    IList<Sentence> sentences)
            {
                _tRuns = new List<TextRun>();
                _fieldMarkers = new List<WordMarker>();
                _sentences = sentences;
                _lang = lang;
                _SegmentMethod = segmentMethod;
                doc.AcceptDocLevelVisitor(
                    new DocumentParsingVisitor(
                        GatherText, MarkFieldLimit, MarkFootnotePlaceholder, MarkSegments, _opt
                    )
                );
            }

            /// <summary>
            /// Hidden runs and runs in the Wingdings font are left out of both the paragraph text
            /// and _tRuns. The stored text is the cleaned run text. A run whose cleaned text is
            /// empty, such as one holding only a dropped checkbox character, is skipped too, so
            /// every TextRun covers at least one character.
            /// </summary>
            private void GatherText(Run run, StringBuilder textBuilder)
            {
                if (!run.Font.Hidden && run.Font.Name != "Wingdings")
                {
                    TextRun tRun = new TextRun(run);
                    if (tRun.Text.Length > 0)
                    {
                        textBuilder.Append(tRun.Text);
                        _tRuns.Add(tRun);
                    }
                }
            }

            /// <summary>
            /// Maps one non-whitespace segment onto the runs starting at runNdx and returns the
            /// index of the first run after it. segStart is the segment's offset in the paragraph
            /// text, and segEnd leaves out trailing whitespace: for seg 'Hi there. ' at segStart
            /// 20, segEnd is 29, and a marker at 29 still belongs here. currentMarker moves past
            /// the consumed markers. Format spans are appended after the field spans, and only when
            /// the segment covers more than one run.
            /// </summary>
            private int HandleSegment(string seg, int runNdx, int segStart, ref int currentMarker)
            {
                var segRuns = ParseRuns(ref runNdx, seg, _tRuns);
                var fieldSpans = new List<FormatSpan>();

                // Delving into the deep realms of the imperfect world we live in.
                // After Word segmentation and clean-up of white space, Sentence creation on
                // paragraphs defined here can now handle scoping of format spans so that FormatSpans
                // within a sentence span segment boundaries well.
                // BUT....
                // We have found no way, in our limited attempts, to encapsulate the FormatSpans
                // (retaining them as attributes of our determination of sentences) along side the
                // location and span of Word field codes and definitions.  In other words, our
                // format span determination is currently confounded when it works up against a field.
                // Therefore, we cannot at this time maintain a complete list of FormatSpans without
                // sacrificing the field segmentation in order to revert to past behavior.
                // We can continue, as we are now, to use the scoping and FormatSpan functionality
                // in the various builders to report the locations and scopes of fields located
                // by Word, in the form of FieldSpans, in a similar fashion to various FormatSpans.
                if (_fieldMarkers.Count > 0)
                {
                    int segEnd = segStart + seg.Length - Sentence.CountTrailingWhitespace(seg);
                    var sectionMarkers = GetSegmentsMarkers(_fieldMarkers, currentMarker, segEnd);
                    fieldSpans = GetSegmentFieldSpans(_fieldMarkers, sectionMarkers, segStart, segEnd);
                    currentMarker += sectionMarkers.Count;
                }
                // See detailed explanation above.
                if (segRuns.Count > 1)
                    GetFormatSpans(segRuns, Sentence.CountInitialWhitespace(seg), fieldSpans);

                // The Sentence gets the full segment text, edge whitespace included, together with
                // the combined field and format span list.
                var stc = new Sentence(seg, _lang, fieldSpans);
                Node segNodeStart, segNodeStop;
                // With one run, the bookmarks wrap that run alone. With several runs, both ends
                // are widened so that a field whose characters border the edge runs stays whole
                // inside the bookmarks.
                if (segRuns.Count == 1)
                {
                    segNodeStop = segNodeStart = segRuns.First();
                }
                else
                {
                    segNodeStart = FixStartNode(segRuns.First(), segRuns.Last());
                    segNodeStop = FixEndNode(segRuns.Last(), segNodeStart);
                }

                // The ordinal is the list count before the add, so it equals the sentence's index
                // in _sentences and names its bookmark.
                MarkSegment(stc, _sentences.Count, segNodeStart, segNodeStop);
                _sentences.Add(stc);

                return runNdx;
            }

            /// <summary>
            /// Base for markers placed in a paragraph's text. Position is the character offset
            /// where the marker was met, and Offset returns a new marker moved back by the given
            /// amount.
            /// </summary>
            abstract class WordMarker : ISpanMarker
            {
                private int _linePos;

                protected WordMarker(int pos)
                {
                    _linePos = pos;
                }

                public int Position { get { return _linePos; } }

                public abstract bool IsStart { get; }
                public abstract SpanStyle Style { get; }

                public abstract string Tag { get; }
                public abstract string Name { get; }
                public abstract bool IsEndMarker { get; }
                public abstract ISpanMarker Offset(int offset);
            }

            /// <summary>
            /// Pairs a document run with its cleaned text. TrimStart drops consumed characters from
            /// the front: the Run is split so the consumed part stays in the original node, which
            /// may already have been handed out, and this object moves on to the remainder.
            /// </summary>
            private class TextRun
            {
                private Run _run;
                private string _text;

                public Run Run { get { return _run; } }
                public string Text { get { return _text; } }

                public TextRun(Run run)
                {
                    _run = run;
                    // The text is cleaned once here; ParseRuns and IncrementWhitespace count
                    // against this cleaned length.
                    _text = TextCleaner.Word.Clean(run.Text);
                }

                public void TrimStart(int len)
                {
                    // Text and node are trimmed by the same len, keeping _text and _run describing
                    // the same remaining characters.
                    _text = _text.Substring(len);
                    _run = SplitRun(_run, len);
                }
            }

            //---------------------------------------
            private class FieldTag : WordMarker
            {
                /// <summary>
                /// Marker for a field start, separator or end character. Only a FieldStart counts
                /// as a start and only a FieldEnd as an end, so a separator is neither.
                /// </summary>
                public override bool IsStart { get { return FieldChar is FieldStart; } }
                public FieldChar FieldChar { get; private set; }
                public FieldTag(int pos, FieldChar fChar) : base(pos)
                {
                    FieldChar = fChar;
                }

                /// <summary>
                /// Tag and Name read the field code from the live field each time they are used.
                /// </summary>
                public override string Tag { get { return '{' + Name + '}'; } }
                public override string Name { get { return FieldChar.GetField().GetFieldCode(); } }
                public override bool IsEndMarker { get { return FieldChar is FieldEnd; } }
                /// <summary>
                /// Offset returns a new tag rather than changing this one. For Position 12,
                /// Offset(5) gives a tag at 7 with the same field character.
                /// </summary>
                public override ISpanMarker Offset(int offset) {
                    return new FieldTag(Position - offset, FieldChar);
                }
                public override SpanStyle Style { get { return SpanStyle.Variable; } }
            }

            /// <summary>
            /// A hyperlink field is tagged with its link address and uses the Hyperlink style,
            /// while Name still comes from the field code. The constructor casts the field to
            /// FieldHyperlink, and MarkFieldLimit builds this type only for hyperlink fields.
            /// </summary>
            private class HyperlinkTag : FieldTag
            {
                private string _address;
   
                public HyperlinkTag(int pos, FieldChar fChar) : base(pos, fChar)
                {
                    _address = ((FieldHyperlink)fChar.GetField()).Address;
                }

                public override string Tag { get { return '{' + _address + '}'; } }

                public override ISpanMarker Offset(int offset) {
                    return new HyperlinkTag(Position - offset, FieldChar);
                }
                public override SpanStyle Style { get { return SpanStyle.Hyperlink; } }
            }

            /// <summary>
            /// Stands for a field whose start and end fall at the same text position, so it covers
            /// no text. It always reports itself as a start and never as an end, and its Tag joins
            /// both tags, so '{X}' and '{X}' give '{X}{X}'.
            /// </summary>
            private class ZeroLenFieldTag : WordMarker
            {
                public override bool IsStart { get { return true; } }

                private FieldTag _startTag;
                private FieldTag _endTag;

                /// <summary>
                /// GetSegmentFieldSpans builds this only when the start and end positions are
                /// equal, so taking the end tag's position loses nothing.
                /// </summary>
                public ZeroLenFieldTag(FieldTag startTag, FieldTag endTag) : base(endTag.Position)
                {
                    _startTag = startTag;
                    _endTag = endTag;
                }

                public override string Tag { get { return _startTag.Tag + _endTag.Tag; } }

                public override string Name { get { return _startTag.Name; } }

                public override bool IsEndMarker { get { return false; } }
                
                /// <summary>
                /// Both inner tags are moved by the same amount so the pair stays together.
                /// </summary>
                public override ISpanMarker Offset(int offset)
                {
                    return new ZeroLenFieldTag(
                        (FieldTag)_startTag.Offset(offset), 
                        (FieldTag)_endTag.Offset(offset)
                    );
                }

                public override SpanStyle Style { get { return _startTag.Style; } }
            }

            /// <summary>
            /// Marks a footnote reference. It has no end and counts as a start, and
            /// GetSegmentFieldSpans turns it into a placeholder span.
            /// </summary>
            private class FootnoteTag : WordMarker
            {
                public override bool IsStart { get { return true; } }
                public Footnote Footnote { get; private set; }

                public FootnoteTag(int pos, Footnote fNote) : base(pos)
                {
                    Footnote = fNote;
                }

                /// <summary>
                /// Every footnote has the same Tag and Name; only the Footnote property tells them
                /// apart.
                /// </summary>
                public override string Tag { get { return "{§}"; } }

                public override string Name { get { return "Footnote"; } }
                public override bool IsEndMarker { get { return false; } }
                public override ISpanMarker Offset(int offset) {
                    return new FootnoteTag(Position - offset, Footnote);
                }
                public override SpanStyle Style { get { return SpanStyle.Footnote; } }
            }

            /// <summary>
            /// Records a field character at the current length of the paragraph text, which places
            /// it just before the next gathered character. Hyperlink fields get a HyperlinkTag and
            /// all other fields a FieldTag.
            /// </summary>
            private void MarkFieldLimit(FieldChar fChar, StringBuilder textBuilder)
            {
                WordMarker marker;
                if (fChar.FieldType == Aspose.Words.Fields.FieldType.FieldHyperlink)
                    marker = new HyperlinkTag(textBuilder.Length, fChar);
                else
                    marker = new FieldTag(textBuilder.Length, fChar);
                _fieldMarkers.Add(marker);
            }

            /// <summary>
            /// Footnote references are recorded the same way, at the current text length.
            /// </summary>
            private void MarkFootnotePlaceholder(Footnote fNote, StringBuilder textBuilder)
            {
                _fieldMarkers.Add(new FootnoteTag(textBuilder.Length, fNote));
            }

            /// <summary>
            /// Handles one text reported by the visitor after its runs were gathered. The text is
            /// split by the supplied segmentation method, and the segments are taken to follow one
            /// another without gaps, since stcStart only adds their lengths. Whitespace-only
            /// segments just consume run characters, and every other segment becomes a Sentence.
            /// The runs are cleared here so the next paragraph starts empty.
            /// </summary>
            private void MarkSegments(string text)
            {
                // Text is segmented only when at least one run was gathered, because ParseRuns and
                // IncrementWhitespace index into _tRuns.
                if (_tRuns.Count > 0)
                {
                    if (text.Length > 0)
                    {
                        // runNdx, curMarker and stcStart are cursors into _tRuns, _fieldMarkers
                        // and the text; across the segments of this text they only move forward.
                        int runNdx = 0;
                        int curMarker = 0;
                        int stcStart = 0;
                        foreach (string seg in _SegmentMethod(text, _lang))
                        {
                            // Empty segments are skipped and leave stcStart unchanged; every other
                            // segment adds its whole length, whitespace included, so stcStart
                            // stays the next segment's offset.
                            if (seg.Length > 0)
                            {
                                // A whitespace segment still moves runNdx past its characters, so
                                // the next segment lines up with its runs.
                                if (seg.IsWhitespace())
                                    runNdx = IncrementWhitespace(seg.Length, _tRuns, runNdx);
                                else
                                    runNdx = HandleSegment(seg, runNdx, stcStart, ref curMarker);
                                stcStart += seg.Length;
                            }
                        }
                    }
                    _tRuns.Clear();
                }
                // A paragraph without gathered runs may still hold field or footnote markers.
                _fieldMarkers.Clear();
            }

            // wsOffset - Current offset of segment in paragraph. Used to find offset
            //            of segments within segment boundaries and finally populate
            //            format spans with the proper segment-relative offset.
            private static void GetFormatSpans(List<Run> stcRuns, int wsOffset, List<FormatSpan> spans)
            {
                // endPos is the offset of the current run within the segment's runs, counted in
                // raw run text. A style opens at the first run that has it and closes at the first
                // later run that lacks it. For runs 'ab' bold, 'cd' plain and 'ef' bold with
                // wsOffset 1, Bold opens at 0 and closes at 2 as a span at 1 of length 2, then
                // reopens at 4 and is closed by the final loop as a span at 5 of length 2.
                int endPos = 0;
                var startOffsets = new Dictionary<SpanStyle, int>();
                foreach (Run run in stcRuns)
                {
                    CheckStyle(run.Font.Bold, SpanStyle.Bold, endPos, wsOffset, startOffsets, spans);
                    CheckStyle(run.Font.Italic, SpanStyle.Italic, endPos, wsOffset, startOffsets, spans);
                    CheckStyle(run.Font.Subscript, SpanStyle.Subscript, endPos, wsOffset, startOffsets, spans);
                    CheckStyle(run.Font.Superscript, SpanStyle.Superscript, endPos, wsOffset, startOffsets, spans);
                    CheckStyle(run.Font.Underline == Underline.Single, SpanStyle.Underline, endPos, wsOffset, startOffsets, spans);
                    endPos += run.Text.Length;
                }
                // Close up all the remaining spans at the end of the stcRuns.
                foreach (var st in startOffsets.Keys)
                {
                    // A style still open after the last run is closed at endPos, the end of the
                    // segment's runs. Each span id is the list count at creation, so ids carry on
                    // from any field spans already in the list.
                    spans.Add(
                        FormatSpan.Create(spans.Count, startOffsets[st] + wsOffset, endPos - startOffsets[st], "", "", st)
                    );
                }
            }

            /// <summary>
            /// Opens or closes one style at pos. A style is opened only if it is not already open
            /// and closed only if it is open, so consecutive runs with the same style extend a
            /// single span. Underline counts only for single underline, so a double-underlined run
            /// closes an underline span.
            /// </summary>
            private static void CheckStyle(bool hasStyle, SpanStyle style, int pos,
                                           int offset, Dictionary<SpanStyle, int> spanStarts, List<FormatSpan> spans)
            {
                // Got style, new start
                if (hasStyle && !spanStarts.ContainsKey(style))
                    spanStarts.Add(style, pos);
                // End of style, close span
                else if (!hasStyle && spanStarts.ContainsKey(style))
                {
                    spans.Add(FormatSpan.Create(spans.Count, spanStarts[style] + offset, pos - spanStarts[style], "", "", style));
                    spanStarts.Remove(style);
                }
            }

            /// <summary>
            /// Returns the indexes, not the markers, from currentMarker onward whose position is at
            /// or before segEndPos. Since marker positions never decrease, the scan stops at the
            /// first marker past the segment. With positions 3, 9 and 15, currentMarker 0 and
            /// segEndPos 9, it returns 0 and 1.
            /// </summary>
            private static List<int> GetSegmentsMarkers(List<WordMarker> sectionMarkers, int currentMarker, int segEndPos)
            {
                var m = new List<int>();
                while (currentMarker < sectionMarkers.Count && sectionMarkers[currentMarker].Position <= segEndPos)
                    m.Add(currentMarker++);
                return m;
            }

            /* Pair starts and ends.
             *		1) Handles all overlapping
             *		2) Checks for off limit pairings, surrounds with placeholder field span
             *		3) Closes off all open and end only segments, making them placeholder spans		 
             */
            private static List<FormatSpan> GetSegmentFieldSpans(List<WordMarker> sectionMarkers, List<int> segMarkers, 
                                                                 int segStart, int segEnd)
            {
                // Builds spans in marker order, and only starts before segEnd open anything. A
                // footnote becomes a placeholder. A field whose end is in this segment becomes a
                // span to that end, or a zero-length placeholder when both share a position. A
                // field with no end here spans to an OutOfScopeMarker at segEnd. Each span is
                // passed through OffsetSpan(segStart).
                var spans = new List<FormatSpan>();
                if (segMarkers.Count > 0)
                {
                    var usedEnds = new HashSet<int>();
                    for (int i = 0; i < segMarkers.Count; i++)
                    {
                        if (sectionMarkers[segMarkers[i]].IsStart)
                        {
                            if (sectionMarkers[segMarkers[i]].Position < segEnd)
                            {
                                if (sectionMarkers[segMarkers[i]] is FootnoteTag)
                                {
                                    // A footnote start has no end to look for, so it becomes a
                                    // placeholder at once.
                                    spans.Add(FormatSpan.CreatePlaceholder(spans.Count, 
                                                                           sectionMarkers[segMarkers[i]], 
                                                                           sectionMarkers[segMarkers[i]].Style).OffsetSpan(segStart));
                                }
                                else
                                {   
                                    int j = FindEnd(sectionMarkers, segMarkers, i);
                                    if (j == -1)  // Put out of scope markers at end - marking segment side is easier
                                    {
                                        // A field that starts at or before segStart and ends
                                        // beyond the segment covers all of it, so no span is
                                        // recorded.
                                        if (sectionMarkers[segMarkers[i]].Position > segStart)
                                            spans.Add(FormatSpan.CreateSpan(spans.Count, 
                                                        sectionMarkers[segMarkers[i]], 
                                                        new OutOfScopeMarker(segEnd, sectionMarkers[segMarkers[i]]),
                                                        sectionMarkers[segMarkers[i]].Style).OffsetSpan(segStart));
                                    }
                                    else
                                    {
                                        // The span is skipped only when the field starts at or
                                        // before segStart and ends at or after segEnd, that is,
                                        // when it wraps the whole segment. With segStart 10 and
                                        // segEnd 30, a field from 10 to 30 adds nothing, while one
                                        // from 12 to 30 adds a span.
                                        if (sectionMarkers[segMarkers[i]].Position > segStart || sectionMarkers[segMarkers[j]].Position < segEnd)
                                        {
                                            // A start and end at the same position enclose no
                                            // text, so the pair becomes one zero-length
                                            // placeholder.
                                            if (sectionMarkers[segMarkers[i]].Position == sectionMarkers[segMarkers[j]].Position)
                                                spans.Add(FormatSpan.CreatePlaceholder(spans.Count, new ZeroLenFieldTag((FieldTag)sectionMarkers[segMarkers[i]], (FieldTag)sectionMarkers[segMarkers[j]]), sectionMarkers[segMarkers[i]].Style).OffsetSpan(segStart));
                                            else
                                                spans.Add(FormatSpan.CreateSpan(spans.Count, 
                                                                                sectionMarkers[segMarkers[i]], 
                                                                                sectionMarkers[segMarkers[j]],
                                                                                sectionMarkers[segMarkers[j]].Style).OffsetSpan(segStart));
                                        }
                                        // The end index is recorded even when no span was added,
                                        // so that end is not treated later as a lone end.
                                        usedEnds.Add(j);
                                    }
                                }
                            }
                        }
                        else if (!usedEnds.Contains(i) && sectionMarkers[segMarkers[i]].Position < segEnd)
                        {
                            // Any non-start marker that no start in this segment claimed belongs
                            // to a field opened before the segment, so the span runs from an
                            // OutOfScopeMarker at segStart to it.
                            spans.Add(FormatSpan.CreateSpan(spans.Count, 
                                        new OutOfScopeMarker(segStart, sectionMarkers[segMarkers[i]]),
                                        sectionMarkers[segMarkers[i]], 
                                        sectionMarkers[segMarkers[i]].Style).OffsetSpan(segStart));
                        }
                    }
                }
                return spans;
            }

            /// <summary>
            /// Searches the later markers of the same segment for the FieldEnd whose field starts
            /// at this start's character. It returns that marker's index in tags, or -1 when the
            /// end falls outside the segment. A later marker is cast to FieldTag only after
            /// IsEndMarker is true, and only FieldTag types report true.
            /// </summary>
            private static int FindEnd(List<WordMarker> fTags, List<int> tags, int start)
            {
                FieldTag sTag = (FieldTag) fTags[tags[start]];
                for (int i = start + 1; i < tags.Count; i++)
                {
                    if (fTags[tags[i]].IsEndMarker && ((FieldTag)fTags[tags[i]]).FieldChar.GetField().Start == sTag.FieldChar)
                        return i;
                }
                return -1;
            }

            /// <summary>
            /// Collects the runs holding one segment's text, starting at runNdx, and leaves runNdx
            /// at the first run not yet consumed. Leading and trailing whitespace are skipped with
            /// IncrementWhitespace, so the returned runs cover only the trimmed text. A run that
            /// extends past that text is split, so the last returned Run ends exactly where the
            /// text ends.
            /// </summary>
            private static List<Run> ParseRuns(ref int runNdx, string text, List<TextRun> tRuns)
            {
                var stcRuns = new List<Run>();
                // When white space is deployed across segment boundaries the prognosis grows graver still...
                int preWhiteSpace = Sentence.CountInitialWhitespace(text);
                int postWhiteSpace = Sentence.CountTrailingWhitespace(text);
                // segLength is the trimmed length; for ' ab  ' it is 5 - (1 + 2) = 2.
                int segLength = text.Length - (preWhiteSpace + postWhiteSpace);
                if (preWhiteSpace > 0)
                    runNdx = IncrementWhitespace(preWhiteSpace, tRuns, runNdx);
                stcRuns.Add(tRuns[runNdx].Run);
                // A first run longer than the segment is split after segLength characters, and
                // runNdx stays on it, now pointing at the remainder.
                if (tRuns[runNdx].Text.Length > segLength)
                    tRuns[runNdx].TrimStart(segLength);
                else if (tRuns[runNdx].Text.Length < segLength)
                {
                    // For runs 'Hello wor' and 'ld. Next' and segment 'Hello world. ', segLength
                    // is 12. The first run gives 9 and the second brings the total to 17, so the
                    // second is split after 3 characters. 'ld.' stays in the collected Run,
                    // tRuns[1] becomes ' Next', and the trailing space then trims it to 'Next'.
                    int sLn = tRuns[runNdx].Text.Length;
                    while (sLn < segLength)
                    {
                        // Whole runs are added until their total reaches the segment length, so
                        // the next segment's text can begin inside the last run added.
                        sLn += tRuns[++runNdx].Text.Length;
                        stcRuns.Add(tRuns[runNdx].Run);
                    }
                    // When the runs overshoot, the last one is split where the segment ends; an
                    // exact fit moves runNdx past it.
                    if (sLn > segLength)
                        tRuns[runNdx].TrimStart(tRuns[runNdx].Text.Length - (sLn - segLength));
                    else
                        runNdx++;
                }
                else
                    runNdx++;
                if (postWhiteSpace > 0)
                    runNdx = IncrementWhitespace(postWhiteSpace, tRuns, runNdx);
                return stcRuns;
            }

            // Find start of tag, field or hyperlink.
            private static Node FixStartNode(Node segStart, Node segStop)
            {
                // If the first run directly follows a field start or separator, and that field's
                // end lies between the first and last runs, the start moves back to the field
                // start. The bookmark then encloses the whole field instead of cutting into it.
                // Only nodes strictly between the two runs are checked.
                if (segStart.PreviousSibling != null)
                {
                    Field field = null;
                    if (segStart.PreviousSibling.NodeType == NodeType.FieldStart)
                        field = ((FieldStart)segStart.PreviousSibling).GetField();
                    else if (segStart.PreviousSibling.NodeType == NodeType.FieldSeparator)
                        field = ((FieldSeparator)segStart.PreviousSibling).GetField();
                    if (field != null)
                    {
                        for (Node node = segStart.NextSibling; node != null && node != segStop; node = node.NextSibling)
                        {
                            if (node == field.End)
                                segStart = field.Start;
                        }
                    }
                }
                return segStart;
            }

            // Find end of tag, field or hyperlink.
            private static Node FixEndNode(Node segStop, Node segStart)
            {
                // Mirror of FixStartNode: if the last run is directly followed by a field end, and
                // that field's start lies between the first and last runs, the stop moves forward
                // to that field end.
                if (segStop.NextSibling != null && segStop.NextSibling.NodeType == NodeType.FieldEnd)
                {
                    Field field = ((FieldEnd)segStop.NextSibling).GetField();
                    for (Node node = segStop.PreviousSibling; node != null && node != segStart; node = node.PreviousSibling)
                    {
                        if (node == field.Start)
                            segStop = field.End;
                    }
                }
                return segStop;
            }

            // Marks document text with segment boundaries and placeholder fields/fieldspans in docDoc
            private static void MarkSegment(Sentence sentence, int stcOrdinal, Node segStart, Node segStop)
            {
                // The bookmark name comes from the sentence ordinal through
                // Helper.FormatBookmarkName. The BookmarkStart is inserted first, because the
                // branch for a field opened before the sentence relies on it being segStart's
                // previous sibling.
                string bookmarkName = Helper.FormatBookmarkName(stcOrdinal);
                segStart.ParentNode.InsertBefore(new BookmarkStart(segStart.Document, bookmarkName), segStart);
                foreach (var span in sentence.Spans)
                {
                    // A field that opens in this sentence but ends after it is closed at the
                    // sentence end and reopened after it. A cloned end goes right after segStop,
                    // followed by clones of the start, the code nodes up to the separator and the
                    // separator itself. segStop then points to the cloned end, so the bookmark
                    // closes after it.
                    if (span.EndMark is OutOfScopeMarker && span.StartMark.Position < sentence.Length)
                    {
                        var field = ((FieldTag)((OutOfScopeMarker)span.EndMark).ScopedSibling).FieldChar.GetField();
                        Node insPoint = segStop.NextSibling;
                        // When segStop has no following sibling, an empty Run is added as an
                        // anchor to insert before.
                        if (insPoint == null)
                            insPoint = segStop.ParentNode.InsertAfter(new Run(segStop.Document), segStop);
                        insPoint.ParentNode.InsertBefore(field.Start.Clone(false), insPoint);
                        if (field.Separator != null)
                        {
                            for (Node node = field.Start.NextSibling; node != field.Separator;)
                            {
                                insPoint.ParentNode.InsertBefore(node.Clone(true), insPoint);
                                // When the code nodes run off the end of their parent, the walk
                                // continues with the first child of the parent's next sibling.
                                node = node.NextSibling == null ? ((CompositeNode)node.ParentNode.NextSibling).FirstChild : node.NextSibling;
                            }
                            insPoint.ParentNode.InsertBefore(field.Separator.Clone(false), insPoint);
                        }
                        segStop = segStop.ParentNode.InsertAfter(field.End.Clone(false), segStop);
                    }
                    else if (span.StartMark is OutOfScopeMarker && span.EndMark.Position > 0)
                    {
                        // A field that opened before this sentence and ends inside it is closed
                        // just before the bookmark start and reopened right after it. A cloned end
                        // goes before segStart's previous sibling, which is the BookmarkStart
                        // added above, and clones of the start, the code nodes and the separator
                        // go before segStart.
                        var field = ((FieldTag)((OutOfScopeMarker)span.StartMark).ScopedSibling).FieldChar.GetField();
                        segStart.ParentNode.InsertBefore(field.End.Clone(false), segStart.PreviousSibling);
                        segStart.ParentNode.InsertBefore(field.Start.Clone(false), segStart);
                        if (field.Separator != null)
                        {
                            for (Node node = field.Start.NextSibling; node != field.Separator; node = node.NextSibling)
                                segStart.ParentNode.InsertBefore(node.Clone(true), segStart);
                            segStart.ParentNode.InsertBefore(field.Separator.Clone(false), segStart);
                        }
                    }
                }
                // The bookmark end follows segStop, which may now be a cloned field end.
                segStop.ParentNode.InsertAfter(new BookmarkEnd(segStop.Document, bookmarkName), segStop);
            }

            /// <summary>
            /// Consumes ws whitespace characters from the runs starting at runNdx and returns the
            /// run where the next text begins. Whole runs shorter than what remains are skipped, an
            /// exact fit steps past the run, and otherwise the run is split after the remaining
            /// count. For ws 3 and runs '  ' and ' x', the first run takes 2 and the second is
            /// trimmed by 1 to 'x', and its index is returned.
            /// </summary>
            private static int IncrementWhitespace(int ws, IList<TextRun> tRuns, int runNdx)
            {
                while (tRuns[runNdx].Text.Length < ws)
                    ws -= tRuns[runNdx++].Text.Length;
                if (tRuns[runNdx].Text.Length == ws)
                    runNdx++;
                else if (ws > 0)
                    tRuns[runNdx].TrimStart(ws);
                return runNdx;
            }
        }

        /// <summary>
        /// Creates one shared WordTextCleaner on first use and returns that same instance
        /// afterwards.
        /// </summary>
        private static class TextCleaner
        {
            private static WordTextCleaner _word;
            public static WordTextCleaner Word
            {
                get {
                    if (_word == null)
                        _word = new WordTextCleaner();
                    return _word;
                }
            }
        }

        /// <summary>
        /// Maps single characters of run text to replacements, drops a few and copies the rest,
        /// reusing one char buffer between calls.
        /// </summary>
        private class WordTextCleaner
        {
            private char[] _buffer;
            internal WordTextCleaner()
            {
                _buffer = new char[1024];
            }

            /// <summary>
            /// Each input character yields at most one output character, so a buffer as long as the
            /// text always fits. When the text is longer than the buffer, a new buffer of twice the
            /// text length is made: with the initial 1024, a 1500-character text gets a
            /// 3000-character buffer that later calls reuse. The result is a new string of the o
            /// characters written.
            /// </summary>
            public string Clean(string text)
            {
                if (text.Length > _buffer.Length)
                    _buffer = new char[text.Length * 2];
                int o = 0;
                for(int i=0; i < text.Length; i++)
                {
                    switch (text[i])
                    {
                        // Wingdings checkbox - important bytes are stripped by Aspose font I/O
                        case '\x1F':
                            // These characters write nothing, so the cleaned text can be shorter
                            // than the input.
                            continue;
                        case '☐':
                            continue;
                        // Some text is silly - replace junk we can't understand with a space
                        case '\x03':
                        case '\x0C':
                        case '\x0E':
                            // Each of these characters becomes one space, so the text length is
                            // unchanged.
                            _buffer[o++] = ' '; continue;
                        // These ranges have '?'
                        case '\xF020': case '\xF021': case '\xF022': case '\xF023':
                        case '\xF024': case '\xF025': case '\xF026': case '\xF027':
                        case '\xF028': case '\xF029': case '\xF02A': case '\xF02B':
                        case '\xF02C': case '\xF02D': case '\xF02E': case '\xF02F':
                        case '\xF030': case '\xF031': case '\xF032': case '\xF033':
                        case '\xF034': case '\xF035': case '\xF036': case '\xF037':
                        case '\xF038': case '\xF039': case '\xF03A': case '\xF03B':
                        case '\xF03C': case '\xF03D':       case '\xF03F':

                        case '\xF05B': case '\xF05C': case '\xF05D':
                        case '\xF05E': case '\xF05F': case '\xF060':

                        case '\xF07B': case '\xF07C': case '\xF07D':
                        case '\xF07E': case '\xF07F': case '\xF080': case '\xF081':
                        case '\xF082': case '\xF083': case '\xF084': case '\xF085':
                        case '\xF086': case '\xF087': case '\xF088': case '\xF089':
                        case '\xF08A': case '\xF08B': case '\xF08C': case '\xF08D':
                        case '\xF08E': case '\xF08F': case '\xF090': case '\xF091':
                        case '\xF092': case '\xF093': case '\xF094': case '\xF095':
                        case '\xF096': case '\xF097': case '\xF098': case '\xF099':
                        case '\xF09A': case '\xF09B': case '\xF09C': case '\xF09D':
                        case '\xF09E': case '\xF09F': case '\xF0A0': case '\xF0A1':
                        case '\xF0A2': case '\xF0A3': case '\xF0A4': case '\xF0A5':
                        case '\xF0A6': case '\xF0A7': case '\xF0A8': case '\xF0A9':
                        case '\xF0AA': case '\xF0AB': case '\xF0AC': case '\xF0AD':
                        case '\xF0AE': case '\xF0AF':                 case '\xF0B1':
                        case '\xF0B2':                 case '\xF0B4': case '\xF0B5':
                        case '\xF0B6':                 case '\xF0B8': case '\xF0B9':
                        case '\xF0BA': case '\xF0BB': case '\xF0BC': case '\xF0BD':
                        case '\xF0BE': case '\xF0BF':                 case '\xF0D0':
                        case '\xF0D1':                                 
                        case '\xF0D5': case '\xF0D6': case '\xF0D7':
                        case '\xF0D8': case '\xF0D9': case '\xF0DA': case '\xF0DB':
                        case '\xF0DC': case '\xF0DD': case '\xF0DE': case '\xF0DF':
                        case '\xF0E0': case '\xF0E1':                 
                        case '\xF0E5': case '\xF0E6': case '\xF0E7':
                        case '\xF0E8': case '\xF0E9': case '\xF0EA': case '\xF0EB':
                        case '\xF0EC': case '\xF0ED': case '\xF0EE': case '\xF0EF':
                        case '\xF0F0': case '\xF0F1': case '\xF0F2': case '\xF0F3':
                        case '\xF0F4': case '\xF0F5': case '\xF0F6': case '\xF0F7':
                        case '\xF0F8': case '\xF0F9': case '\xF0FA': case '\xF0FB':
                        case '\xF0FC': case '\xF0FD':                 case '\xF0FF':
                            // Every character listed in this group becomes a single '?'.
                            _buffer[o++] = '?'; continue;
                        
                        // These ranges have '-'
                        case '\x1E':
                            _buffer[o++] = '-'; continue;
                        
                        // These ranges have '>'
                        case '\xF03E':
                            _buffer[o++] = '>'; continue;
                        
                        // These ranges have '*'
                        case '\xF040':
                            _buffer[o++] = '*'; continue;

                        // These ranges have Greek
                        case '\xF041': _buffer[o++] = '\u0391'; continue; //GreekCapitalLetterAlpha
                        case '\xF042': _buffer[o++] = '\u0392'; continue; //GreekCapitalLetterBeta;
                        case '\xF043': _buffer[o++] = '\u03A7'; continue; //GreekCapitalLetterChi;
                        case '\xF044': _buffer[o++] = '\u0394'; continue; //GreekCapitalLetterDelta;
                        case '\xF045': _buffer[o++] = '\u0395'; continue; //GreekCapitalLetterEpsilon;
                        case '\xF046': _buffer[o++] = '\u03A6'; continue; //GreekCapitalLetterPhi;
                        case '\xF047': _buffer[o++] = '\u0393'; continue; //GreekCapitalLetterGamma;
                        case '\xF048': _buffer[o++] = '\u0397'; continue; //GreekCapitalLetterEta;
                        case '\xF049': _buffer[o++] = '\u0399'; continue; //GreekCapitalLetterIota;
                        case '\xF04A': _buffer[o++] = '\u03D1'; continue; //GreekThetaSymbol;
                        case '\xF04B': _buffer[o++] = '\u039A'; continue; //GreekCapitalLetterKappa;
                        case '\xF04C': _buffer[o++] = '\u039B'; continue; //GreekCapitalLetterLamda;
                        case '\xF04D': _buffer[o++] = '\u039C'; continue; //GreekCapitalLetterMu;
                        case '\xF04E': _buffer[o++] = '\u039D'; continue; //GreekCapitalLetterNu;
                        case '\xF04F': _buffer[o++] = '\u039F'; continue; //GreekCapitalLetterOmicron;
                        case '\xF050': _buffer[o++] = '\u03A0'; continue; //GreekCapitalLetterPi;
                        case '\xF051': _buffer[o++] = '\u0398'; continue; //GreekCapitalLetterTeta;
                        case '\xF052': _buffer[o++] = '\u03A1'; continue; //GreekCapitalLetterRho;
                        case '\xF053': _buffer[o++] = '\u03A3'; continue; //GreekCapitalLetterSigma;
                        case '\xF054': _buffer[o++] = '\u03A4'; continue; //GreekCapitalLetterTau;
                        case '\xF055': _buffer[o++] = '\u03A5'; continue; //GreekCapitalLetterUpsilon;
                        case '\xF056': _buffer[o++] = '\u03C2'; continue; //GreekSmallLetterFinalSigma;
                        case '\xF057': _buffer[o++] = '\u03A9'; continue; //GreekCapitalLetterOmega;
                        case '\xF058': _buffer[o++] = '\u039E'; continue; //GreekCapitalLetterXi;
                        case '\xF059': _buffer[o++] = '\u03A8'; continue; //GreekCapitalLetterPsi;
                        case '\xF05A': _buffer[o++] = '\u0396'; continue; //GreekCapitalLetterZeta;
                        
                        case '\xF061': _buffer[o++] = '\u03B1'; continue; //GreekSmallLetterAlpha;
                        case '\xF062': _buffer[o++] = '\u03B2'; continue; //GreekSmallLetterBeta;
                        case '\xF063': _buffer[o++] = '\u03C7'; continue; //GreekSmallLetterChi;
                        case '\xF064': _buffer[o++] = '\u03B4'; continue; //GreekSmallLetterDelta;
                        case '\xF065': _buffer[o++] = '\u03B5'; continue; //GreekSmallLetterEpsilon;                    
                        case '\xF066': _buffer[o++] = '\u03C6'; continue; //GreekSmallLetterPhi;
                        case '\xF067': _buffer[o++] = '\u03B3'; continue; //GreekSmallLetterGamma;
                        case '\xF068': _buffer[o++] = '\u03B7'; continue; //GreekSmallLetterEta;
                        case '\xF069': _buffer[o++] = '\u03B9'; continue; //GreekSmallLetterIota;
                        case '\xF06A': _buffer[o++] = '\u03D1'; continue; //GreekThetaSymbol; 
                        case '\xF06B': _buffer[o++] = '\u03BA'; continue; //GreekSmallLetterKappa;
                        case '\xF06C': _buffer[o++] = '\u03BB'; continue; //GreekSmallLetterLamda;
                        case '\xF06D': _buffer[o++] = '\u03BC'; continue; //GreekSmallLetterMu;
                        case '\xF06E': _buffer[o++] = '\u03BD'; continue; //GreekSmallLetterNu;                    
                        case '\xF06F': _buffer[o++] = '\u03BF'; continue; //GreekSmallLetterOmicron;
                        case '\xF070': _buffer[o++] = '\u03C0'; continue; //GreekSmallLetterPi;
                        case '\xF071': _buffer[o++] = '\u03B8'; continue; //GreekSmallLetterTeta;
                        case '\xF072': _buffer[o++] = '\u03C1'; continue; //GreekSmallLetterRho;
                        case '\xF073': _buffer[o++] = '\u03C3'; continue; //GreekSmallLetterSigma;
                        case '\xF074': _buffer[o++] = '\u03C4'; continue; //GreekSmallLetterTau;
                        case '\xF075': _buffer[o++] = '\u03C5'; continue; //GreekSmallLetterUpsilon;
                        case '\xF076': _buffer[o++] = '\u03D6'; continue; //GreekPiSymbol;
                        case '\xF077': _buffer[o++] = '\u03C9'; continue; //GreekSmallLetterOmega;
                        case '\xF078': _buffer[o++] = '\u03BE'; continue; //GreekSmallLetterXi;
                        case '\xF079': _buffer[o++] = '\u03C8'; continue; //GreekSmallLetterPsi;
                        case '\xF07A': _buffer[o++] = '\u03B6'; continue; //GreekSmallLetterZeta;

                        // These ranges have random printables
                        case '\xF0B0':
                            _buffer[o++] = '\xB0'; continue; // degree - Latin1Supplement
                        case '\xF0B3':
                            _buffer[o++] = '\x2265'; continue; // GreaterThanOrEqual - symbol
                        case '\xF0B7':
                            _buffer[o++] = '\x2022'; continue; // bullet = symbol

                        case '\xF0D2':
                            _buffer[o++] = '\xAE'; continue; // Latin1Supplement
                        case '\xF0D3':
                            _buffer[o++] = '\xA9'; continue; // Latin1Supplement
                        case '\xF0D4':
                            _buffer[o++] = '\x2032'; continue; // GeneralPunctuation

                        case '\xF0E2':
                            _buffer[o++] = '\xAE'; continue; // Latin1Supplement
                        case '\xF0E3':
                            _buffer[o++] = '\xA9'; continue; // Latin1Supplement
                        case '\xF0E4':
                            _buffer[o++] = '\x2032'; continue; // GeneralPunctuation
                        case '\xF0FE':
                            _buffer[o++] = '\x2611'; continue; // symbol - replacement for Wingdings check
                    }
                    // Any character without a case, including '\v' and ordinary text, is copied
                    // unchanged.
                    _buffer[o++] = text[i];
                }
                return new string(_buffer, 0, o);
            }

        }

        // Utility classes and definitions

        private class TraceAndTextWrtiter : StreamWriter
        {
            /// <summary>
            /// Opens path for writing through the StreamWriter base constructor.
            /// </summary>
            public TraceAndTextWrtiter(string path) : base(path) { }

            /// <summary>
            /// Only WriteLine(string) is overridden, so only string lines reach the diagnostics
            /// trace; Write calls and other WriteLine overloads go to the file alone.
            /// </summary>
            public override void WriteLine(string value)
            {
                System.Diagnostics.Trace.WriteLine(value);
                base.WriteLine(value);
            }
        }

        /// <summary>
        /// Simple is an alias of InFlow with the same value, so code cannot tell them apart, while
        /// AtEnd and Supress are distinct values.
        /// </summary>
        protected internal enum SectionTreatment
        {
            InFlow,
            // Simple is visiting in the flow: nothing is gathered.
            Simple = InFlow,
            AtEnd,
            Supress
        }
    }
}
