/*
 * Reads and writes bilingual source/target segment files in three layouts: tab-separated lines, an
 * HTML table with bracketed language tags and a "[~]" record terminator, and an XML document
 * loaded in one piece. The writers open the target file through a native long-path handle, wrap it
 * in a FileStream and StreamWriter, and on any construction error dispose whatever exists and
 * rethrow. The legacy reader scans a string record by record, splits each record into language
 * codes and texts, and turns inline b/i/u tags into position-tagged format codes. The legacy
 * writer does the reverse and HTML-encodes the text between codes. Readers advance with
 * ReadSegment and then build a Segment with CurrentSegment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Dorvevex.LogiTrans2;
using Dorvevex.IO.Bitext;
using Dorvevex.Globalization;
using Dorvevex.ContentParsing;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.IO.ZetaLongPaths;
using System.Linq;
using Dorvevex.IO.ZetaLongPaths.Native;

namespace Dorvevex.IO.Bitext
{
    /// <summary>
    /// Utility class for tab bitext format writing, which does
    /// not support formatting and segment attributes and contains
    /// only source and target segment per line separated by tabulator.
    /// </summary>
    internal class TabBitextWriter: BitextWriter
    {
        public static TabBitextWriter Create(string filePath, Dorvevex.Globalization.Language srcLang, Dorvevex.Globalization.Language tgtLang)
        {
            TabBitextWriter writer = null;
            try
            {
                writer = new TabBitextWriter(srcLang, tgtLang);
                // CreateAlways replaces any existing file, and FileShare.Read lets other processes
                // read it while it is being written.
                writer.Handle = ZlpIOHelper.CreateFileHandle(
                    filePath,
                    CreationDisposition.CreateAlways,
                    ZetaLongPaths.Native.FileAccess.GenericWrite, ZetaLongPaths.Native.FileShare.Read);
                writer.Stream = new FileStream(writer.Handle, System.IO.FileAccess.Write);
                writer.Writer = new StreamWriter(writer.Stream);
                // Only the file name is kept, not the directory; the tab format has no header, so
                // the title is never written.
                writer.DocTitle = Path.GetFileName(filePath);
            }
            catch
            {
                // Cleanup disposes the writer first and then each layer that was already assigned,
                // in the order StreamWriter, FileStream, handle, before the original exception is
                // rethrown.
                if (writer != null)
                {
                    writer.Dispose();
                    if (writer.Writer != null)
                        writer.Writer.Dispose();
                    if (writer.Stream != null)
                    {
                        writer.Stream.Dispose();
                    }
                    if (writer.Handle != null)
                    {
                        writer.Handle.Dispose();
                    }
                }
                throw;
            }
            return writer;
        }

        private TabBitextWriter(Dorvevex.Globalization.Language srcLang, Dorvevex.Globalization.Language tgtLang)
            : base(srcLang, tgtLang, new Dictionary<string, string>())
        {
        }

        // Head and footer do not exist in tab format
        protected override void WriteHeader()
        {
        }

        public override void WriteSegment(SegmentBase seg)
        {
            // Produces exactly one line per segment; format codes are dropped and the texts are
            // written unescaped, so each line has a single tab only when neither text contains
            // one.
            Writer.WriteLine(seg.SrcText + "\t" + seg.TgtText);
        }

        protected override void WriteFooter()
        {
        }
    }

    /// <summary>
    /// Utility class for legacy bitext format reading
    /// </summary>
    internal class LegacyBitextReader : BitextReader
    {
        /// <summary>
        /// Size of the reusable character buffer, which bounds how many characters a single record
        /// between terminators can hold.
        /// </summary>
        private static int _maxSegBuffer = 1024 * 1024;

        /// <summary>
        /// The most recently parsed record; all the data and language properties read from it. At
        /// end of input it is replaced by a record whose fields are all null.
        /// </summary>
        private RawSegment _seg;
        private char[] _buffer;
        /// <summary>
        /// Matches opening or closing tags of the letters b, i or u in either case, such as
        /// "&lt;b&gt;" or "&lt;/U&gt;".
        /// </summary>
        private static Regex _tagRegEx = new Regex(@"</?([biuBIU])>"); 

        private class RawSegment
        {
            public readonly string SrcLang;
            public readonly string TgtLang;
            public readonly string SrcData;
            public readonly string TgtData;

            public RawSegment(string srcLang, string tgtLang, string srcData, string tgtData)
            {
                SrcLang = srcLang;
                TgtLang = tgtLang;
                SrcData = srcData;
                TgtData = tgtData;
            }
        }

        public override string SourceData
        {
            get { return _seg.SrcData; }
        }

        public override string TargetData
        {
            get { return _seg.TgtData; }
        }

        public override Dorvevex.Globalization.Language SourceLang
        {
            // The language code is the three bracketed letters from the record, lowercased with
            // the invariant culture.
            get { return Languages.Ref[_seg.SrcLang]; }
        }

        public override Dorvevex.Globalization.Language TargetLang
        {
            get { return Languages.Ref[_seg.TgtLang]; }
        }

        public override SegmentAttributeCollection CurrentAttributes
        {
            // A new, empty collection on every call; legacy records carry no attributes.
            get { return new SegmentAttributeCollection(); }
        }

        public static LegacyBitextReader Create(string content)
        {
            return Create(content, 0, 0);
        }

        public static LegacyBitextReader Create(string content, int fileCrc, int subModId)
        {
            string trimmedContent = content.Replace('\u0D00'.ToString(), "");
            LegacyBitextReader reader = null;
            try
            {
                reader = new LegacyBitextReader { Stream = new StringReader(trimmedContent), FileCrcHash = fileCrc, SubModuleId = subModId };
                reader.Init();
            }
            catch
            {
                if (reader != null)
                    reader.Dispose();
                throw;
            }
            return reader;
        }

        private LegacyBitextReader()
        {}

        private void Init()
        {
            _seg = null;
            // Allocated once per reader and reused for every record, because ReadSegment restarts
            // filling it at index 0.
            _buffer = new Char[_maxSegBuffer];
        }

        public override Segment CurrentSegment()
        {
            // A segment is built only while CurrentSegmentId is above zero, otherwise null; both
            // texts go through ParseSegData, and the result is marked for HTML tag parsing.
            return (CurrentSegmentId > 0)
                ? new Segment(CurrentSegmentId, 0.0, ParseSegData(SourceData), ParseSegData(TargetData), 
                SourceLang, TargetLang, new SegmentAttributeCollection(), TaggedTextParsingTool.Html) 
                : null;
        }

        /// <summary>
        /// Copies characters into the buffer until the three-character terminator "[~]" and parses
        /// what came before it; for example "abc[~]def" gives the record "abc" and leaves "def" for
        /// the next call. Text after the last terminator is never returned, since reaching end of
        /// input returns false.
        /// </summary>
        protected override bool ReadSegment()
        {
            int charsRead = 0;
            while (Stream.Peek() != -1)
            {
                char read = (char)Stream.Read();
                if (read == '[')
                {
                    // Peek returns -1 at end of input, which becomes 65535 after the cast and
                    // never equals '~'.
                    if (((ushort)Stream.Peek()) == (int)'~')
                    {
                        Stream.Read();
                        if (((ushort)Stream.Peek()) == (int)']')
                        {
                            //end of segment
                            Stream.Read();
                            //done with reading
                            string segString = new String(_buffer, 0, charsRead);
                            _seg = ParseRawRecordContent(segString);
                            return true;
                        }
                        else
                        {
                            // The character after "[~" is not consumed here, so it is examined by
                            // the next pass; in "x[~[~]" the second '[' still starts the real
                            // terminator, and the record is "x[~".
                            _buffer[charsRead++] = '[';
                            _buffer[charsRead++] = '~';
                        }
                    }
                    else
                    {
                        _buffer[charsRead++] = read;
                    }
                }
                else
                {
                    _buffer[charsRead++] = read;
                }
            }
            _seg = new RawSegment(null, null, null, null);
            return false;
        }

        private static FormattedText ParseSegData(string data)
        {
            StringBuilder temp = new StringBuilder();
            // Strips the matched tags and records each as a code at its offset in the stripped
            // text; for "a<b>bc</b>" the text is "abc" with codes (1, "<b>") and (3, "</b>").
            var matches = _tagRegEx.Matches(data);
            List<FormatCode> formatCodes = new List<FormatCode>(matches.Count);//smarter init
            int copyStart = 0;
            foreach (System.Text.RegularExpressions.Match m in matches)
            {
                temp.Append(data.Substring(copyStart, m.Index - copyStart));
                // temp.Length is the length of plain text emitted so far, so the position refers
                // to the stripped text, not to the original data.
                formatCodes.Add(new FormatCode(temp.Length, data.Substring(m.Index, m.Length)));
                copyStart = m.Index + m.Length;
            }
            temp.Append(data.Substring(copyStart, data.Length - copyStart));
            return new FormattedText(temp.ToString(), formatCodes);
        }

        /// <summary>
        /// Splits a record of the form "[ENG] Hello\n[DEU] Hallo": the first tag is found at 0, the
        /// second at 12 because it follows a newline, the codes become "eng" and "deu", the source
        /// slice from 5 to 12 trims to "Hello", and the target from 17 to the end trims to "Hallo".
        /// </summary>
        private static RawSegment ParseRawRecordContent(string content)
        {
            //Check for segment starting "<b>" opening if formatting
            int lNamePos = 0;
            string lPrefix = string.Empty;
            string rPrefix = string.Empty;
            // A leading three-character tag such as "<b>" is skipped for the tag search and put
            // back in front of the source text.
            if (content[lNamePos] == '<')
            {
                lNamePos = 3;
                lPrefix = string.Format("<{0}>", content[1]);
            }
            int tag1Pos = SeekTag(content, lNamePos);
            // cutPos is the closing bracket of the first language tag, so the second search starts
            // past it.
            int cutPos = tag1Pos + 4;

            //Check for segment ending "</b>" closing if formatting
            int tag2Pos = SeekTag(content, cutPos);
            // A one-letter tag such as "<i>" directly before the target language tag belongs to
            // the target text. It is removed from the source slice and put in front of the target
            // text.
            int srcDataEnd = tag2Pos;
            if (content[tag2Pos - 1] == '>' && content[tag2Pos - 3] == '<')
            {
                rPrefix = string.Format("<{0}>", content[tag2Pos - 2]);
                srcDataEnd = tag2Pos - 3;
            }
            string srcLang = content.Substring(tag1Pos + 1, 3).ToLower(System.Globalization.CultureInfo.InvariantCulture);
            string tgtLang = content.Substring(tag2Pos + 1, 3).ToLower(System.Globalization.CultureInfo.InvariantCulture);

            int srcDataStart = tag1Pos + 5;
            // Both texts are trimmed and their tabs are replaced by spaces.
            string srcContent = lPrefix + content.Substring(srcDataStart, srcDataEnd - srcDataStart).Trim().Replace('\t',' ');
            int tgtDataStart = tag2Pos + 5;
            string tgtContent = rPrefix + content.Substring(tgtDataStart, content.Length - tgtDataStart).Trim().Replace('\t',' ');
            return new RawSegment(srcLang, tgtLang, srcContent, tgtContent);
        }

        /// <summary>
        /// Returns the index of the '[' of a five-character "[xxx]" tag at or after pos. The tag
        /// counts only at index 0, at index 3 after a leading three-character prefix ending in
        /// '&gt;', right after a newline, or right after a one-letter tag such as "&lt;i&gt;";
        /// other candidates are skipped. Throws BitextParsingException when no '[' appears before
        /// Length - 4.
        /// </summary>
        private static int SeekTag(string content, int pos)
        {
            int lastTag = content.Length - 4;
            // The search pre-increments, so stepping back first makes the character at pos itself
            // the first one examined.
            pos--;
            do
            {
                while (content[++pos] != '[')
                {
                    if (pos >= lastTag)
                        throw new BitextParsingException("Error parsing bitext file. {" + content + "} is not valid bitext record content");
                }
            } while ((content[pos + 4] != ']') ||
                    (pos > 0 && !(pos == 3 && content[2] == '>')
                        && content[pos - 1] != '\n' && !(content[pos - 1] == '>' && content[pos - 3] == '<')));

            return pos;
        }

        /// <summary>
        /// Parses bitext content from string and returns collection of parsed segments
        /// </summary>
        public static List<Segment> ParseContent(string content)
        {
            // Reads every record of the string in order and collects the resulting segments.
            List<Segment> result = new List<Segment>();
            var legReader = LegacyBitextReader.Create(content);
            while (legReader.Read())
            {
                result.Add(legReader.CurrentSegment());
            }
            return result;
        }
    }

    internal class LegacyBitextWriter : BitextWriter
    {
        /// <summary>
        /// Composite format strings for the source and target cells, chosen once in Init; arguments
        /// are language name, open span tag, encoded text and close span tag.
        /// </summary>
        private string _lSegFormat;
        private string _rSegFormat;

        public static LegacyBitextWriter Create(string filePath, Dorvevex.Globalization.Language srcLang, Dorvevex.Globalization.Language tgtLang, bool ommitLangTags)
        {
            LegacyBitextWriter writer = null;
            try
            {
                writer = new LegacyBitextWriter(srcLang, tgtLang);
                // DocTitle must be set before Init, because Init writes the header, which includes
                // the title.
                writer.DocTitle = Path.GetFileName(filePath);
                writer.Handle = ZlpIOHelper.CreateFileHandle(
                    filePath,
                    CreationDisposition.CreateAlways,
                    ZetaLongPaths.Native.FileAccess.GenericWrite, ZetaLongPaths.Native.FileShare.Read);
                writer.Stream = new FileStream(writer.Handle, System.IO.FileAccess.Write);
                writer.Writer = new StreamWriter(writer.Stream);
                writer.Init(ommitLangTags);
            }
            catch
            {
                if (writer != null)
                {
                    writer.Dispose();
                    if (writer.Writer != null)
                        writer.Writer.Dispose();
                    if (writer.Stream != null)
                    {
                        writer.Stream.Dispose();
                    }
                    if (writer.Handle != null)
                    {
                        writer.Handle.Dispose();
                    }
                }
                throw;
            }
            return writer;
        }

        private LegacyBitextWriter(Dorvevex.Globalization.Language srcLang, Dorvevex.Globalization.Language tgtLang)
            : base(srcLang, tgtLang, new Dictionary<string, string>())
        {}

        private void Init(bool ommitLangTags)
        {
            // Without language tags the output contains neither the "[xxx]" tags nor the "[~]"
            // terminator that LegacyBitextReader scans for.
            if (ommitLangTags)
            {
                _lSegFormat = "{1}{2}{3}</td>";
                _rSegFormat = "{1}{2}{3}</td></tr>";
            }
            else
            {
                _lSegFormat = "[{0}] {1}{2}{3}</td>";
                // With tags, a segment ends in " [~]", the terminator that LegacyBitextReader
                // splits records on.
                _rSegFormat = "[{0}] {1}{2}{3} [~]</td></tr>";
            }
            WriteHeader();
        }

        protected sealed override void WriteHeader()
        {
            // Opens the table that WriteFooter closes; each segment then adds one row.
            Writer.WriteLine("<html>");
            Writer.WriteLine("  <head>");
            Writer.WriteLine("    <title>" + DocTitle + "</title>");
            Writer.WriteLine("    <meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" />");
            Writer.WriteLine("  </head>");
            Writer.WriteLine("<body>");
            Writer.WriteLine("<table cellpadding=\"5\" width=\"100%\">");
        }

        public override void WriteSegment(SegmentBase seg)
        {
            // HTML-encodes the text between codes and inserts each code's data raw, assuming
            // positions in ascending order; text "x&y" with codes (1, "<b>") and (3, "</b>")
            // becomes "x<b>&amp;y</b>".
            string GetSegData(string textData, IEnumerable<FormatCode> codeInserts)
            {
                StringBuilder sb = new StringBuilder();
                int copyStart = 0;
                foreach (FormatCode code in codeInserts) {
                    sb.Append(HttpUtility.HtmlEncode(textData.Substring(copyStart, code.Position - copyStart)));
                    sb.Append(code.Data);
                    copyStart = code.Position;
                }
                sb.Append(HttpUtility.HtmlEncode(textData.Substring(copyStart, textData.Length - copyStart)));
                return sb.ToString();
            }

            string src = GetSegData(seg.SrcText, seg.SrcCodeInserts);
            // Each segment writes four lines: a cell opening and content line for the source, then
            // the same for the target, with the row closed at the end of the target line.
            Writer.WriteLine("<tr><td width=\"50%\"{0}>", SrcLang.HtmlAlignAttr);
            Writer.WriteLine(_lSegFormat, SrcLang.TxName, SrcLang.HtmlOpenSpanTag, src, SrcLang.HtmlCloseSpanTag);
            string tgt = GetSegData(seg.TgtText, seg.TgtCodeInserts);
            Writer.WriteLine("<td width=\"50%\"{0}>", TgtLang.HtmlAlignAttr);
            Writer.WriteLine(_rSegFormat, TgtLang.TxName, TgtLang.HtmlOpenSpanTag, tgt, TgtLang.HtmlCloseSpanTag);
        }

        /// <summary>
        /// Closes the table, body and html elements opened by WriteHeader.
        /// </summary>
        protected override void WriteFooter()
        {
            Writer.WriteLine("</table></body>");
            Writer.WriteLine("</html>");
        }
    }

    /// <summary>
    /// Utility class for .LTXML bitext format reading
    /// </summary>
    internal class LtXmlBitextReader : BitextReader
    {
        private LogiTransData _ltData;
        /// <summary>
        /// Segments in the enumeration order of the loaded dictionary's values; the reader walks
        /// them by index.
        /// </summary>
        private LogiTrans2.Segment[] _segments;
        /// <summary>
        /// Starts at -1 so the first ReadSegment moves to index 0.
        /// </summary>
        private int _currentSegmentId = -1;

        public override SegmentAttributeCollection CurrentAttributes
        {
            get { return new SegmentAttributeCollection(); }
        }

        public override string SourceData
        {
            get { return _segments[_currentSegmentId].OriginalText; }
        }

        public override string TargetData
        {
            get { return _segments[_currentSegmentId].AppliedText.Data; }
        }

        public override IReadOnlyList<FormatSpan> SourceSpans
        {
            get { return _segments[_currentSegmentId].Spans; }
        }

        public override IReadOnlyList<FormatSpan> TargetSpans
        {
            get { return _segments[_currentSegmentId].AppliedText.Spans; }
        }

        public override Dorvevex.Globalization.Language SourceLang
        {
            get { return _ltData.SrcLang; }
        }

        public override Dorvevex.Globalization.Language TargetLang
        {
            get { return _ltData.TgtLang; }
        }

        /// <summary>
        /// Advances one segment and reports false once the index passes the last one.
        /// </summary>
        protected override bool ReadSegment()
        {
            _currentSegmentId++;
            if (_currentSegmentId >= _segments.Length)
                return false;
            else
                return true;
        }

        public override Segment CurrentSegment()
        {
            // Only text-format spans are kept on both sides; SourceData is the original text and
            // TargetData the applied text.
            if (CurrentSegmentId > 0)
            {
                var sfs = FilterFormat(_segments[_currentSegmentId].Spans);
                var tfs = FilterFormat(_segments[_currentSegmentId].AppliedText.Spans);

                return new Segment(
                    CurrentSegmentId, 
                    SourceData, TargetData, 
                    SourceLang, TargetLang,
                    sfs, tfs);
            }
            else
                return null;
        }

        private LtXmlBitextReader(string content)
        {
            // The whole document is parsed in the constructor from the UTF-8 bytes of the string,
            // and the memory stream is closed right away.
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(content)))
            {
                _ltData = LogiTransData.LoadXml(ms);
            }
            _segments = _ltData.Segments.Values.ToArray();
        }

        public static LtXmlBitextReader Create(string content, int fileCrc, int subModId)
        {
            LtXmlBitextReader reader = null;
            try
            {
                // If the constructor throws, reader is still null, so nothing is disposed before
                // rethrowing.
                reader = new LtXmlBitextReader(content) { FileCrcHash = fileCrc, SubModuleId = subModId };
            }
            catch
            {
                if (reader != null)
                    reader.Dispose();
                throw;
            }
            return reader;
        }

        /// <summary>
        /// Nothing stays open after construction, so closing has nothing to release.
        /// </summary>
        public override void Close()
        {
            //no-op
        }

        protected override void Dispose(bool disposing)
        {
            //no-op
        }

        /// <summary>
        /// Copies only the spans whose style reports IsTextFormat, keeping their original order.
        /// </summary>
        private List<FormatSpan> FilterFormat(IReadOnlyList<FormatSpan> allSpans)
        {
            List<FormatSpan> res = new List<FormatSpan>(allSpans.Count);
            foreach (var span in allSpans)
            {
                if (span.Style.IsTextFormat())
                    res.Add(span);
            }
            return res;
        }

    }

    /// <summary>
    /// Maps each attribute name to a list of values; duplicates are kept, and enumeration yields
    /// the names, not the values.
    /// </summary>
    public class SegmentAttributeCollection: IEnumerable<string>
    {
        private Dictionary<string, List<string>> _attr;

        public SegmentAttributeCollection()
        {
            this._attr = new Dictionary<string, List<string>>();
        }

        public IList<string> this[string name]
        {
            // Throws KeyNotFoundException for an unknown name and returns the stored list itself,
            // so changes to it change the collection.
            get { return _attr[name]; }
        }

        public string GetJoinedAttribute(string name)
        {
            return String.Join('\u0338'.ToString(), _attr[name].ToArray());
        }

        public void AddAttribute(string name, string value)
        {
            // Appends to the existing list, or creates a one-element list on the first value for
            // that name.
            if (_attr.ContainsKey(name))
                _attr[name].Add(value);
            else
                _attr.Add(name, new List<string>(new[] { value }));
        }

        public void AddAttributes(string name, IEnumerable<string> values)
        {
            // A new name gets its own list filled from the values, so later changes to the source
            // sequence do not affect it.
            if (_attr.ContainsKey(name))
                _attr[name].AddRange(values);
            else
                _attr.Add(name, new List<string>(values));
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _attr.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
