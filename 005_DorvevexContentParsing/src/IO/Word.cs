using Aspose.Words;

namespace Dorvevex.IO
{
    /// <summary>
    /// Opens and saves user documents; Aspose.Words finds the format from the file's content,
    /// and saves in the format of the extension.
    /// </summary>
    public static class Word
    {
        public static Document OpenRtf(string path) => new Document(path);

        public static Document OpenTextFile(string path) => new Document(path);

        public static void SaveDocument(Document doc, string path) => doc.Save(path);
    }
}
