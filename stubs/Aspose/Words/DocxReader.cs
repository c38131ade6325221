// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
namespace Aspose.Words
{
    static class DocxReader
    {
        internal static void Read(Document doc, byte[] bytes, string ext) => throw new System.NotSupportedException("Aspose.Words.Document(.docx) load");
    }
    static class DocxWriter
    {
        internal static byte[] Write(Document doc, string ext) => throw new System.NotSupportedException("Aspose.Words.Document.Save(.docx)");
    }
    static class TextImport
    {
        internal static void ReadRtf(Document doc, byte[] bytes) => throw new System.NotSupportedException("Aspose.Words.Document(.rtf) load");
        internal static void ReadText(Document doc, byte[] bytes) => throw new System.NotSupportedException("Aspose.Words.Document(.txt) load");
    }
}
