/*
 * Reads, extracts and rewrites gettext PO translation files. ParsePoFile walks the stream, passing
 * comment, blank and other non-record lines to one callback and each decoded msgid, msgid_plural
 * and msgstr set to another. ReadRecord and GetQuoted do the decoding, and the header record's
 * Plural-Forms line fixes how many msgstr forms a plural record has. ParseText and CreateUserDoc
 * turn the records after the header into text or document sections. ApplyTranslatedContent replays
 * the file, echoing non-record lines and writing each msgstr from the translated content in the
 * same record and form order, with ToPoString, Unescape and Join encoding strings back into quoted
 * PO lines.
 */
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Words;

namespace Dorvevex.ContentParsing.Documents
{
    internal static class PortableObjectFile
    {
        public static void ExtractText(string inDocPath, string outTxtPath)
        {
            using (var writer = new StreamWriter(outTxtPath))
            {
                ParseText(inDocPath, (t) =>
                {
                    writer.WriteLine(t);
                });
            }
        }

        public static void ParseText(string inDocPath, Action<string> handleText)
        {
            using (var stream = File.OpenRead(inDocPath))
            {
                ParsePoFile(stream, l => {}, (msgid, msgid_p, msgstr) =>
                {
                    // The header record (empty msgid) holds metadata, not text.
                    if (msgid.Length == 0)
                        return;

                    // A record's text is its translation when one exists and differs from the
                    // source, otherwise its source; msgstr[0] pairs with msgid.
                    if (msgstr[0].Length == 0 || msgid == msgstr[0])
                        handleText?.Invoke(TaggedText.Parse(msgid, TaggedTextParsingTool.Html).Text);
                    else handleText?.Invoke(TaggedText.Parse(msgstr[0], TaggedTextParsingTool.Html).Text);

                    if (msgid_p.Length > 0)
                    {
                        // Forms 1 onward pair with msgid_plural, so a record with nplurals=3
                        // yields three strings in all.
                        for (var i = 1; i < msgstr.Length; i++)
                        {
                            if (msgstr[i].Length == 0 || msgid_p == msgstr[i])
                                handleText?.Invoke(TaggedText.Parse(msgid_p, TaggedTextParsingTool.Html).Text);
                            else
                                handleText?.Invoke(TaggedText.Parse(msgstr[i], TaggedTextParsingTool.Html).Text);
                        }
                    }
                });
            }
        }

        public static Document CreateUserDoc(string srcFilePath, Language lang, Func<string, Language, string[]> segmentMethod,
            List<Sentence> sentences, IList<Block> blocks, Dictionary<int, Sentence> preAppliedText, Language tgtLang)
        {
            var document = new TaggedTextDocWriter(lang, segmentMethod);
            var index = 0;

            using (var stream = File.OpenRead(srcFilePath))
            {
                ParsePoFile(stream, l => {}, (msgid, msgid_p, msgstr) =>
                {
                    // skip meta block
                    if (index == 0)
                    {
                        // The first record is skipped by position, and bumping index here makes
                        // the first real record section 1.
                        ++index;
                    }
                    else
                    {
                        var parse1 = TaggedText.Parse(msgid, TaggedTextParsingTool.Html);
                        var parse2 = msgstr[0].Length == 0 || msgid == msgstr[0] ? parse1 : TaggedText.Parse(msgstr[0], TaggedTextParsingTool.Html);

                        // Each section adds one Block, so sections and blocks line up one-to-one;
                        // a plural record adds one section per msgstr form, for example three when
                        // nplurals=3.
                        document.AddSection(index++, "", parse1, parse2, sentences, preAppliedText, tgtLang, out var block);
                        blocks.Add(block);

                        if (msgid_p.Length > 0)
                        {
                            // Forms after the first use msgid_plural as their source side.
                            parse1 = TaggedText.Parse(msgid_p, TaggedTextParsingTool.Html);

                            for (var i = 1; i < msgstr.Length; i++)
                            {
                                parse2 = msgstr[i].Length == 0 || msgid == msgstr[i] ? parse1 : TaggedText.Parse(msgstr[i], TaggedTextParsingTool.Html);
                                document.AddSection(index++, "", parse1, parse2, sentences, preAppliedText, tgtLang, out block);
                                blocks.Add(block);
                            }
                        }
                    }
                });
            }

            // index is above zero once the header record has been read, even if no messages
            // follow.
            return document.EndDocument(index > 0);
        }

        public static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
        {
            ApplyTranslatedContent(srcFileStream, tgtFilePath, ltData.SrcLang, Reinsertion.ReinsertionEngine.GetTranslatedMarkup(ltData));
        }

        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            using (FileStream srcFileStream = File.OpenRead(srcFilePath))
            {
                // The LogiTransData XML beside the translated document, with the same name and an
                // .xml extension, supplies the source language used to re-segment the original
                // entries.
                var fileTransData = LogiTransData.LoadXml(Path.ChangeExtension(ltDocPath, ".xml"));
                ApplyTranslatedContent(srcFileStream, outFilePath, fileTransData.SrcLang,
                    new List<string>(Word.ReadTranslatedHtmlContent(ltDocPath).Select(f => f.RawText)));
            }
        }

        private static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, Language srcLang, IReadOnlyList<string> content)
        {
            // -1 means the header has not been written yet. After that, index is the position in
            // content of the next msgstr to write, so content[0] goes to the first message after
            // the header.
            var index = -1;

            using (var writer = new StreamWriter(tgtFilePath))
            {
                // Comment, blank and other non-record lines are echoed with a plain newline, so
                // they keep their text and lose only their original line endings.
                ParsePoFile(srcFileStream, line => writer.Write(line + "\n"), (msgid, msgid_p, msgstr) =>
                {
                    if (index == -1)
                    {
                        // The header record is written back with its original msgstr, without
                        // consuming any content.
                        writer.Write("msgid \"\"\n" + "msgstr " + msgstr[0].ToPoString());
                        index++;
                    }
                    else
                    {
                        writer.Write("msgid " + msgid.ToPoString());

                        if (msgid_p.Length > 0)
                        {
                            writer.Write("msgid_plural " + msgid_p.ToPoString());

                            // Each plural form consumes one content item; form 0 is compared
                            // against msgid and later forms against msgid_plural.
                            for (var i = 0; i < msgstr.Length; i++)
                            {
                                writer.Write(string.Format("msgstr[{0}] ", i) + GetMessageString(i == 0 ? msgid : msgid_p, msgstr[i]));
                                index++;
                            }
                        }
                        else
                        {
                            writer.Write("msgstr " + GetMessageString(msgid, msgstr[0]));
                            index++;
                        }
                    }
                });
            }

            string GetMessageString(string msgid, string msgstr)
            {
                // When the translated content differs from the re-segmented original entry, the
                // translation is written. When they match, the original msgstr is written as it
                // was, so an untranslated entry with an empty msgstr stays empty.
                if (GetInitialEntry(msgid, msgstr) != content[index])
                    return content[index].ToPoString();

                return msgstr.ToPoString();
            }

            string GetInitialEntry(string msgid, string msgstr)
            {
                // Uses the same source-or-translation choice as CreateUserDoc, then rebuilds the
                // entry by appending its tags and SRX-segmented text in order, using the source
                // language's rules, for comparison with content[index].
                var parse = msgstr.Length == 0 || msgid == msgstr ? TaggedText.Parse(msgid, TaggedTextParsingTool.Html) : TaggedText.Parse(msgstr, TaggedTextParsingTool.Html);
                StringBuilder initialEntry = new StringBuilder();

                TaggedTextParser.ParseSegmentedMarkup(parse, srcLang, false, (s, l) => Srx.Parse(s, Srx.GetRulesLtrans(l, BreakOptions.All, new AbbreviationProvider()[l])),
                    tag => initialEntry.Append(tag), text => initialEntry.Append(text), null, null);

                return initialEntry.ToString();
            }
        }

        private static void ParsePoFile(Stream stream, Action<string> handleLine, Action<string, string, string[]> handleRecord)
        {
            int GetNPlurals(string headers)
            {
                // The header msgstr has already been unescaped, so its headers are separated by
                // real newlines. Only the one character after "nplurals=" is parsed: for example,
                // "Plural-Forms: nplurals=2; plural=(n != 1);" gives 2.
                var pluralForms = new List<string>(headers.Split('\n')).Find(h => h.StartsWith("Plural-Forms:"));

                if (pluralForms == null)
                    throw new Exception("Missing 'Plural-Forms' header");

                return int.Parse(pluralForms.Substring(pluralForms.IndexOf("nplurals=") + 9, 1));
            }

            using (TextReader reader = new StreamReader(stream))
            {
                var nplurals = 0;
                var isMessage = false;

                // The first loop passes lines through until the first record, which is taken as
                // the header. It is read with nplurals 0, and its msgstr supplies the plural count
                // for every later record.
                while (reader.Peek() != -1)
                {
                    // Lines are classified by their first character: a newline for a blank line,
                    // '#' for comments and 'm' for the start of a record; anything else is passed
                    // through as a line.
                    switch (reader.Peek())
                    {
                        case '\n':
                        case '#':
                            handleLine(reader.ReadLine());
                            break;
                        case 'm':
                            var (comments, msgid, _, msgstr) = reader.ReadRecord(0);
                            if (comments.Length > 0) handleLine(comments);
                            nplurals = GetNPlurals(msgstr[0]);
                            handleRecord(msgid, "", msgstr);
                            isMessage = true;
                            break;
                        default:
                            handleLine(reader.ReadLine());
                            break;
                    }

                    // Stops after the header so that the second loop reads the rest with the
                    // plural count known.
                    if (isMessage) break;
                }

                while (reader.Peek() != -1)
                {
                    switch (reader.Peek())
                    {
                        case '\n':
                        case '#':
                            handleLine(reader.ReadLine());
                            break;
                        case 'm':
                            var (comments, msgid, msgid_p, msgstr) = reader.ReadRecord(nplurals);
                            if (comments.Length > 0) handleLine(comments);
                            handleRecord(msgid, msgid_p, msgstr);
                            break;
                        default:
                            handleLine(reader.ReadLine());
                            break;
                    }
                }
            }
        }

        private static (string comments, string msgid, string msgid_p, string[] msgstr) ReadRecord(this TextReader reader, int nplurals)
        {
            // Any line whose fourth character is not 'i', such as a msgctxt line, is collected as
            // comment text up to the msgid line, whose fourth character is 'i'. Each such line
            // must be at least four characters long.
            var line = reader.ReadLine();
            var buffer = new StringBuilder();

            while (line[3] != 'i')
            {
                buffer.Append(line + "\n");
                line = reader.ReadLine();
            }

            // Continuation lines start with a quote and are appended. For example, 'msgid ""'
            // followed by '"Hello "' and '"world"' gives "Hello world".
            string comments = buffer.ToString(),
                msgid = line.GetQuoted(),
                strbuf;
            while (reader.Peek() == '"') msgid += reader.ReadLine().GetQuoted();
            line = reader.ReadLine();

            // Index 5 is '_' in "msgid_plural" but 'r' in "msgstr", which tells plural records
            // from singular ones.
            if (line[5] == '_') // msgid_plural
            {
                strbuf = line.GetQuoted();
                while (reader.Peek() == '"') strbuf += reader.ReadLine().GetQuoted();
                var msgid_p = strbuf;

                var msgstr = new string[nplurals];

                // Exactly nplurals msgstr lines are read, taken by position in the file; the
                // bracketed index on each line is not read.
                for (var i = 0; i < nplurals; i++)
                {
                    msgstr[i] = reader.ReadLine().GetQuoted();
                    while (reader.Peek() == '"') msgstr[i] += reader.ReadLine().GetQuoted();
                }

                return (comments, msgid, msgid_p, msgstr);
            }

            strbuf = line.GetQuoted();
            while (reader.Peek() == '"') strbuf += reader.ReadLine().GetQuoted();
            // A singular record returns its one msgstr in a one-element array, with an empty
            // msgid_plural.
            return (comments, msgid, "", new[] { strbuf });
        }

        private static string GetQuoted(this string line)
        {
            // Takes the text between the first and last quote on the line, and Regex.Unescape
            // turns escapes such as \n and \" back into characters.
            var i = line.IndexOf('"') + 1;
            var j = line.LastIndexOf('"');
            return Regex.Unescape(line.Substring(i, j - i));
        }

        /// <summary>
        /// The reverse of GetQuoted's decoding: the text as written between the quotes of a PO
        /// string.
        /// </summary>
        private static string Unescape(this string msg)
        {
            // Backslashes are doubled first, so the backslashes added by the later replacements
            // are not doubled again.
            return msg.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        internal static string ToPoString(this string msg)
        {
            // Trailing newlines are trimmed only for this test, so "a\n" stays a single quoted
            // line while "a\nb\n" takes the multi-line form.
            var lines = msg.TrimEnd('\n').Split('\n');

            // A multi-line message is written as an empty first string followed by one quoted line
            // per part, each ending in an escaped newline except an unterminated last part.
            if (lines.Length > 1)
            {
                // Splitting the untrimmed text leaves an empty last part when msg ends in a
                // newline. So "a\nb\n" becomes an empty string, "a\n" and "b\n", while "a\nb" ends
                // with a plain "b" line.
                var parts = msg.Split('\n');
                var last = parts[parts.Length - 1];
                return parts.Take(parts.Length - 1).Join("\\n") + (last.Length > 0 ? '"' + last.Unescape() + "\"\n" : "");
            }

            // Single-line text longer than 80 characters is split after the last separator in each
            // 80-character window. For example, 100 characters with a space at position 75 give a
            // 76-character part and a 24-character part.
            const int maxLine = 80;

            var offset = 0;
            var segments = new List<string>();

            while (offset + maxLine < msg.Length)
            {
                int breakpoint;
                var segment = maxLine;

                while ((breakpoint = msg.Substring(offset, maxLine).WhitespaceIndexFromBack()) == -1 && segment < msg.Length)
                {
                    segment += 10;
                }

                // A window with no separator gives breakpoint 0, which stops splitting, and the
                // rest becomes one part.
                if (breakpoint == 0) break;
                segments.Add(msg.Substring(offset, breakpoint));
                offset += breakpoint;
            }

            if (offset < msg.Length) segments.Add(msg.Substring(offset, msg.Length - offset));
            // A single part is written as one quoted line; several parts go through Join with no
            // escaped newline between them, under an empty first string.
            return segments.Count == 1 ? '"' + msg.Unescape() + "\"\n" : segments.Join("");
        }

        internal static string Join(this IEnumerable<string> lines, string newLine)
        {
            // Starts with the empty first string of the PO multi-line form. newLine is appended
            // after escaping, so a literal \n suffix is not doubled.
            var buffer = new StringBuilder("\"\"\n");

            foreach (var line in lines)
            {
                buffer.Append('"' + line.Unescape() + newLine + "\"\n");
            }

            return buffer.ToString();
        }

        internal static int WhitespaceIndexFromBack(this string s)
        {
            // Returns the index just past the last char.IsSeparator character, or 0 when there is
            // none. IsSeparator matches spaces but not tabs or newlines.
            var i = s.Length - 1;
            for (; i >= 0; i--) if (char.IsSeparator(s[i])) break;
            return i + 1;
        }
    }
}
