// Stands in for the content access program ca/content.exe (outside, Windows-only, not to be had),
// written from the calls of 006_DorvevexIO/src/ContentParser.cs and its callers (Deformateur,
// LegacyBitextDoc). It takes /in="file" and /OPTION=value arguments, extracts the text with the
// project's own Parser and writes it to standard output, one line a paragraph without the
// whitespace around it, then "ok" to standard error; a failure writes its message to standard
// error instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Text;
using System.Text.RegularExpressions;
using Dorvevex.ContentParsing;

namespace ContentAccess
{
    static class Program
    {
        static readonly string[] FormatTags = { "<b>", "</b>", "<i>", "</i>", "<u>", "</u>" };

        /// <summary>
        /// Options, named in any case: in, the document; PPDIAPO=0 leaves out PowerPoint notes;
        /// FORMATS=1 keeps the b, i and u tags of an HTML document (a legacy bitext's formatting);
        /// props asks for the property block after the text ("&lt;&lt;PROP", then name=value lines).
        /// FRAME, TOCENTRY, defu8, lf and bidi are accepted and change nothing: Parser keeps text
        /// frames in the flow, reads HTML that is valid UTF-8 as UTF-8, gives a line for each
        /// paragraph and line break, and has no table of contents entries or right-to-left reordering.
        /// </summary>
        static int Main(string[] args)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var arg in args)
            {
                int equals = arg.IndexOf('=');
                if (equals > 0)
                    options[arg.Substring(0, equals).TrimStart('/')] = arg.Substring(equals + 1);
            }

            try
            {
                if (!options.TryGetValue("in", out string path))
                    throw new ArgumentException("No document: /in=\"file\" is missing.");

                bool keepFormats = Option(options, "FORMATS") == "1" && IsHtml(path);
                string source = keepFormats ? MarkFormats(path) : path;
                var lines = new List<string>();
                try
                {
                    Parser.ParseText(source, Option(options, "PPDIAPO") != "0", null, lines.Add);
                }
                finally
                {
                    if (source != path)
                        File.Delete(source);
                }

                using (var stdout = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { NewLine = "\r\n" })
                {
                    foreach (var line in lines)
                        stdout.WriteLine((keepFormats ? UnmarkFormats(line) : line).Trim());
                    if (Option(options, "props") is string props && props != "0")
                    {
                        stdout.WriteLine("<<PROP");
                        string title = GetTitle(path);
                        if (!string.IsNullOrEmpty(title))
                            stdout.WriteLine("Title=" + Regex.Replace(title, "[\r\n]+", " "));
                    }
                }
                Console.Error.Write("ok");
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.Write(e.Message);
                return 1;
            }
        }

        static string Option(Dictionary<string, string> options, string name)
            => options.TryGetValue(name, out string value) ? value : null;

        static bool IsHtml(string path)
            => Path.GetExtension(path).ToUpperInvariant() is ".HTM" or ".HTML";

        /// <summary>
        /// A copy of the HTML document in which each b, i and u tag is a private-use character,
        /// which Parser hands on as text.
        /// </summary>
        static string MarkFormats(string path)
        {
            string marked = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + Path.GetExtension(path));
            File.WriteAllText(marked, Regex.Replace(File.ReadAllText(path), "</?[biu]>",
                m => ((char)(0xE000 + Array.IndexOf(FormatTags, m.Value.ToLowerInvariant()))).ToString(), RegexOptions.IgnoreCase));
            return marked;
        }

        static string UnmarkFormats(string text)
            => Regex.Replace(text, "[\uE000-\uE005]", m => FormatTags[m.Value[0] - 0xE000]);

        /// <summary>
        /// The title of an HTML document, or of an Office Open XML package; null for other files.
        /// </summary>
        static string GetTitle(string path)
        {
            switch (Path.GetExtension(path).ToUpperInvariant())
            {
                case ".HTM": case ".HTML":
                    using (var doc = new Aspose.Html.HTMLDocument(path))
                        return doc.Title;
                case ".DOCX": case ".DOCM": case ".DOTX": case ".DOTM":
                case ".XLSX": case ".XLSM": case ".PPTX": case ".PPTM":
                    using (var package = Package.Open(path, FileMode.Open, FileAccess.Read))
                        return package.PackageProperties.Title;
                default:
                    return null;
            }
        }
    }
}
