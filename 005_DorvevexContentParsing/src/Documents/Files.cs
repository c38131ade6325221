/*
 * Merges the text of several source files into one Word document and one plain text file, file by
 * file: a hidden bold heading with the file path, then the extracted content. Extraction goes
 * through Parser.ExtractText into a temporary file. A failure is logged, stored in errors under
 * the file path and replaced by an error line, so one bad file does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Words;

namespace Dorvevex.ContentParsing.Documents
{
    public static class Files
    {
        public static void ExtractToMergedContentDoc(IEnumerable<string> srcFiles, string docPath, string txtPath, out Dictionary<string, Exception> errors, bool doPptNotes, Action<string, string> fallbackTextExtract, XmlRuleSet xmlRuleSet)
        {
            errors = new Dictionary<string, Exception>();
            var doc = new Document();
            var builder = new DocumentBuilder(doc);
            var txtWriter = new StreamWriter(txtPath);
            foreach (var file in srcFiles)
            {
                //Write file name (hidden)
                builder.Font.Size = 16;
                builder.Font.Bold = true;
                // Hidden text keeps the source path in the document without displaying it.
                builder.Font.Hidden = true;
                builder.ParagraphFormat.SpaceAfter = 12;
                builder.Write(file);

                string content;
                try
                {
                    content = ExtractContent(file, doPptNotes, fallbackTextExtract, xmlRuleSet);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error extracting text from file '" + System.IO.Path.GetFileName(file) + "'");
                    System.Diagnostics.Trace.WriteLine(ex);
                    errors.Add(file, ex);
                    // The placeholder goes into both outputs, so every input still gets its own
                    // content block, in input order.
                    content = "###ERROR: " + ex.Message;
                }

                //Write content
                builder.Font.Size = 12;
                builder.Font.Bold = false;
                builder.Font.Hidden = false;
                builder.ParagraphFormat.SpaceAfter = 6;
                // Ends the heading paragraph so the content starts on a paragraph of its own.
                builder.Writeln();
                builder.Writeln(content);

                // Only the content reaches the text file; file names are not written there.
                txtWriter.WriteLine(content);
            }
            txtWriter.Close();
            IO.Word.SaveDocument(doc, docPath);
        }

        private static string ExtractContent(string srcPath, bool withNotes, Action<string, string> fallbackTextExtract, XmlRuleSet xmlRuleSet)
        {
            // A random temporary name keeps separate extractions from writing to the same file.
            var txtPath = Path.Combine(IO.Path.GetTempPath(), Path.GetRandomFileName() + ".txt");

            Parser.ExtractText(srcPath, txtPath, withNotes, fallbackTextExtract, xmlRuleSet);
            var outText = File.ReadAllText(txtPath);
            File.Delete(txtPath);
            return outText;
        }
    }
}
