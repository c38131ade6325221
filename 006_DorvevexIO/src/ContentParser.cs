/*
 * Runs an external extractor, content.exe from a configurable directory, with a command line built
 * from the source path and extra switches, and reads its standard output as the text and its
 * standard error as a status. Everything from the first "<<PROP" marker onward is cut off the text
 * and read as key=value properties. Instances parse once, on the first GetText or GetProperties
 * call, and keep the result, while the static methods run the same extraction and hand the result
 * back, write it to a file or wrap it in a stream. FixPdfContent is a separate post-processor that
 * rewrites casing, line breaks and spacing with a fixed sequence of regex passes.
 */
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System;
using Dorvevex.ContentParsing;

namespace Dorvevex.IO
{
    #region helper exception classes
    [Serializable]
    public class ContentAccessException : Exception {
        internal ContentAccessException(string message) : base(message) { }
    }

    [Serializable]
    public class ContentExtractionException : Exception {
        public string ExePath { get; private set; }
        /// <summary>
        /// The message joins the executable path with the start failure's message, and the original
        /// exception is kept as InnerException.
        /// </summary>
        internal ContentExtractionException(string path, Exception e) : base("The file " + path + " could not be opened. " + e.Message, e) {
            ExePath = path;
        }
    }
    #endregion

    /// <summary>
    /// Use this to extract content from files in a simple one-shot approach, blocking the thread or returning a stream to read from.
    /// You cannot set a timeout with this approach.
    /// </summary>
    public class ContentParser {
        #region Static members
        static readonly string _version;
        static readonly Assembly _thisAssembly = Assembly.GetExecutingAssembly();
        static readonly string _selfPath = System.IO.Path.GetDirectoryName(_thisAssembly.Location);
        /// <summary>
        /// Defaults to a "ca" folder beside this assembly; RunDeformat looks for content.exe here
        /// on every run.
        /// </summary>
        static string _insoDir = System.IO.Path.Combine(_selfPath, "ca");

        static ContentParser() {
            _version = _thisAssembly.GetName().Version.ToString();
        }

        /// <summary>
        /// The field is static, so the new directory applies to every instance and every later
        /// static call, not just one parser.
        /// </summary>
        public static void OverrideCaDir(string newDir) => _insoDir = newDir;
        #endregion

        #region Instance Variables
        protected bool _parsed;
        protected string _path;
        protected string _text;
        protected Dictionary<string, string> _props;
        protected string _error;
        public string Path => _path;
        public string Error => _error;
        #endregion

        public ContentParser(string path) {
            _path = path;
            _props = new Dictionary<string, string>();
            _parsed = false;
            _error = string.Empty;
        }

        /// <summary>
        /// Returns the extracted text.
        /// Will call ParseFile() if it hasn't been done yet.
        /// </summary>
        public virtual string GetText() {
            ParseFileOnTheFlyIfNeeded();
            return _text;
        }

        /// <summary>
        /// Returns the extracted document properties.
        /// Will call ParseFile() if it hasn't been done yet.
        /// </summary>
        public virtual Dictionary<string, string> GetProperties() {
            ParseFileOnTheFlyIfNeeded();
            return _props;
        }

        /// <summary>
        /// _parsed is set even when extraction fails, so only the first call throws; later GetText
        /// or GetProperties calls return whatever output was captured without running the extractor
        /// again.
        /// </summary>
        protected void ParseFileOnTheFlyIfNeeded() {
            if (!_parsed) {
                ParseFile();
                if (_error.Length > 0) {
                    throw new System.Exception("Content Access (deformau) Error: " + _error);
                }
            }
        }

        /// <summary>
        /// Performs the actual parsing.
        /// Error messages will be available in "Error".
        /// </summary>
        public virtual void ParseFile() {
            ParseFile(new string[] { });
        }

        /// <summary>
        /// An empty returned string means success; each entry of additionalArgs becomes its own
        /// "/"-prefixed switch after the input path.
        /// </summary>
        public virtual void ParseFile(string[] additionalArgs) {
            _error = ParseFile(_path, additionalArgs, out _text, out _props);
            _parsed = true;
        }

        /// <summary>
        /// A failed write is turned into an error string instead of an exception, so callers only
        /// check the returned string; props are still filled in that case.
        /// </summary>
        internal static string ParseToTargetFile(string srcPath, string tgtPath, string[] additionalArgs, out Dictionary<string, string> props) {
            string text;
            string err = ParseFile(srcPath, additionalArgs, out text, out props);
            if (err.Length == 0) {
                try {
                    File.WriteAllText(tgtPath, text);
                }
                catch (System.Exception e) {
                    err = "Error while saving target file: " + tgtPath + "\n" + e.Message;
                }
            }
            return err;
        }

        /// <summary>
        /// Returns null if there was an error.
        /// The caller is responsible to Dispose() of the stream when done.
        /// </summary>
        public static Stream ParseToStream(string srcPath, string[] additionalArgs, out string result, out Dictionary<string, string> props) {
            string content;
            result = ParseFile(srcPath, additionalArgs, out content, out props);
            if (result.Length == 0) {
                //Encode
                MemoryStream stream = new MemoryStream(content.Length + content.Length / 2);
                StreamWriter writer = new StreamWriter(stream);
                writer.Write(content);
                // The writer buffers, so it must be flushed before rewinding; it is not disposed
                // because disposing a StreamWriter also closes the stream handed back to the
                // caller.
                writer.Flush();
                stream.Position = 0;
                return stream;
            }
            return null;
        }

        public static string GetLegacyBitextContent(string file, out string content) {
            Dictionary<string, string> props;
            // Same extraction with a fixed "FORMATS=1" switch; the properties are discarded and
            // only the text and error string reach the caller.
            return ParseFile(file, new string[] { "FORMATS=1" }, out content, out props);
        }

        static string ParseFile(string input, string[] additionalArgs, out string content, out Dictionary<string, string> props) {
            string args = GetArgString(input, additionalArgs);
            return RunDeformat(args, out content, out props);
        }

        static string RunDeformat(string deformArgs, out string content, out Dictionary<string, string> props) {
            string errors = string.Empty;
            string exePath = System.IO.Path.Combine(_insoDir, "content.exe");

            Process process = new Process();
            // Shell execution is off because redirecting standard output and error requires it.
            process.StartInfo = new ProcessStartInfo(exePath, deformArgs);
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
            using (process) {
                try {
                    process.Start();
                }
                catch (Win32Exception e) {
                    // Only a failure to start the executable throws; every other problem comes
                    // back as the returned error string.
                    throw new ContentExtractionException(exePath, e);
                }

                // Standard error is read asynchronously while standard output is read to the end,
                // so neither pipe can fill up and stall the child process while the other is being
                // waited on.
                var errorsTask = process.StandardError.ReadToEndAsync();
                content = process.StandardOutput.ReadToEnd();
                errors = errorsTask.Result;
                process.WaitForExit();
            }

            //Handle content error
            if (errors.StartsWith("ok")) {
                if (content.Length == 0) {
                    errors = "Content Access Operation produced an empty result";
                } else {
                    errors = string.Empty;
                }
            }

            // Properties are parsed only on success; otherwise an empty dictionary still satisfies
            // the out parameter.
            if (errors.Length == 0) {
                ExtractContentProperties(ref content, out props);
            } else {
                props = new Dictionary<string, string>();
            }

            return errors;
        }

        static string GetArgString(string input, string[] additionalArgs) {
            List<string> argList = new List<string>();
            if (input.Length > 0) {
                argList.Add("in=\"" + input + "\"");
            }
            argList.AddRange(additionalArgs);
            // For example input "a.doc" with { "FORMATS=1" } gives /in="a.doc" /FORMATS=1; with an
            // empty input and no switches the result is just "/".
            return "/" + string.Join(" /", argList.ToArray());
        }
        #region Property Extraction

        /// <summary>
        /// Extracts the properties from the deformatted text and returns the text without the property block.
        /// </summary>
        static void ExtractContentProperties(ref string content, out Dictionary<string, string> props) {
            // Only the first marker counts: the text is truncated there and everything after it,
            // including the marker line, goes to the property parser.
            int propStart = content.IndexOf("<<PROP");
            if (propStart != -1) {
                string runon = content.Substring(propStart);
                content = content.Substring(0, propStart);
                props = ParseContentProperties(runon);
            } else {
                props = new Dictionary<string, string>();
            }
        }

        static Dictionary<string, string> ParseContentProperties(string propContent) {
            Dictionary<string, string> props = new Dictionary<string, string>();
            using (StringReader reader = new StringReader(propContent)) {
                while (reader.Peek() != -1) {
                    string line = reader.ReadLine();
                    int pos = line.IndexOf('=');
                    if (pos != -1) {
                        // Lines are split at the first '=', so "Title=a=b" gives key "Title" and
                        // value "a=b"; lines without '=' are skipped and a repeated key keeps its
                        // last value.
                        props[line.Substring(0, pos)] = line.Substring(pos + 1);
                    }
                }
            }
            return props;
        }
        #endregion

        #region Pdf Extraction - Line Feed & Space normalization (2014-09-17)
        /// <summary>
        /// 1) Replaces CaSinG with caSing.
        /// 2) Removes extraneous spaces and linefeeds
        /// </summary>
        static Regex _pdf_CaSinG_Rx = new Regex(@"(\p{Ll})(\p{Lu}+)");
        /// <summary>
        /// A word-initial capital followed by more capitals and then a lowercase letter has the
        /// extra capitals lowered, e.g. "HEllo" becomes "Hello"; all-capital words such as "PDF"
        /// have no following lowercase letter and stay unchanged.
        /// </summary>
        static Regex _pdf_CAsing_Rx = new Regex(@"(\b\p{Lu})(\p{Lu}+)(\p{Ll})");
        public static string FixPdfContent(string content) {
            // Any run of capitals right after a lowercase letter is lowered, so "CaSinG" becomes
            // "Casing" and "abCD" becomes "abcd".
            content = _pdf_CaSinG_Rx.Replace(content, (Match m) => {
                return m.Groups[1].Value + m.Groups[2].Value.ToLowerInvariant();
            });
            content = _pdf_CAsing_Rx.Replace(content, (Match m) => {
                return m.Groups[1].Value + m.Groups[2].Value.ToLowerInvariant() + m.Groups[3]?.ToString();
            });

            void FixWhitespace() {
                // [^\S\r\n] means whitespace other than CR or LF: spaces before and after a line
                // break are trimmed, so a line break followed by a run of line breaks collapses to
                // one and blank lines disappear.
                content = System.Text.RegularExpressions.Regex.Replace(content, @"[^\S\r\n]+\r\n", "\r\n");
                content = System.Text.RegularExpressions.Regex.Replace(content, @"\r\n[^\S\r\n]+", "\r\n");
                content = System.Text.RegularExpressions.Regex.Replace(content, @"(\r\n){2,}", "\r\n");
                content = System.Text.RegularExpressions.Regex.Replace(content, @"\u00A0{2,}", "\u00A0");
                // After non-breaking space runs shrink to one, any remaining run of two or more
                // horizontal whitespace characters becomes a single space.
                content = System.Text.RegularExpressions.Regex.Replace(content, @"[^\S\r\n]{2,}", " ");
            }

            void FixBullets() {
                // A " * " bullet is moved to the start of a new line: "x * y" becomes "x \r\n* y".
                content = System.Text.RegularExpressions.Regex.Replace(content, @" ([*] )", " \r\n$1");
            }

            /// <summary>
            /// Removes linefeeds after a number or in the middle of superscripts such as TM, MC and MD.
            /// </summary>
            void FixSuperscriptLinefeeds() {
                // Joins an ordinal suffix split from its number, e.g. "2\r\nnd " becomes "2nd ".
                content = System.Text.RegularExpressions.Regex.Replace(content, @"(\p{N})\r\n(\p{Ll}\p{Ll} )", "$1$2");
                content = System.Text.RegularExpressions.Regex.Replace(content, @"(\p{L}\p{L})\r\n(\p{L}\p{L}[ \p{P}])", (Match m) => {
                    // In the match, positions 0-1 are the first letter pair, 2-3 the line break,
                    // 4-5 the second pair and 6 the trailing space or punctuation, so "nd\r\nTM "
                    // becomes "ndTM " while other pairs keep their break.
                    switch (m.Value.Substring(4, 2)) {
                        case "TM":
                        case "tm":
                        case "MC":
                        case "mc":
                        case "MD":
                        case "md":
                        case "Mc":
                        case "Md":
                        case "Tm":
                            return m.Value.Substring(0, 2) + m.Value.Substring(4, 2) + m.Value.Substring(6, 1);
                        default: return m.Value;
                    }
                });
                // Special cases
                content = System.Text.RegularExpressions.Regex.Replace(content, @"\r\n([®®])", "$1");
            }

            /// <summary>
            /// For isolated caps at the beginning of a word, removes the extra space
            /// leaving a real cased word; "A" and "À" are left as they are.
            /// </summary>
            void FixLoneUCases() {
                // m.Value[1] is the capital; dropping index 2 removes the space, so " T he"
                // becomes " The", except for "A" and "À".
                content = System.Text.RegularExpressions.Regex.Replace(content, @"(\s\p{Lu}) (\p{Ll}\p{Ll})", (Match m) => {
                    char L = m.Value[1];
                    if (L == 'A' || L == '\u00C0') {
                        return m.Value;
                    } else {
                        return m.Value.Substring(0, 2) + m.Value.Substring(3, 2);
                    }
                });
                // Only the space after the capital is removed, and this pass has no "A" exception:
                // " T h ere" becomes " Th ere".
                content = System.Text.RegularExpressions.Regex.Replace(content, @"(\s\p{Lu}) (\p{Ll} \p{Ll}\p{Ll})", "$1$2");
            }

            // A period followed by two spaces is treated as a sentence end and becomes a line
            // break.
            content = System.Text.RegularExpressions.Regex.Replace(content, @"\.  ", ".\r\n");
            content = System.Text.RegularExpressions.Regex.Replace(content, @"(\s\p{Lu}) ’", "$1’");
            // Closes a gap after an apostrophe-joined letter: " l’ a" becomes " l’a".
            content = System.Text.RegularExpressions.Regex.Replace(content, @"( \p{L}’) (\p{L})", "$1$2");
            // A line holding only a number wrapped in punctuation is removed, e.g. "\r\n- 12
            // -\r\n" becomes "\r\n".
            content = System.Text.RegularExpressions.Regex.Replace(content, @"\r\n\s*\p{P}\s*\p{N}+\s*\p{P}\s*\r\n", "\r\n");

            // The local functions run in this order, each on the output of the step before,
            // followed by the final linefeed pass.
            FixSuperscriptLinefeeds();
            FixWhitespace();
            FixLoneUCases();
            FixBullets();
            content = Legacy.FixFakeLinefeeds(content);
            return content;
        }
        #endregion
    }
}
