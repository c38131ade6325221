/*
 * Picks a reader or writer from the path's upper-cased extension for four operations. ParseText
 * streams text pieces to a callback, ExtractText writes the text to a file, and
 * CreateTranslatedDocument and ReinsertTranslation rebuild a translated file. Word, RTF, TXT and
 * PDF appear only in the two text operations, so the two rebuild operations refuse them with the
 * same NotSupportedException as any unknown extension. TryFixXml is separate from the dispatch: it
 * repairs or escapes markup fragments.
 */
using System;
using System.IO;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml;
using Dorvevex.ContentParsing.Documents;
using Dorvevex.LogiTrans2;

namespace Dorvevex.ContentParsing
{
    /// <summary>
    /// Hands a document to the format class of its extension (compared case-insensitively).
    /// </summary>
    public static class Parser
    {
        /// <summary>
        /// Hands each piece of the document's text to handleText. The XML rules may be null, in
        /// which case the tag types are guessed; doPptNotes also reads PowerPoint notes.
        /// </summary>
        public static void ParseText(string path, bool doPptNotes, XmlRuleSet xmlRuleSet, Action<string> handleText)
        {
            // A path without an extension gives "", which no case lists, so it falls to default
            // and throws.
            switch (Extension(path))
            {
                case ".DOC": case ".DOCX": case ".DOCM": case ".DOT": case ".DOTX": case ".DOTM":
                    WordDocParser.ParseText(path, handleText); break;
                case ".RTF": Rtf.ParseText(path, handleText); break;
                case ".TXT": Legacy.ParseAnyText(path, handleText); break;
                case ".XLS": case ".XLSX": case ".XLSM": Excel.ParseText(path, handleText); break;
                case ".PPT": case ".PPTX": case ".PPTM": PowerPoint.ParseText(path, doPptNotes, handleText); break;
                case ".PDF": Pdf.ParseText(path, handleText); break;
                case ".HTM": case ".HTML": Html.ParseText(path, handleText); break;
                case ".MHT": case ".MHTML": MHTML.ParseText(path, handleText); break;
                case ".XML": Xml.ParseText(path, xmlRuleSet?.Rules, handleText); break;
                case ".XLF": case ".XLIFF": case ".SDLXLIFF": XliffParsing.ParseText(path, handleText); break;
                case ".PO": PortableObjectFile.ParseText(path, handleText); break;
                case ".YAML": Yaml.ParseText(path, handleText); break;
                case ".IDML": InDesign.ParseText(path, handleText); break;
                // NotSupported builds the exception and this line throws it, so its stack trace
                // starts in this method.
                default: throw NotSupported(path);
            }
        }

        /// <summary>
        /// Writes the document's text to txtPath. A format without a reader of its own goes to
        /// fallbackTextExtract(srcPath, txtPath), or is refused when there is none.
        /// </summary>
        public static void ExtractText(string srcPath, string txtPath, bool doPptNotes, Action<string, string> fallbackTextExtract, XmlRuleSet xmlRuleSet)
        {
            // The extension is matched the same way as in ParseText; for example, "Deck.PpTx"
            // reaches the PowerPoint case.
            switch (Extension(srcPath))
            {
                case ".DOC": case ".DOCX": case ".DOCM": case ".DOT": case ".DOTX": case ".DOTM":
                    WordDocParser.ExtractText(srcPath, txtPath); break;
                case ".RTF": Rtf.ExtractText(srcPath, txtPath); break;
                case ".TXT": Documents.Text.ExtractText(srcPath, txtPath); break;
                case ".XLS": case ".XLSX": case ".XLSM": Excel.ExtractText(srcPath, txtPath); break;
                case ".PPT": case ".PPTX": case ".PPTM": PowerPoint.ExtractText(srcPath, txtPath, doPptNotes); break;
                case ".PDF": Pdf.ExtractText(srcPath, txtPath); break;
                case ".HTM": case ".HTML": Html.ExtractText(srcPath, txtPath); break;
                case ".MHT": case ".MHTML": MHTML.ExtractText(srcPath, txtPath); break;
                case ".XML": Xml.ExtractText(srcPath, txtPath, xmlRuleSet?.Rules); break;
                case ".XLF": case ".XLIFF": case ".SDLXLIFF": Xliff.ExtractText(srcPath, txtPath); break;
                case ".PO": PortableObjectFile.ExtractText(srcPath, txtPath); break;
                case ".YAML": Yaml.ExtractText(srcPath, txtPath); break;
                case ".IDML": InDesign.ExtractText(srcPath, txtPath); break;
                default:
                    // Only an unlisted extension consults the fallback; a listed format never
                    // reaches it, even when its own reader fails.
                    if (fallbackTextExtract == null)
                        throw NotSupported(srcPath);
                    fallbackTextExtract(srcPath, txtPath);
                    break;
            }
        }

        /// <summary>
        /// Writes the translation of a non-Word source, read from srcFileStream, with the
        /// translated segments of ltData.
        /// </summary>
        internal static void CreateTranslatedDocument(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
        {
            // The format comes from ltData.SourceFilePath, not from tgtFilePath, so the stream is
            // read as the recorded source's type whatever the target is named.
            switch (Extension(ltData.SourceFilePath))
            {
                case ".XLS": case ".XLSX": case ".XLSM": Excel.ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData); break;
                case ".PPT": case ".PPTX": case ".PPTM": PowerPoint.ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData); break;
                case ".HTM": case ".HTML": Html.ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData); break;
                case ".MHT": case ".MHTML": MHTML.ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData); break;
                case ".XML": Xml.ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData); break;
                case ".XLF": case ".XLIFF": case ".SDLXLIFF": Xliff.ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData); break;
                case ".PO": PortableObjectFile.ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData); break;
                case ".YAML": Yaml.ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData); break;
                case ".IDML": InDesign.ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData); break;
                default: throw NotSupported(ltData.SourceFilePath);
            }
        }

        /// <summary>
        /// Writes the translation of a non-Word source from its translated user document.
        /// </summary>
        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            // The switch uses the extension of srcFilePath only; ltDocPath and outFilePath are
            // passed through to the format class unchanged.
            switch (Extension(srcFilePath))
            {
                case ".XLS": case ".XLSX": case ".XLSM": Excel.ReinsertTranslation(ltDocPath, srcFilePath, outFilePath); break;
                case ".PPT": case ".PPTX": case ".PPTM": PowerPoint.ReinsertTranslation(ltDocPath, srcFilePath, outFilePath); break;
                case ".HTM": case ".HTML": Html.ReinsertTranslation(ltDocPath, srcFilePath, outFilePath); break;
                case ".MHT": case ".MHTML": MHTML.ReinsertTranslation(ltDocPath, srcFilePath, outFilePath); break;
                case ".XML": Xml.ReinsertTranslation(ltDocPath, srcFilePath, outFilePath, null); break;
                case ".XLF": case ".XLIFF": case ".SDLXLIFF": Xliff.ReinsertTranslation(ltDocPath, srcFilePath, outFilePath); break;
                case ".PO": PortableObjectFile.ReinsertTranslation(ltDocPath, srcFilePath, outFilePath); break;
                case ".YAML": Yaml.ReinsertTranslation(ltDocPath, srcFilePath, outFilePath); break;
                case ".IDML": InDesign.ReinsertTranslation(ltDocPath, srcFilePath, outFilePath); break;
                default: throw NotSupported(srcFilePath);
            }
        }

        /// <summary>
        /// Returns markup that XmlNode.InnerXml accepts: the given markup with stray '&amp;' and
        /// '&lt;' escaped if that makes it well-formed, else the whole text escaped.
        /// </summary>
        public static string TryFixXml(string xml)
        {
            // Keeps '&' that opens a decimal reference (&#38;), a hex reference (&#x26;) or a name
            // ending in ';'. It rewrites any other '&' as "&amp;": "Tom & Jerry &amp; Co" becomes
            // "Tom &amp; Jerry &amp; Co". A name such as "&foo;" is kept here, but LoadXml then
            // rejects it as undeclared, so the catch path handles it.
            string fixedXml = Regex.Replace(xml, "&(?!#[0-9]+;|#x[0-9A-Fa-f]+;|[A-Za-z][A-Za-z0-9]*;)", "&amp;");
            // A '<' followed by a letter, '_', '/', '!' or '?' may start markup and is kept. Any
            // other '<' becomes "&lt;", so "3 < 4" becomes "3 &lt; 4" and "<b>x</b>" is unchanged.
            fixedXml = Regex.Replace(fixedXml, "<(?![A-Za-z_/!?])", "&lt;");
            try
            {
                // The fragment is wrapped in one element because it may hold bare text or several
                // top-level elements. LoadXml alone would reject both.
                new XmlDocument().LoadXml("<x>" + fixedXml + "</x>");
                return fixedXml;
            }
            catch (XmlException)
            {
                // The original input is escaped rather than fixedXml, so "&amp;" is not escaped
                // twice. "<b>open" survives both regexes and fails to load, which gives
                // "&lt;b&gt;open".
                return SecurityElement.Escape(xml);
            }
        }

        /// <summary>
        /// Path.GetExtension keeps the leading dot. ToUpperInvariant avoids culture-specific
        /// casing, so ".docx" always becomes ".DOCX". A null path yields null here and throws
        /// NullReferenceException.
        /// </summary>
        private static string Extension(string path) => Path.GetExtension(path).ToUpperInvariant();

        /// <summary>
        /// The message shows the extension in its original case, such as ".Foo", not the
        /// upper-cased form used for matching.
        /// </summary>
        private static NotSupportedException NotSupported(string path) =>
            new NotSupportedException($"No text extraction for '{Path.GetExtension(path)}' files: {path}");
    }
}
