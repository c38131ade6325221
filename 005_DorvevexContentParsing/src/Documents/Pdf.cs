/*
 * Extracts plain text from PDF files paragraph by paragraph. ParsePdfDocument runs one
 * ParagraphAbsorber over every page and then hands each recognised paragraph to a callback.
 * ParseText flattens each paragraph's text to a single line, which ExtractText writes to a file
 * and ParseParagraphsTest sends to the trace output.
 */
using Aspose.Pdf;
using Aspose.Pdf.Text;
using Aspose.Words;
using Dorvevex.Globalization;
using Dorvevex.IO;
using Dorvevex.LogiTrans2;
using Dorvevex.Text.Segmentation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Color = System.Drawing.Color;
using Document = Aspose.Pdf.Document;
using Point = System.Drawing.Point;

namespace Dorvevex.ContentParsing.Documents
{
    public static class Pdf
    {
        /// <summary>
        /// Runs once before any member is used, passing the PDF license's SetLicense method to
        /// TxBase.GrantAsposeLicense.
        /// </summary>
        static Pdf() { TxBase.GrantAsposeLicense(new Aspose.Pdf.License().SetLicense); }

        public static void ParseText(string inDocPath, Action<string> handleText)
        {
            ParsePdfDocument(inDocPath, p => {
                // Runs of whitespace, including newlines, collapse to one space so each paragraph
                // fits on one output line. Bell characters are not matched by \s, so they are
                // replaced separately.
                handleText.Invoke(Regex.Replace(p.Text, @"\s+", " ").Replace('\a', ' '));
            });
        }

        public static void ExtractText(string inDocPath, string outTxtPath)
        {
            using (var outFile = new StreamWriter(outTxtPath))
            {
                ParseText(inDocPath, (t) =>
                {
                    outFile.WriteLine(t);
                });
            }
        }

        public static void ParseParagraphsTest(string path)
        {
            ParsePdfDocument(path, p => Trace.WriteLine(p.Text));
        }

        private static void ParsePdfDocument(string path, Action<MarkupParagraph> handleParagraph)
        {
            using (var doc = new Document(path))
            {
                var paragraphAbsorber = new ParagraphAbsorber();

                var exceptions = new List<Exception>();

                // A page that fails to parse is recorded and traced as a warning, and the
                // remaining pages are still visited.
                foreach (var page in doc.Pages)
                {
                    try
                    {
                        paragraphAbsorber.Visit(page);
                    }
                    catch (Exception e)
                    {
                        exceptions.Add(new Exception($"Warning: Page {page.Number} threw an exception: {e.Message}", e));
                        Trace.WriteLine(exceptions.Last().Message);
                    }
                }

                // The collected warnings are thrown together only when no page markup was produced
                // at all; otherwise they are dropped.
                if (paragraphAbsorber.PageMarkups.Count > 0)
                {
                    foreach (var pageMarkup in paragraphAbsorber.PageMarkups)
                    {
                        // A page's paragraphs are used directly when it has any; a page without
                        // them falls back to the paragraphs of its sections.
                        if (pageMarkup.Paragraphs.Count > 0)
                        {
                            foreach (MarkupParagraph paragraph in pageMarkup.Paragraphs)
                            {
                                handleParagraph?.Invoke(paragraph);
                            }
                        }
                        else
                        {
                            foreach (var section in pageMarkup.Sections)
                            {
                                foreach (MarkupParagraph paragraph in section.Paragraphs)
                                {
                                    handleParagraph?.Invoke(paragraph);
                                }
                            }
                        }
                    }
                }
                else throw new AggregateException("Failed to read PDF file.", exceptions);
            }
        }
    }
}
