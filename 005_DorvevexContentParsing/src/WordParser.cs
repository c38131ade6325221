/*
 * Turns an Aspose.Words document tree into lines of text. A visitor appends run text to a line
 * buffer and hands the buffer to an end-of-line callback at paragraph ends. Behaviour is fixed at
 * construction from a WordDocParsing options object, by choosing which private handler each
 * delegate field points to, so the Visit overrides never branch on options themselves. Text output
 * is switched off for field codes, skipped drop-down fields and, in protected forms, outside
 * supported content controls, and is switched back on at separators, field ends and
 * content-control starts. DocumentParsingVisitor also gathers headers and footers, footnotes and
 * comments into lists the caller reads after the walk.
 */
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Markup;
using Aspose.Words.Notes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;
using System.Text.RegularExpressions;
using Aspose.Words.Tables;

namespace Dorvevex.ContentParsing
{
    /// <summary>
    /// Adds gathering and marking of headers, footers, footnotes and comments on top of the line
    /// output of ParsingVisitor.
    /// </summary>
    class DocumentParsingVisitor: ParsingVisitor
    {
        /// <summary>
        /// Null unless HeaderFooterTreatment is not Simple; only then are headers and footers
        /// gathered.
        /// </summary>
        List<HeaderFooter> _heads;
        Func<HeaderFooter, VisitorAction> _OnHeaderFooterStart;

        /// <summary>
        /// Always created, but filled only when OutputNotes is set.
        /// </summary>
        List<Footnote> _footNotes;
        bool _markNotes;
        Func<Footnote, VisitorAction> _OnFootnoteStart;
        Action<Footnote, StringBuilder> _HandleFootnoteMarking;

        List<Comment> _comments;
        Func<CommentRangeStart, VisitorAction> _OnCommentRangeStart;
        Func<CommentRangeEnd, VisitorAction> _OnCommentRangeEnd;
        Func<Comment, VisitorAction> _OnCommentStart;

        /// <summary>
        /// Replaces the default run and field-mark handlers from ParsingVisitor's field
        /// initializers, and supplies the footnote marker that OnFootnoteStart calls when MarkNotes
        /// is set.
        /// </summary>
        public DocumentParsingVisitor(Action<Run, StringBuilder> onTextRun, Action<FieldChar, StringBuilder> onFieldLimit
            , Action<Footnote, StringBuilder> onFootnote, Action<string> onEndOfLine, WordDocParser.WordDocParsing opt)
            : this (onEndOfLine, opt)
        {
            _HandleTextRun = onTextRun;
            _HandleFieldLimit = onFieldLimit;
            _HandleFootnoteMarking = onFootnote;
        }

        /// <summary>
        /// Each delegate first gets its plain handler, and options then swap in the gathering or
        /// marking variant.
        /// </summary>
        public DocumentParsingVisitor(Action<string> onEndOfLine, WordDocParser.WordDocParsing opt)
            : base(onEndOfLine, opt)
        {
            _footNotes = new List<Footnote>();
            _markNotes = opt.MarkNotes;
            // With OutputNotes, footnotes are both collected and marked; without it, they are only
            // marked. In both cases the footnote body stays out of the body lines.
            _OnFootnoteStart = OnFootnoteStartGather;
            if (!opt.OutputNotes)
            {
                _OnFootnoteStart = OnFootnoteStart;
            }

            _heads = null;
            // Simple treatment walks into headers and footers, so their text joins the output in
            // document order.
            _OnHeaderFooterStart = OnHeaderFooterStartOutput;

            _comments = null;
            _OnCommentStart = OnCommentStartSkip;
            _OnCommentRangeStart = OnCommentRangeStart;
            _OnCommentRangeEnd = OnCommentRangeEnd;

            if (opt.HeaderFooterTreatment != WordDocParser.SectionTreatment.Simple)
            {
                _heads = new List<HeaderFooter>();
                _OnHeaderFooterStart = OnHeaderFooterStartGather;
            }

            // Without comment output or boundary marks the comment list is null, so HasComments
            // would fail on it. The range markers number the comments gathered here.
            if (opt.OutputComments || opt.MarkCommentBoundaries)
            {
                _comments = new List<Comment>();
                _OnCommentStart = OnCommentStartGather;
            }

            // Boundary markers read _comments.Count.
            if (opt.MarkCommentBoundaries)
            {
                _OnCommentRangeStart = OnCommentRangeStartMark;
                _OnCommentRangeEnd = OnCommentRangeEndMark;
            }
        }

        /// <summary>
        /// Each read builds a new ParsingVisitor with this visitor's handlers, callback and
        /// options, but with its own line buffer and field state and no footnote, comment or header
        /// gathering.
        /// </summary>
        public virtual DocumentVisitor NodeLevelVisitor
        {
            get { return new ParsingVisitor(_HandleTextRun, _HandleFieldLimit, _HandleEndOfLine, _opt); }
        }
        internal bool OutputComments
        {
            get { return _opt.OutputComments; }
        }
        internal bool OutputNotes
        {
            get { return _opt.OutputNotes; }
        }
        internal WordDocParser.SectionTreatment HeaderFooterTreatment
        {
            get { return _opt.HeaderFooterTreatment; }                
        }
        internal WordDocParser.SectionTreatment ShapeTreatment
        {
            get { return _opt.ShapeTreatment; }
        }

        /// <summary>
        /// Needs a non-Simple HeaderFooterTreatment, since _heads is null otherwise.
        /// </summary>
        public bool HasHeaderFooters
        {
            get { return _heads.Count > 0; }
        }
        public IEnumerable<HeaderFooter> HeaderFooters
        {
            get { return _heads; }
        }
        public override VisitorAction VisitHeaderFooterStart(HeaderFooter headerFooter)
        {
            return _OnHeaderFooterStart(headerFooter);
        }
        /// <summary>
        /// The header or footer is kept for the caller and its children are skipped, so its text
        /// stays out of the body lines.
        /// </summary>
        VisitorAction OnHeaderFooterStartGather(HeaderFooter headerFooter)
        {
            _heads.Add(headerFooter);
            return VisitorAction.SkipThisNode;
        }
        VisitorAction OnHeaderFooterStartOutput(HeaderFooter headerFooter)
        {
            return VisitorAction.Continue;
        }

        public bool HasFootnotes
        {
            get { return _footNotes.Count > 0; }
        }
        public IEnumerable<Footnote> Footnotes
        {
            get { return _footNotes; }
        }
        public override VisitorAction VisitFootnoteStart(Footnote footnote)
        {
            return _OnFootnoteStart(footnote); 
        }
        VisitorAction OnFootnoteStartGather(Footnote footnote)
        {
            _footNotes.Add(footnote);
            return OnFootnoteStart(footnote);
        }
        /// <summary>
        /// The marker is written into the current line at the footnote's position, and the note's
        /// own text is skipped.
        /// </summary>
        VisitorAction OnFootnoteStart(Footnote footnote)
        {
            if (_markNotes) _HandleFootnoteMarking(footnote, _lineBuilder);

            return VisitorAction.SkipThisNode;
        }

        public bool HasComments
        {
            get { return _comments.Count > 0; }
        }
        public IEnumerable<Comment> Comments
        {
            get { return _comments; }
        }
        public override VisitorAction VisitCommentRangeStart(CommentRangeStart commentRangeStart)
        {
            return _OnCommentRangeStart(commentRangeStart); 
        }
        /// <summary>
        /// The number is the count of comments gathered so far, which is the zero-based index in
        /// Comments of the next comment gathered.
        /// </summary>
        VisitorAction OnCommentRangeStartMark(CommentRangeStart commentRangeStart)
        {
            // Doubled braces are literal, so with two comments already gathered this writes
            // "{ℭ2}".
            _lineBuilder.AppendFormat("{{ℭ{0}}}", _comments.Count);
            return OnCommentRangeStart(commentRangeStart);
        }        
        VisitorAction OnCommentRangeStart(CommentRangeStart commentRangeStart)
        {
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitCommentRangeEnd(CommentRangeEnd commentRangeEnd)
        {
            return _OnCommentRangeEnd(commentRangeEnd); 
        }
        VisitorAction OnCommentRangeEndMark(CommentRangeEnd commentRangeEnd)
        {
            // Uses the same count as the range start, so a range with no comment gathered between
            // its start and end gets the same number at both ends.
            _lineBuilder.AppendFormat("{{℈{0}}}", _comments.Count);
            return OnCommentRangeEnd(commentRangeEnd);
        }
        VisitorAction OnCommentRangeEnd(CommentRangeEnd commentRangeStart)
        {
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitCommentStart(Comment comment)
        {
            return _OnCommentStart(comment); 
        }
        /// <summary>
        /// The comment is kept for the caller, and its body is skipped so that comment text never
        /// enters the document lines.
        /// </summary>
        VisitorAction OnCommentStartGather(Comment comment)
        {
            _comments.Add(comment);
            return OnCommentStartSkip(comment);
        }

        VisitorAction OnCommentStartSkip(Comment comment)
        {
            return VisitorAction.SkipThisNode;
        }
    }   

    /// <summary>
    /// Builds one line per paragraph from run text and decides, through swappable delegates, when
    /// runs and line ends are output at all.
    /// </summary>
    class ParsingVisitor : ParsingVisitorBase
    {
        /// <summary>
        /// Default run handler: hidden runs and runs in the font named in the check add nothing to
        /// the line.
        /// </summary>
        protected Action<Run, StringBuilder> _HandleTextRun = delegate (Run run, StringBuilder lineBuilder)
        {
            if (!run.Font.Hidden && run.Font.Name != "Wingdings")
                lineBuilder.Append(run.Text);
        };
        protected Action<FieldChar, StringBuilder> _HandleFieldLimit = MarkFieldLimit;
        /// <summary>
        /// Copied from options; when set, output starts switched off and is switched on only inside
        /// supported content controls.
        /// </summary>
        bool _isProtectedForm;
        /// <summary>
        /// True between a supported content-control start and its end; field ends and separators
        /// inside it may then switch output back on in a protected form.
        /// </summary>
        bool _isSdtVisit;
        /// <summary>
        /// Tracks whether the run and line delegates currently point to the no-op handlers, so that
        /// Activate and Deactivate can be called repeatedly.
        /// </summary>
        bool _isDeactivated;
        Action _OutputLine;
        Func<Run, VisitorAction> _OnRun;
        Func<FieldStart, VisitorAction> _OnFieldStart;
        Func<FieldSeparator, VisitorAction> _OnFieldSeparator;
        Func<FieldEnd, VisitorAction> _OnFieldEnd;
        protected Action<string> _HandleEndOfLine;
        /// <summary>
        /// Holds the text of the current paragraph; OutputLine hands it on and empties it.
        /// </summary>
        protected StringBuilder _lineBuilder;
        protected WordDocParser.WordDocParsing _opt;

        /// <summary>
        /// Null unless ShapeTreatment is not Simple, which HasShapes relies on.
        /// </summary>
        List<Shape> _shapes;
        Func<Shape, VisitorAction> _OnShapeStart;

        /// <summary>
        /// Stack of fields open at the current node, pushed at each field start and popped at each
        /// field end, so nested fields pair correctly.
        /// </summary>
        List<Field> _fields = new List<Field>();
        /// <summary>
        /// Stack of open drop-down fields; while it is not empty, other field characters neither
        /// mark nor switch output on.
        /// </summary>
        List<Field> _skipFields = new List<Field>();

        static void MarkFieldLimit(FieldChar fChar, StringBuilder lineBuilder)
        {
            lineBuilder.Append(GetFieldMark(fChar));
        }

        /// <summary>
        /// Start gives "{¤", end gives "¤}", and a separator gives a vertical-tab character. Any
        /// other FieldChar kind throws.
        /// </summary>
        internal static string GetFieldMark(FieldChar fChar)
        {
            if (fChar is FieldStart) return "{¤";
            if (fChar is FieldEnd) return "¤}";
            if (fChar is FieldSeparator) return "\x0b";
            throw new Exception("Bad programmer!");
        }

        public ParsingVisitor(Action<Run, StringBuilder> handleTextRun, Action<FieldChar, StringBuilder> handleFieldLimit
            , Action<string> handleEndOfLine, WordDocParser.WordDocParsing opt)
            : this(handleEndOfLine, opt)
        {
            _HandleTextRun = handleTextRun;
            _HandleFieldLimit = handleFieldLimit;
        }

        /// <summary>
        /// Picks each handler from the options. Output delegates depend on SuppressEmptyLines, and
        /// field handlers depend on MarkFieldBoundaries and OutputFieldData.
        /// </summary>
        public ParsingVisitor(Action<string> handleEndOfLine, WordDocParser.WordDocParsing opt)
        {
            _shapes = null;
            _OnShapeStart = OnShapeStartOutput;
            if (opt.ShapeTreatment != WordDocParser.SectionTreatment.Simple)
            {
                _shapes = new List<Shape>();
                _OnShapeStart = OnShapeStartGather;
            }

            _HandleEndOfLine = handleEndOfLine;

            _isProtectedForm = opt.IsProtectedForm;
            _OnRun = OnRunDoText;
            _OnFieldStart = OnFieldStart;
            _OnFieldSeparator = OnFieldSeparator;
            _OnFieldEnd = OnFieldEnd;

            if (opt.SuppressEmptyLines)
                _OutputLine = OutputLineNoEmpty;
            else
                _OutputLine = OutputLine;

            if (opt.MarkFieldBoundaries)
            {
                // With field data, the start is marked without switching output off, so the field
                // code is written after "{¤" and a separator character follows.
                if (opt.OutputFieldData)            
                {
                    _OnFieldStart = OnFieldStartMarkedWithData;
                    _OnFieldSeparator = OnFieldSeparatorWithData;
                }
                else
                {
                    // Without field data, the start is marked and output is switched off, so only
                    // the field result appears between the marks.
                    _OnFieldStart = OnFieldStartMarked;
                }
                _OnFieldEnd = OnFieldEndMarked;
            }

            _lineBuilder = new StringBuilder();
            // Deactivate does not read _opt, so it can run before _opt is set; Activate reads it,
            // so _opt must be assigned before any visit.
            if (_isProtectedForm) Deactivate();
            _opt = opt;
        }

        #region Form Terms
        // These are used when converting docs that are forms.
        // No data is generated for form fields that users need to
        // fill out.  On the other hand, data is included for 
        // fields that generate text (date fields or TOC's)
        void Deactivate()
        {
            // Points runs and line ends at no-ops; the line buffer keeps whatever it already
            // holds.
            if (!_isDeactivated)
            {
                _OnRun = OnRunDoNothing;
                _OutputLine = DoNothing;
                _isDeactivated = true;
            }
        }

        void Activate()
        {
            if (_isDeactivated)
            {
                _OnRun = OnRunDoText;
                // Restores the same line output the constructor chose from SuppressEmptyLines.
                _OutputLine = _opt.SuppressEmptyLines ? OutputLineNoEmpty : OutputLine;
                _isDeactivated = false;
            }
        }
        #endregion

        public override VisitorAction VisitRun(Run run)
        {
            return _OnRun(run); 
        }
        VisitorAction OnRunDoText(Run run)
        {
            _HandleTextRun(run, _lineBuilder);
            return OnRunDoNothing(run);
        }
        VisitorAction OnRunDoNothing(Run run)
        {//do nothing
            return VisitorAction.Continue;
        }

        /// <summary>
        /// While output is off this does nothing, so text gathered before a field stays in the
        /// buffer and is output with the line where output resumes.
        /// </summary>
        public override VisitorAction VisitParagraphEnd(Paragraph paragraph)
        {
            _OutputLine();
            return VisitorAction.Continue;
        }
        void OutputLineNoEmpty()
        {
            if (_lineBuilder.Length > 0)
                OutputLine();
        }
        /// <summary>
        /// Setting Length to zero reuses the buffer instead of allocating a new one for each
        /// paragraph.
        /// </summary>
        void OutputLine()
        {
            _HandleEndOfLine(_lineBuilder.ToString());
            _lineBuilder.Length = 0;
        }
        void DoNothing()
        { }

        public bool HasShapes
        {
            get { return _shapes.Count > 0; }
        }
        public IEnumerable<Shape> Shapes
        {
            get { return _shapes; }
        }
        /// <summary>
        /// The current line is flushed first, so shape text never joins the surrounding paragraph's
        /// line.
        /// </summary>
        public override VisitorAction VisitShapeStart(Shape shape)
        {
            _OutputLine();
            return _OnShapeStart(shape); 
        }
        VisitorAction OnShapeStartGather(Shape shape)
        {
            _shapes.Add(shape);
            return VisitorAction.SkipThisNode;
        }
        VisitorAction OnShapeStartOutput(Shape shape)
        {
            return VisitorAction.Continue;
        }

        /// <summary>
        /// Every field is pushed onto _fields, whether or not it is output, so VisitFieldEnd can
        /// always pop one.
        /// </summary>
        public override VisitorAction VisitFieldStart(FieldStart fieldStart)
        {
            _fields.Add(fieldStart.GetField());

            if (_skipFields.Count == 0)
            {
                // A drop-down outside any other drop-down flushes the line and opens a skip
                // region; the final OnFieldStart then switches output off.
                if (IsSpkipped(fieldStart.FieldType))
                {
                    _OutputLine();
                    _skipFields.Add(fieldStart.GetField());
                }
                else
                {
                    return _OnFieldStart(fieldStart);
                } 
            }
            else if (IsSpkipped(fieldStart.FieldType))
            {
                // A drop-down nested inside another is pushed too, so the region ends only at the
                // outer one's end.
                _skipFields.Add(fieldStart.GetField());
            }

            return OnFieldStart(fieldStart);
        }
        VisitorAction OnFieldStartMarkedWithData(FieldStart fieldStart)
        {
            // As in OnFieldStartMarked, only supported fields are marked, and the moved start of a
            // split field only once; its code was already output before the move.
            if (!_isDeactivated && IsSupported(fieldStart.FieldType))
                if (_cachedField == null)
                {
                    // Only this branch keeps output on, so the field code follows the start mark
                    // in the line.
                    _HandleFieldLimit(fieldStart, _lineBuilder);
                }
                else
                {
                    _cachedField = null;
                    return OnFieldStart(fieldStart);
                }
            return VisitorAction.Continue;
        }
        VisitorAction OnFieldStartMarked(FieldStart fieldStart)
        {
            if (!_isDeactivated && IsSupported(fieldStart.FieldType))
                if (_cachedField == null)
                {
                    _HandleFieldLimit(fieldStart, _lineBuilder);
                }
                else
                {//this will be part of a split TOC
                    // The cache is cleared here without a second start mark, and output is
                    // switched off for the code.
                    _cachedField = null;
                }
            return OnFieldStart(fieldStart);
        }
        VisitorAction OnFieldStart(FieldStart fieldStart)
        {
            Deactivate();
            return VisitorAction.Continue;
        }

        /// <summary>
        /// Set when a split field's start, code and separator are moved into the next node; the
        /// next marked start clears it.
        /// </summary>
        Field _cachedField = null;
        public override VisitorAction VisitFieldSeparator(FieldSeparator fieldSeparator)
        {
            if (_skipFields.Count > 0)
                return VisitorAction.Continue;

            // Applies only to TOC or index fields whose separator ends its paragraph and that have
            // a following sibling to receive the code.
            if (fieldSeparator.NextSibling == null//a fully split field
                && IsSupported(fieldSeparator.FieldType)
                && fieldSeparator.ParentNode.NextSibling != null)//these fields have bodies
            {
                var hereTo = (CompositeNode)fieldSeparator.ParentNode.NextSibling;

                // Collects nodes from the separator back to the open field's start. Example:
                // [text, start, code, separator] gives [separator, code, start].
                var orderedNodes = new List<Node>(new Node[] { fieldSeparator });
                // Requires the innermost open field's start to be an earlier sibling in this same
                // parent.
                while (!orderedNodes.Last().PreviousSibling.Equals(_fields.Last().Start))
                    orderedNodes.Add(orderedNodes.Last().PreviousSibling);
                orderedNodes.Add(orderedNodes.Last().PreviousSibling);

                // Prepending in collected order, separator first and start last, leaves start,
                // code and separator in their original order at the head of the next node.
                foreach (var node in orderedNodes)
                {
                    node.Remove();
                    hereTo.PrependChild(node);
                }

                // Dropped from the open stack because the moved start is pushed again when its new
                // position is visited.
                _cachedField = _fields.Last(); _fields.Remove(_cachedField);

                // Output is switched on after the move, as at a normal separator, so the field
                // result in following paragraphs is written.
                if (!_isProtectedForm || _isSdtVisit) Activate();
            }

            return _OnFieldSeparator(fieldSeparator);
        }
        VisitorAction OnFieldSeparatorWithData(FieldSeparator fieldSeparator)
        {
            // While text is off (the moved code of a split field), no separator is output.
            if (_isDeactivated) return OnFieldSeparator(fieldSeparator);
            _lineBuilder.Append('\x0b');
            return VisitorAction.Continue;
        }
        VisitorAction OnFieldSeparator(FieldSeparator fieldSeparator)
        {
            // From the separator on, the field result is output, except in a protected form
            // outside a content control.
            if (!_isProtectedForm || _isSdtVisit) Activate();
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitFieldEnd(FieldEnd fieldEnd)
        {
            // Pops the innermost open field, matching the push in VisitFieldStart.
            _fields.Remove(_fields.Last());

            if (_skipFields.Count == 0)
            {
                return OnFieldEndFix(fieldEnd);
            }
            else
            {
                // Only the end of the innermost drop-down closes a skip level. Output comes back
                // on only when the last level closes.
                if(fieldEnd.Equals(_skipFields.Last().End))
                {
                    _skipFields.Remove(_skipFields.Last());
                    if (_skipFields.Count == 0) return OnFieldEnd(fieldEnd);
                }
            }

            return VisitorAction.Continue;
        }
        VisitorAction OnFieldEndFix(FieldEnd fieldEnd)
        {
            // A field end at the start of a paragraph is moved to the end of the previous
            // paragraph. The line holding the field text is already out, so the end mark, which
            // the empty line keeps out, is written on a line of its own.
            if (fieldEnd.PreviousSibling == null && IsSupported(fieldEnd.FieldType))
            {
                // Requires the paragraph holding the end to have a previous sibling that is a
                // composite node.
                var hereTo = (CompositeNode)fieldEnd.ParentNode.PreviousSibling;
                fieldEnd.Remove();
                hereTo.AppendChild(fieldEnd);
                var outcome = _OnFieldEnd(fieldEnd);
                // The end mark is written only if the marked handler skipped it because the line
                // was empty, and only while text output is on.
                if (_opt.MarkFieldBoundaries && _lineBuilder.Length == 0 && _OnRun == OnRunDoText)
                    _HandleFieldLimit(fieldEnd, _lineBuilder);
                _OutputLine();
                return outcome;
            }

            return _OnFieldEnd(fieldEnd);
        }
        VisitorAction OnFieldEndMarked(FieldEnd fieldEnd)
        {
            // If _lineBuilder is empty then the field has no content (i.e. control chars {¤fieldLogic¤}),
            // and no field mark will be added.  Only add field ends if there is something in the field.
            if (_lineBuilder.Length > 0 && IsSupported(fieldEnd.FieldType))
            {
                if (IsResultData(fieldEnd.FieldType))
                {
                    _OnRun = OnRunDoText;
                }
                // Ends are marked only while text output is on, so a field whose result is
                // suppressed gets no closing mark.
                if (_OnRun == OnRunDoText)
                {
                    _HandleFieldLimit(fieldEnd, _lineBuilder);
                }
            }
            return OnFieldEnd(fieldEnd);
        }
        /// <summary>
        /// Switches output back on after any field, except in a protected form outside a content
        /// control.
        /// </summary>
        VisitorAction OnFieldEnd(FieldEnd fieldEnd)
        {
            if (!_isProtectedForm || _isSdtVisit) Activate();
            return VisitorAction.Continue;
        }

        static HashSet<FieldType> _enterSilentlyFields = new HashSet<FieldType> //field contents won't be included
        {
            FieldType.FieldFormTextInput,
            FieldType.FieldCheckBox,
            FieldType.FieldRef,
            FieldType.FieldHidden,
            FieldType.FieldShape,
            FieldType.FieldInclude,
            FieldType.FieldTOC//obsolete
        };
        /// <summary>
        /// Drop-down is the only skip-over type. Its whole content, nested fields included, stays
        /// out of the lines until its own end.
        /// </summary>
        static HashSet<FieldType> _skipOverFields = new HashSet<FieldType> //skip fields entirely
        {
            FieldType.FieldDropDown
        };
        /// <summary>
        /// Only TOC and index fields get boundary marks and split-field and moved-end handling.
        /// </summary>
        static HashSet<FieldType> _supportedFields = new HashSet<FieldType> //fields that will be marked
        {
            FieldType.FieldTOC,
            FieldType.FieldIndex
        };
        static HashSet<FieldType> _resultFields = new HashSet<FieldType> //field type results to be included
        {
            FieldType.FieldRef,
            FieldType.FieldHidden,
            FieldType.FieldShape,
            FieldType.FieldInclude
        };

        static bool IsSpkipped(FieldType type)
        {
            return _skipOverFields.Contains(type);
        }
        static bool IsSupported(FieldType type)
        {
            return _supportedFields.Contains(type);
        }
        static bool IsResultData(FieldType type)
        {
            return _resultFields.Contains(type);
        }

        public override VisitorAction VisitStructuredDocumentTagStart(StructuredDocumentTag sdt)
        {
            // Flushes first, so content-control text starts on a line of its own.
            _OutputLine();

            // Unsupported types, locked contents, placeholder text and temporary controls are
            // skipped whole.
            if (!IsSupportedStd(sdt) || sdt.LockContents || sdt.IsShowingPlaceholderText || sdt.IsTemporary)
                return VisitorAction.SkipThisNode;

            _isSdtVisit = true;
            // In a protected form, output is off by default and switched on only for supported
            // content controls.
            if (_isProtectedForm) Activate();
            return VisitorAction.Continue; 
        }

        /// <summary>
        /// An exclusion list: the types named return false, and every other SdtType counts as
        /// supported.
        /// </summary>
        bool IsSupportedStd(StructuredDocumentTag sdt)
        {
            switch (sdt.SdtType)
            {
                case SdtType.BuildingBlockGallery:
                case SdtType.Checkbox:
                case SdtType.ComboBox:
                case SdtType.DropDownList:
                case SdtType.Group:
                case SdtType.Picture:
                case SdtType.PlainText:
                case SdtType.None:
                case SdtType.Bibliography:
                case SdtType.Citation:
                case SdtType.Equation:
                case SdtType.Date:
                    return false;
                default:
                    return true;
            }
        }

        public override VisitorAction VisitStructuredDocumentTagEnd(StructuredDocumentTag sdt)
        {
            // Flushes the control's last line, then restores the protected-form default of no
            // output.
            _OutputLine();
            if (_isProtectedForm) Deactivate();
            _isSdtVisit = false;
            return VisitorAction.Continue; 
        }
    }

    /// <summary>
    /// By default, content controls and Office Math subtrees are skipped. ParsingVisitor overrides
    /// only the content-control case, so equation content never enters the lines.
    /// </summary>
    abstract class ParsingVisitorBase: DocumentVisitor
    {
        public override VisitorAction VisitStructuredDocumentTagStart(StructuredDocumentTag sdt)
        {
            return VisitorAction.SkipThisNode; 
        }
        public override VisitorAction VisitOfficeMathStart(Aspose.Words.Math.OfficeMath officeMath)
        {
            return VisitorAction.SkipThisNode; 
        }
    }
}
