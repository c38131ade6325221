// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// The document: loading (.docx family, .rtf, plain text), saving (.docx family), protection, revisions and run joining.
using System;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using Aspose.Words.Properties;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class Document : DocumentBase
    {
        internal byte[] _package;
        internal StyleSheet _styles;
        internal W.Styles _newStyles;
        internal ProtectionType _protection = ProtectionType.NoProtection;
        internal bool _removeMacros;

        public Document() => InitBlank();

        /// <summary>A blank document: one section whose body holds one empty paragraph, in Times New Roman 12 pt.</summary>
        internal void InitBlank()
        {
            _newStyles = new W.Styles(new W.DocDefaults(
                new W.RunPropertiesDefault(new W.RunPropertiesBaseStyle(
                    new W.RunFonts { Ascii = "Times New Roman", HighAnsi = "Times New Roman", ComplexScript = "Times New Roman", EastAsia = "Times New Roman" },
                    new W.FontSize { Val = "24" }, new W.FontSizeComplexScript { Val = "24" })),
                new W.ParagraphPropertiesDefault()));
            _styles = new StyleSheet(_newStyles, null);
            var section = new Section(this)
            {
                _sectPr = new W.SectionProperties(new W.PageSize { Width = 12240U, Height = 15840U },
                    new W.PageMargin { Top = 1440, Bottom = 1440, Left = 1440U, Right = 1440U, Header = 720U, Footer = 720U, Gutter = 0U })
            };
            AppendChild(section);
            section.AppendChild(new Body(this)).As<Body>().AppendChild(new Paragraph(this));
        }

        public Document(string fileName) => Load(File.ReadAllBytes(fileName), Path.GetExtension(fileName));

        public Document(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            // A stream has no extension, so HTML content read from a stream falls through to
            // plain-text import here. Aspose.Words would detect its format from the content.
            Load(ms.ToArray(), null);
        }

        void Load(byte[] bytes, string extension)
        {
            string ext = extension?.ToLowerInvariant();
            // Binary Word 97-2003 files are refused here, although Aspose.Words loads .doc and
            // .dot. HTML, MHTML, ODT and WordprocessingML XML, which Aspose.Words also loads, are
            // refused by their extension further down.
            if (bytes.Length >= 4 && bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0)
                throw new NotSupportedException("Binary Word 97-2003 documents (.doc, .dot) cannot be loaded: the Aspose.Words stand-in reads .docx/.docm/.dotx/.dotm, .rtf and plain text only.");
            if (bytes.Length >= 2 && bytes[0] == (byte)'P' && bytes[1] == (byte)'K')
                DocxReader.Read(this, bytes, ext);
            else if (Encoding.ASCII.GetString(bytes, 0, System.Math.Min(bytes.Length, 5)) == "{\\rtf")
                TextImport.ReadRtf(this, bytes);
            else if (ext is ".htm" or ".html" or ".mht" or ".mhtml" or ".xml" or ".odt" or ".ott" or ".wpd" or ".doc" or ".dot")
                throw new NotSupportedException($"Documents of type {ext} cannot be loaded: the Aspose.Words stand-in reads .docx/.docm/.dotx/.dotm, .rtf and plain text only.");
            else
                TextImport.ReadText(this, bytes);
        }

        public override NodeType NodeType => NodeType.Document;
        public SectionCollection Sections => new SectionCollection(this);
        public Section FirstSection => Sections[0];
        public BuiltInDocumentProperties BuiltInDocumentProperties { get; } = new BuiltInDocumentProperties();
        public ProtectionType ProtectionType => _protection;
        public bool TrackRevisions { get; set; }

        public void Unprotect() => _protection = ProtectionType.NoProtection;
        public void RemoveSmartTags() { }   // smart tags are unwrapped when a document is loaded
        /// <summary>
        /// This only records a flag. Aspose.Words removes the document's macros at once.
        /// </summary>
        public void RemoveMacros() => _removeMacros = true;

        /// <summary>Saves by the file's extension: the .docx family, plain text or simple RTF; other formats are not written by the stand-in.</summary>
        public void Save(string fileName)
        {
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            if (ext is ".docx" or ".docm" or ".dotx" or ".dotm")
                File.WriteAllBytes(fileName, DocxWriter.Write(this, ext));
            else if (ext == ".txt")
                File.WriteAllText(fileName, TextExport.Text(this), new UTF8Encoding(true));
            else if (ext == ".rtf")
                File.WriteAllText(fileName, TextExport.Rtf(this), Encoding.ASCII);
            else
                throw new NotSupportedException($"Saving as {ext} is not supported: the Aspose.Words stand-in writes .docx/.docm/.dotx/.dotm, .txt and .rtf only"
                    + (ext == ".pdf" ? " (PDF needs a page layout engine)." : "."));
        }

        /// <summary>Drops deleted content and keeps inserted content, so that the text is final.</summary>
        public void AcceptAllRevisions()
        {
            foreach (var n in Descendants().ToList())
            {
                if (n._deleted) { n.Remove(); continue; }
                OpenXmlElement props = n switch
                {
                    Paragraph p => p._pPr, Run r => r._rPr, Tables.Table t => t._tblPr, Tables.Cell c => c._tcPr, Section s => s._sectPr, _ => null,
                };
                if (n is Tables.Row row)
                {
                    if (row._props.Any(p => p.Descendants<W.Deleted>().Any())) { row.Remove(); continue; }
                    row._props.ForEach(StripRevisions);
                }
                if (props == null) continue;
                bool markDeleted = n is Paragraph para && para._pPr?.ParagraphMarkRunProperties?.GetFirstChild<W.Deleted>() != null;
                StripRevisions(props);
                if (markDeleted && n.NextSibling is Paragraph next)
                {
                    foreach (var child in next.ToList()) ((Paragraph)n).AppendChild(child);
                    next.Remove();
                }
            }
        }

        static void StripRevisions(OpenXmlElement props)
        {
            foreach (var e in props.Descendants().Where(e => e.LocalName is "rPrChange" or "pPrChange" or "tblPrChange" or "trPrChange" or "tcPrChange"
                or "sectPrChange" or "tblGridChange" or "numberingChange" or "ins" or "del" or "moveFrom" or "moveTo").ToList())
                e.Remove();
        }

        /// <summary>Merges neighbouring runs whose formatting is the same; gives the number of merges.</summary>
        public int JoinRunsWithSameFormatting()
        {
            int joined = 0;
            foreach (var run in Descendants().OfType<Run>().ToList())
            {
                if (run.ParentNode == null) continue;
                while (run.NextSibling is Run next && next._deleted == run._deleted
                    && (run._rPr?.OuterXml ?? new W.RunProperties().OuterXml) == (next._rPr?.OuterXml ?? new W.RunProperties().OuterXml))
                {
                    run.Text += next.Text;
                    next.Remove();
                    joined++;
                }
            }
            return joined;
        }

        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitDocumentStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitDocumentEnd(this);
    }

    static class NodeCasts
    {
        internal static T As<T>(this Node node) where T : Node => (T)node;
    }
}
