/*
 * Reads translated content back out of Word documents whose first table holds one row per
 * translatable unit, and converts documents to PDF. The per-format readers pair a small loader
 * object with LtDocPassThru. That method walks the table rows, joins the chosen cell's paragraphs
 * with the loader's break string and passes the kept rows to the loader. INX reading walks the
 * table itself, while XML, XLIFF and HTML reading delegate to TaggedTextDocWriter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using Dorvevex.ContentParsing.Custom.InDesign;

namespace Dorvevex.ContentParsing.Documents
{
    public static class Word
    {
        /// <summary>
        /// The INX reader treats a cell whose text is only CHAR_7 as empty, and strips this
        /// character from the text it keeps.
        /// </summary>
        private static readonly string CHAR_7 = new string((char)7, 1);
        private static readonly string CHAR_13 = new string('\r', 1);

        /// <summary>
        /// Hands License.SetLicense to TxBase before any member of this class runs, so it precedes
        /// every document opened here.
        /// </summary>
        static Word()
        {
            TxBase.GrantAsposeLicense(new License().SetLicense);
        }

        /// <summary>
        /// The output format follows from the extension of pdfPath, which is how Aspose's
        /// Save(string) chooses it.
        /// </summary>
        public static void ConvertToPdf(string docPath, string pdfPath)
        {
            Document doc = new Document(docPath);
            doc.Save(pdfPath);
        }

        internal static IdmlContent ReadTranslatedInDesignContent(string ltDocPath)
        {
            IdmlLoader loader = new IdmlLoader();
            LtDocPassThru(ltDocPath, loader.BrFormat, pureText => true, loader.GetText);
            return new IdmlContent(loader.Content);
        }

        internal static List<string> ReadTranslatedPowerPointContent(string ltDocPath, out bool hasNotes)
        {
            PptLoader loader = new PptLoader();
            LtDocPassThru(ltDocPath, loader.BrFormat, loader.ValidateText, loader.GetText, loader.GetDocInfo);
            hasNotes = loader.HasNotes;
            return loader.Content;
        }

        internal static List<string> ReadTranslatedExcelContent(string ltDocPath)
        {
            XlsLoader loader = new XlsLoader();
            LtDocPassThru(ltDocPath, loader.BrFormat, pureText => true, loader.GetText);
            return loader.Content;
        }

        /// <summary>
        /// When getDocInfo is given, it sees the document before any row is read. Rows that fail
        /// validateText are dropped without using up an index, so getText receives 0, 1, 2 and so
        /// on over the kept rows only.
        /// </summary>
        private static void LtDocPassThru(string ltDocPath, string brFormat, Func<string, bool> validateText, Action<int, string> getText, Action<Document> getDocInfo = null)
        {
            Document ltDoc = new Document(ltDocPath);
            // Only the first table of the first section is read; a null result stops the pass with
            // an exception.
            Table t = ltDoc.Sections[0].Body.Tables[0];
            if (t == null)
            {
                throw new Exception("Cannot process Word file - Wrong table format");
            }

            if (getDocInfo != null)
            {
                getDocInfo(ltDoc);
            }

            int i = 0;
            foreach (Row r in t)
            {
                // A one-cell row is read from that cell; any wider row is read from its second
                // cell.
                int cellInUse = r.Cells.Count == 1 ? 0 : 1;
                StringBuilder text = new StringBuilder();
                foreach (Paragraph p in r.Cells[cellInUse])
                {
                    // The break string goes between paragraphs, never after the last one:
                    // paragraphs A and B yield A, then brFormat, then B.
                    if (text.Length > 0)
                    {
                        text.Append(brFormat);
                    }
                    foreach (Run run in p.Runs)
                    {
                        text.Append(run.Text);
                    }
                }
                string full = text.ToString();
                if (validateText(full))
                {
                    getText(i++, full);
                }
            }
        }

        internal static List<string> ReadTranslatedInxContent(string ltDocPath)
        {
            var content = new List<string> { };
            string text = string.Empty;
            Document ltDoc = new Document(ltDocPath);
            Table t = ltDoc.Sections[0].Body.Tables[0];
            foreach (Row r in t)
            {
                // The third cell is used unless it holds only CHAR_7, in which case the fourth is
                // read. Rows therefore need at least three cells, and four when the third is
                // empty.
                if (r.Cells[2].GetText() != CHAR_7)
                {
                    text = r.Cells[2].GetText();
                }
                else
                {
                    text = r.Cells[3].GetText();
                }

                text = text.Replace(CHAR_7, "");
                // Carriage returns become U+2029 PARAGRAPH SEPARATOR and line feeds become U+2028
                // LINE SEPARATOR.
                text = text.Replace(CHAR_13, "\u2029");
                text = text.Replace('\n', '\u2028');

                content.Add(text);
            }
            return content;
        }

        internal static List<string> ReadTranslatedXmlContent(string ltDocPath)
        {
            return TaggedTextDocWriter.GetReinserts(ltDocPath).ToList();
        }

        internal static Dictionary<string, XliffTransUnit> ReadTranslatedXliffContent(string ltDocPath)
        {
            return TaggedTextDocWriter.GetXliffReinserts(ltDocPath);
        }

        internal static List<TaggedTextFragment> ReadTranslatedHtmlContent(string ltDocPath)
        {
            return TaggedTextDocWriter.GetHtmlReinsterts(ltDocPath);
        }

        /// <summary>
        /// Stores text by row index, so the content maps each kept-row number to its text; every
        /// row passes validation here.
        /// </summary>
        private class IdmlLoader
        {
            public readonly Dictionary<int, string> Content;
            public readonly string BrFormat = Environment.NewLine;
            public IdmlLoader()
            {
                Content = new Dictionary<int, string>();
            }
            public void GetText(int i, string text)
            {
                Content[i] = text;
            }
        }

        private class PptLoader
        {
            public readonly List<string> Content;
            public bool HasNotes { get; private set; }
            /// <summary>
            /// PowerPoint text uses (char)11 between paragraphs, while the IDML and Excel loaders
            /// use Environment.NewLine.
            /// </summary>
            public readonly string BrFormat = ((char)11).ToString();
            public PptLoader()
            {
                Content = new List<string>();
            }
            public void GetText(int i, string text)
            {
                Content.Add(text);
            }
            public void GetDocInfo(Document ltDoc)
            {
                // HasNotes is true only when the document's keywords property contains the
                // %PptAvecNotes% marker.
                this.HasNotes = ltDoc.BuiltInDocumentProperties.Keywords.Contains("%PptAvecNotes%");
            }
            /// <summary>
            /// Rows whose text begins with either marker prefix are skipped and do not take an
            /// index.
            /// </summary>
            public bool ValidateText(string text)
            {
                return !text.StartsWith("<******* #") && !text.StartsWith("<******* — *******>");
            }
        }

        private class XlsLoader
        {
            public readonly List<string> Content;
            public readonly string BrFormat = Environment.NewLine;
            public XlsLoader()
            {
                Content = new List<string>();
            }
            public void GetText(int i, string text)
            {
                Content.Add(text);
            }
        }
    }
}
