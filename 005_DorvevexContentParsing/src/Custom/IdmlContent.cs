using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;

namespace Dorvevex.ContentParsing.Custom.InDesign
{
    /// <summary>
    /// The text of an InDesign (IDML) document: one entry per paragraph of its stories, keyed
    /// 0..n-1 in the order of the stories in the package. A paragraph is the text of its Content
    /// elements up to a Br element; a forced line break (U+2028) in it is read as a newline.
    /// </summary>
    public class IdmlContent
    {
        private const string LineSeparator = "\u2028";

        public IdmlContent(Dictionary<int, string> content)
        {
            Content = content;
        }

        public Dictionary<int, string> Content { get; }

        public static IdmlContent LoadFromIdmlFile(string path)
        {
            var content = new Dictionary<int, string>();
            using (var package = ZipFile.OpenRead(path))
            {
                foreach (var story in Stories(package))
                {
                    XmlDocument storyXml = LoadStory(story);
                    foreach (var paragraph in Paragraphs(storyXml))
                        content.Add(content.Count, string.Concat(paragraph.Select(c => c.InnerText)).Replace(LineSeparator, Environment.NewLine));
                }
            }
            return new IdmlContent(content);
        }

        /// <summary>
        /// Writes a copy of the IDML package with each paragraph that has an entry replaced by
        /// that entry: its text goes into the paragraph's first Content element, and the
        /// paragraph's other Content elements are emptied.
        /// </summary>
        public void OutputToIdml(Stream srcIdml, string outPath)
        {
            using (var outFile = new FileStream(outPath, FileMode.Create))
                srcIdml.CopyTo(outFile);

            int key = 0;
            using (var package = ZipFile.Open(outPath, ZipArchiveMode.Update))
            {
                foreach (var story in Stories(package))
                {
                    XmlDocument storyXml = LoadStory(story);
                    foreach (var paragraph in Paragraphs(storyXml))
                    {
                        if (Content.TryGetValue(key++, out string text))
                        {
                            paragraph[0].InnerText = text.Replace("\r\n", LineSeparator).Replace("\n", LineSeparator);
                            foreach (var other in paragraph.Skip(1))
                                other.InnerText = "";
                        }
                    }
                    using (var stream = story.Open())
                    {
                        stream.SetLength(0);
                        using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                            storyXml.Save(writer);
                    }
                }
            }
        }

        private static IEnumerable<ZipArchiveEntry> Stories(ZipArchive package)
        {
            return package.Entries.Where(e => e.FullName.StartsWith("Stories/") && e.FullName.EndsWith(".xml")).ToList();
        }

        private static XmlDocument LoadStory(ZipArchiveEntry story)
        {
            var storyXml = new XmlDocument { PreserveWhitespace = true };
            using (var stream = story.Open())
                storyXml.Load(stream);
            return storyXml;
        }

        /// <summary>
        /// The Content elements of each paragraph, in document order; a paragraph without
        /// any Content element is left out.
        /// </summary>
        private static IEnumerable<List<XmlElement>> Paragraphs(XmlDocument storyXml)
        {
            var paragraph = new List<XmlElement>();
            foreach (XmlElement element in storyXml.SelectNodes("//Content|//Br").Cast<XmlElement>().ToList())
            {
                if (element.LocalName == "Content")
                {
                    paragraph.Add(element);
                }
                else if (paragraph.Count > 0)
                {
                    yield return paragraph;
                    paragraph = new List<XmlElement>();
                }
            }
            if (paragraph.Count > 0)
                yield return paragraph;
        }
    }
}
