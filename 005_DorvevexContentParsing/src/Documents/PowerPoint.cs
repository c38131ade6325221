/*
 * Turns a PowerPoint file into a flat list of strings and can write translated strings back into
 * the same file. Parcourir_Pptx walks every slide's text frames, and optionally its notes, using
 * Aspose.Slides. In Extract mode it collects each non-empty paragraph and adds marker lines for
 * each slide and each notes block. In Insert mode it replaces paragraphs, in that same order, from
 * a list that has no marker entries, and returns the unsaved presentation to SaveTranslation.
 * UserDocWriterPpt lays the extracted lines out as numbered rows of a Word table and records one
 * LogiTrans2.Block for each paragraph row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Slides;
using Aspose.Slides.Export;
using Aspose.Slides.Util;
using Aspose.Words;
using Dorvevex.ContentParsing.Documents;
using Dorvevex.ContentParsing.Reinsertion;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using SaveFormat = Aspose.Slides.Export.SaveFormat;
using Paragraph = Aspose.Slides.Paragraph;
using LineStyle = Aspose.Words.LineStyle;

namespace Dorvevex.ContentParsing.Documents
{
    static class PowerPoint
    {
        /// <summary>
        /// Saves a PPTX copy next to the source, with the source extension appended twice, so
        /// "a.ppt" is written as "a.ppt.ppt.ppt".
        /// </summary>
        public static void Test(string pptPath)
        {
            var pres = new Aspose.Slides.Presentation(pptPath);

            pres.Save(pptPath + Path.GetExtension(pptPath) + Path.GetExtension(pptPath), SaveFormat.Pptx);
        }

        /// <summary>
        /// Convert PPT file to a Word 2007+ using the LT tagging othe non exportable corpuses.
        /// </summary>
        #region convert PPT to Doc

        public static Document CreateUserDoc(string inDocPath, Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<LogiTrans2.Block> blocks, bool doPptNotes)
        {
            // Extraction finishes before any row is written, so the writer receives slide markers,
            // paragraphs and notes markers in traversal order.
            return CreateUserDocFromPowerPointContent(ExtractContent(inDocPath, doPptNotes), lang, segmentMethod, sentences, blocks, doPptNotes);
        }
        #endregion

        #region convert PPT
        /// <summary>
        /// Extract the PowerPoint text to a TXT format, one paragraph by line.
        /// </summary>
        public static void ExtractText(string inDocPath, string outTxtPath, bool doNotes)
        {
            // writer.WriteLine is the handler, so each kept line becomes one text line; the using
            // block closes the file even if parsing throws.
            using (var writer = new StreamWriter(outTxtPath))
                ParseText(inDocPath, doNotes, writer.WriteLine);
        }
        #endregion // ExtractText

        #region parse PPT
        public static void ParseText(string inDocPath, bool doNotes, Action<string> handleText)
        {
            // The slide and notes marker lines added during extraction are dropped here; with a
            // null handler the file is still read but nothing is passed on.
            foreach (var line in ExtractContent(inDocPath, doNotes))
                if (!line.StartsWith("<******* #") && !line.StartsWith("<******* — *******>") && handleText != null)
                    handleText(line);
        }
        #endregion // parse PPT

        #region create user doc

        private static Document CreateUserDocFromPowerPointContent(List<string> content, Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<LogiTrans2.Block> blocks, bool withNotes)
        {
            // The writer adds one table row per content line, and CloseDocument, from the base
            // writer, returns the finished document; after that WriteLine throws.
            var writer = new UserDocWriterPpt(lang, segmentMethod, sentences, blocks, withNotes);
            foreach (var line in content)
                writer.WriteLine(line);
            return writer.CloseDocument();
        }
        #endregion // create user doc

        class UserDocWriterPpt : UserDocTableWriter
        {
            /// <summary>
            /// Only stored here; the keyword written in the constructor records the same choice.
            /// </summary>
            bool _withNotes;
            /// <summary>
            /// Row counter shared by marker and paragraph rows; it supplies both the left-cell
            /// number and the Block Id.
            /// </summary>
            int _iNumero;

            #region constructor

            public UserDocWriterPpt(Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<LogiTrans2.Block> blocks, bool withNotes)
                : base(lang, segmentMethod, sentences, blocks)
            {
                _withNotes = withNotes;

                // Tags the output document's Keywords property, adding " %PptAvecNotes%" only when
                // notes were extracted.
                _doc.BuiltInDocumentProperties.Keywords = "%LogiTrans%" + (withNotes ? " %PptAvecNotes%" : "");
            }
            #endregion // constructor

            #region write line

            public void WriteLine(string text)
            {
                // _isClosed comes from the base writer, so rows can't be appended to a document
                // that has already been closed.
                if (_isClosed)
                    throw new ObjectDisposedException("UserDocWriterPpt");
                #region left col

                // The left cell is a narrow grey cell holding the row number in small Courier New,
                // centred and unwrapped.
                var leftCol = _docBuilder.InsertCell();
                leftCol.CellFormat.Width = 50;
                leftCol.CellFormat.Shading.BackgroundPatternColor = System.Drawing.Color.LightGray;
                leftCol.CellFormat.WrapText = false;
                leftCol.CellFormat.Borders.LineStyle = LineStyle.Single;
                leftCol.CellFormat.Borders.LineWidth = 1;
                leftCol.CellFormat.Borders.Color = System.Drawing.Color.DarkGray;
                _docBuilder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                _docBuilder.Font.Size = 8;
                _docBuilder.Font.Name = "Courier New";
                _docBuilder.Font.Bold = false;
                // Pre-increment makes the first row "00001"; the seventh line gives "00007",
                // padded to five digits.
                _docBuilder.Write(string.Format("{0:00000}", ++_iNumero));

                #endregion // left col

                #region right col

                // Marker lines get a bold, centred, grey cell and no Block, so the row numbers
                // they use never appear among the Block Ids.
                if (text.StartsWith("<******* #") || text.StartsWith("<******* — *******>"))
                {
                    _docBuilder.Font.Size = 11;
                    _docBuilder.Font.Name = "Courier New";
                    _docBuilder.Font.Bold = true;
                    var paragraph = _docBuilder.InsertCell();
                    paragraph.CellFormat.Width = 520;
                    paragraph.CellFormat.WrapText = true;
                    paragraph.CellFormat.Shading.BackgroundPatternColor = System.Drawing.Color.LightGray;
                    _docBuilder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                    _docBuilder.Write(text);
                }
                else
                {
                    // The font is set before the cell is inserted; builder font state applies to
                    // whatever is written next, not to the cell.
                    _docBuilder.Font.Size = 12;
                    _docBuilder.Font.Name = "Times New Roman";
                    _docBuilder.Font.Bold = false;
                    var rightCol = _docBuilder.InsertCell();
                    rightCol.CellFormat.Width = 520;
                    rightCol.CellFormat.Shading.ClearFormatting();
                    rightCol.CellFormat.WrapText = true;
                    _docBuilder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                    IReadOnlyList<int> pIdToInsert;
                    string reinsertData;
                    // Writes the paragraph as segmented, bookmarked text and returns the sentence
                    // ids and reinsertion data. The Block ties these to the row number: with a
                    // slide marker in row 00001 and the first paragraph in row 00002, the Id is
                    // "2".
                    UserDocWriter.WriteBookmarkedText(_docBuilder, text, _lang, _segmentMethod, _sentences, out pIdToInsert, out reinsertData);
                    _blocks.Add(new LogiTrans2.Block
                    {
                        Id = _iNumero.ToString(),
                        PIDs = pIdToInsert,
                        Data = reinsertData,
                    });
                }
                #endregion // right col

                // Closes the two-cell row, so the next WriteLine starts a new row.
                _docBuilder.EndRow();

            }
            #endregion // write line
        }

        #region C'EST TOUT CA MEME

        /// <summary>
        /// Holds one slide's paragraph texts and notes texts in two FIFO queues; NoteMode chooses
        /// which queue AddParagraph and GetNextParagraph use, so reads come back in the order the
        /// writes went in.
        /// </summary>
        class SlideData
        {
            Queue<string> _grafs;
            Queue<string> _notes;
            Queue<string> _q;

            public void AddParagraph(string text) { _q.Enqueue(text); }
            public string GetNextParagraph() { return _q.Dequeue(); }
            public bool NoteMode
            {
                // Reference comparison: true only while _q points at the notes queue.
                get { return _q == _notes; }
                set { _q = value ? _notes : _grafs; }
            }
            public bool HasNotes
            {
                get { return _notes.Count > 0; }
            }

            public SlideData()
            {
                // A new instance starts in paragraph mode, with _q and _grafs pointing at the same
                // queue.
                _q = _grafs = new Queue<string>();
                _notes = new Queue<string>();
            }
        }
        #endregion C'EST TOUT CA MEME

        static List<string> ExtractContent(string srcPptPath, bool doNotes)
        {
            var content = new List<string>();

            // The stream is opened read-only and closed once the traversal ends; in Extract mode
            // the target path is not needed, so it is empty.
            using (var pptFileStream = File.OpenRead(srcPptPath))
                Parcourir_Pptx(pptFileStream, "", PassThruMode.Extract, doNotes, content);

            return content;
        }

        internal static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
        {
            // The translated strings must follow the extraction order, one per non-empty
            // paragraph, because Insert mode matches them by position.
            var texts = ReinsertionEngine.GetTranslatedPowerPointContent(ltData);

            // The texts are copied into a new list because Parcourir_Pptx takes a List<string>.
            var content = Parcourir_Pptx(srcFileStream, tgtFilePath, PassThruMode.Insert, ltData.IncludesNotes, new List<string>(texts));
            content.SaveTranslation(tgtFilePath);
        }

        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            bool doNotes;
            // Also reports whether notes were part of the content, so Insert mode walks the notes
            // frames exactly when extraction did.
            var texts = Word.ReadTranslatedPowerPointContent(ltDocPath, out doNotes);
            
            using (var pptFileStream = File.OpenRead(srcFilePath))
            {
                var content = Parcourir_Pptx(pptFileStream, outFilePath, PassThruMode.Insert, doNotes, texts);
                content.SaveTranslation(outFilePath);
            }
        }

        /// <summary>
        /// The extension is compared in upper case, so ".pptx" and ".PPTX" both match; any other
        /// extension saves nothing.
        /// </summary>
        static void SaveTranslation(this Presentation p, string outFilePath)
        {
            switch (Path.GetExtension(outFilePath).ToUpperInvariant())
            {
                case ".PPTX":
                    p.Save(outFilePath, SaveFormat.Pptx);
                    break;
                case ".PPTM":
                    p.Save(outFilePath, SaveFormat.Pptm);
                    break;
                case ".PPT":
                    p.Save(outFilePath, SaveFormat.Ppt);
                    break;
            }
        }

        #region Méthode de parcours du document avec aspose slide

        /// <summary>
        /// Walks slides, then each slide's text frames, then its notes. Extract mode appends to
        /// content. Insert mode reads content by position and edits the presentation in place. The
        /// presentation is returned so the caller can save it.
        /// </summary>
        private static Presentation Parcourir_Pptx(Stream pptFileStream, string sFichierPptFinal, PassThruMode sMode, bool traiterNotes, List<string> content)
        {
            #region bidouille pour relire le pptx

            // A single counter passed by ref to every InsertParagraphs call, so the list position
            // carries over across frames, notes and slides.
            int inumeroParagraph = 0;

            #endregion

            #region Ouvrir Fichier PPTX
            Aspose.Slides.Presentation presentation = new Aspose.Slides.Presentation(pptFileStream);

            int iNumeroSlide = 0;
            foreach (ISlide islide in presentation.Slides)
            {
                Slide slide = (Slide)islide;
                iNumeroSlide++;

                #region Ecrire Numéro de Slide
                if (sMode == PassThruMode.Extract)
                    content.Add("<******* #" + iNumeroSlide.ToString() + " *******>");

                #endregion

                // Frame order comes from SlideUtil.GetAllTextBoxes; extraction and insertion both
                // use it, which keeps their positions aligned.
                var tfcs = SlideUtil.GetAllTextBoxes(slide);

                foreach (ITextFrame textFrame in tfcs)
                {
                    if (sMode == PassThruMode.Extract)
                    {
                        content.AddRange(ExtractParagraphs(textFrame.Paragraphs));
                    }
                    else if (sMode == PassThruMode.Insert)
                    {
                        InsertParagraphs(textFrame.Paragraphs, content, ref inumeroParagraph);
                    }
                }

                #region Notes PowerPoint
                // Notes are visited only when requested and when the slide has a notes slide with
                // a text frame; slides without notes add no notes marker.
                if (traiterNotes && slide.NotesSlideManager.NotesSlide != null && slide.NotesSlideManager.NotesSlide.NotesTextFrame != null)
                {
                    if (sMode == PassThruMode.Extract)
                    {
                        // Every notes block starts with this separator line; ParseText filters it
                        // out and the user document shows it as a marker row.
                        content.Add("<******* — *******>");
                        content.AddRange(ExtractParagraphs(slide.NotesSlideManager.NotesSlide.NotesTextFrame.Paragraphs));
                    }
                    else if (sMode == PassThruMode.Insert)
                    {
                        InsertParagraphs(slide.NotesSlideManager.NotesSlide.NotesTextFrame.Paragraphs, content, ref inumeroParagraph);
                    }
                }
                #endregion Notes PowerPoint
            }
            #endregion FIN :: Boucle sur les Slides

            return presentation;
        }
        /// <summary>
        /// Keeps only paragraphs with non-empty text. InsertParagraphs applies the same test, so
        /// the n-th extracted string maps to the n-th non-empty paragraph.
        /// </summary>
        private static List<string> ExtractParagraphs(IParagraphCollection grafs)
        {
            List<string> content = new List<string>();

            foreach (IParagraph paragraph in grafs)
            {
                Aspose.Slides.Paragraph p = (Aspose.Slides.Paragraph)paragraph;
                if (p.Text.Length > 0)
                {
                    content.Add(p.Text);
                }
            }
            return content;
        }
        /// <summary>
        /// Replaces each non-empty paragraph with the next list entry. It returns a log in which
        /// each paragraph gets line "1:" with its text, then "2:" when the entry equals the text,
        /// "3:" when the entry is blank, or "4:" with the new text.
        /// </summary>
        private static string InsertParagraphs(IParagraphCollection grafs, List<string> aListe, ref int iLigne)
        {
            StringBuilder message = new StringBuilder();

            foreach (IParagraph paragraph in grafs)
            {
                Aspose.Slides.Paragraph p = (Aspose.Slides.Paragraph)paragraph;
                if (p.Text.Length > 0)
                {
                    message.Append("1:" + p.Text + Environment.NewLine);

                    // An identical entry leaves the paragraph and all its formatting untouched.
                    if (aListe[iLigne] == p.Text)
                    {
                        message.Append("2: *** IDENTIQUE ***" + Environment.NewLine + Environment.NewLine);
                    }
                    else if (string.IsNullOrEmpty(aListe[iLigne].Trim()))
                    {
                        // A blank or whitespace-only entry keeps the original text instead of
                        // emptying the paragraph.
                        message.Append("3: *** CELLUVIDE ***" + Environment.NewLine + Environment.NewLine);
                    }
                    else
                    {
                        IPortion port = new Portion();
                        // The first portion is kept and given the new text, so the paragraph takes
                        // that portion's formatting; any other portions and their formatting are
                        // removed.
                        port = p.Portions[0];

                        p.Portions.Clear();

                        port.Text = aListe[iLigne];
                        p.Portions.Add(port);

                        message.Append("4:" + p.Text + Environment.NewLine + Environment.NewLine);
                    }

                    // The index stops at the last entry: with 3 entries it moves 0, 1, 2 and then
                    // stays at 2, so any further paragraphs get the last string.
                    if (iLigne < aListe.Count - 1) iLigne++;
                }
            }
            return message.ToString();
        }
        #endregion Méthode de parcours du document avec aspose slide

        #region Méthode de parcours du document avec aspose slide sans retour chariot et débogage

        /// <summary>
        /// Same slide and notes traversal as Parcourir_Pptx, but it opens the file by path and
        /// hands each non-empty paragraph to handleParagraph, together with a SlideData taken from
        /// getSlide.
        /// </summary>
        private static Presentation ParseDoc(string docPath, Queue<SlideData> content, Func<Queue<SlideData>, SlideData> getSlide, Action<SlideData, Paragraph> handleParagraph, bool doNotes)
        {
            var presentation = new Aspose.Slides.Presentation(docPath);
            foreach (ISlide islide in presentation.Slides)
            {
                var slide = (Slide)islide;

                // With GetNewSlide this creates and queues one SlideData per slide for collecting
                // text; with GetNextSlide it takes the slides back in the same order for applying
                // it.
                var slideContent = getSlide(content);

                var tfcs = SlideUtil.GetAllTextBoxes(slide);

                #region Contenu

                foreach (ITextFrame textFrame in tfcs)
                {
                    foreach (IParagraph paragraph in textFrame.Paragraphs)
                    {
                        var p = (Paragraph)paragraph;
                        if (p.Text.Length > 0)
                            handleParagraph(slideContent, p);
                    }
                }
                #endregion Contenu

                #region Notes PowerPoint
                if (doNotes && slide.NotesSlideManager.NotesSlide != null && slide.NotesSlideManager.NotesSlide.NotesTextFrame != null)
                {
                    // Notes paragraphs go to the notes queue; resetting NoteMode afterwards keeps
                    // later calls on the paragraph queue.
                    slideContent.NoteMode = true;
                    foreach (IParagraph paragraph in slide.NotesSlideManager.NotesSlide.NotesTextFrame.Paragraphs)
                    {
                        var p = (Paragraph)paragraph;
                        if (p.Text.Length > 0)
                            handleParagraph(slideContent, p);
                    }
                    slideContent.NoteMode = false;
                }
                #endregion Notes PowerPoint
            }

            return presentation;
        }
        /// <summary>
        /// Same portion replacement as InsertParagraphs, but with no comparison: it always takes
        /// the next queued text, and Dequeue throws if the queue is empty.
        /// </summary>
        private static void SetParagraphText(Paragraph graf, SlideData slideContent)
        {
            var port = graf.Portions[0];

            graf.Portions.Clear();

            port.Text = slideContent.GetNextParagraph();
            graf.Portions.Add(port);
        }
        /// <summary>
        /// Queues the paragraph text in whichever queue NoteMode currently selects.
        /// </summary>
        private static void GetParagraphText(Paragraph graf, SlideData slideContent)
        {
            slideContent.AddParagraph(graf.Text);
        }
        private static SlideData GetNextSlide(Queue<SlideData> content)
        {
            return content.Dequeue();
        }
        /// <summary>
        /// Enqueueing the new SlideData here keeps the queue in slide order for a later pass using
        /// GetNextSlide.
        /// </summary>
        private static SlideData GetNewSlide(Queue<SlideData> content)
        {
            var slideContent = new SlideData();
            content.Enqueue(slideContent);
            return slideContent;
        }

        #endregion Méthode de parcours du document avec aspose slide


    }
}
