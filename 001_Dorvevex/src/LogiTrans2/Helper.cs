/*
 * Gathers small static helpers: factories for XML writer and reader settings, a launcher that
 * hands encoded search text to an external client program, string and int-list utilities, and
 * bookmark name builders. Each settings factory builds a new object, so a caller can change it
 * without affecting other callers. ExternalLogitermClientSearch depends on EncoderCarAccentues to
 * turn the text into a semicolon-terminated token string before it builds the command line.
 * Leftover bookmark names are built in two steps: the int id is formatted, then the suffix is
 * appended.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Security.Cryptography;
using System.Xml;

namespace Dorvevex.LogiTrans2
{
    internal static class Helper
    {
        public const string XmlDataGuid = "{58989F0F-205B-40B8-B26B-7162C1D401C6}";

        /// <summary>
        /// Returns a fresh XmlWriterSettings instance, with omitDeclaration set to false.
        /// </summary>
        /// <seealso cref="GetPrettyXmlSettings(bool)"/>
        public static XmlWriterSettings GetPrettyXmlSettings() => GetPrettyXmlSettings(false);
        /// <summary>
        /// Returns a fresh XmlWriterSettings instance, with Indent set to true,
        /// CheckCharacters set to false, omitDeclaration set to the arg value.
        /// </summary>
        public static XmlWriterSettings GetPrettyXmlSettings(bool omitDeclaration)
            => new XmlWriterSettings { Indent = true, CheckCharacters = false, OmitXmlDeclaration = omitDeclaration };

        /// <summary>
        /// Unlike the pretty variant, this sets Encoding to UTF8 explicitly and turns indentation
        /// off, so no line breaks are added.
        /// </summary>
        public static XmlWriterSettings GetCompactXmlSettings() => GetCompactXmlSettings(false);
        public static XmlWriterSettings GetCompactXmlSettings(bool omitDeclaration)
            => new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = false, CheckCharacters = false, OmitXmlDeclaration = omitDeclaration };

        /// <summary>
        /// DtdProcessing.Ignore skips a DTD instead of rejecting the document, and a null
        /// XmlResolver means no external resource is fetched.
        /// </summary>
        public static XmlReaderSettings GetDefaultReaderSettings()
        {
            return new XmlReaderSettings
            {
                CheckCharacters = false,
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null,
                IgnoreWhitespace = true
            };
        }

        /// <summary>
        /// Throws ArgumentNullException for null text and FileNotFoundException when
        /// ltwebclient.exe is absent from clientExeDir; otherwise it starts the process and returns
        /// without waiting.
        /// </summary>
        public static void ExternalLogitermClientSearch(string text, string clientExeDir)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            string clientPath = Path.Combine(clientExeDir, "ltwebclient.exe");
            if (File.Exists(clientPath))
            {
                //construction de la requete
                string query = EncoderCarAccentues(text);
                // The query sits inside double quotes, and EncoderCarAccentues strips every '"',
                // so the text cannot close the quoted argument early.
                Process.Start(clientPath, " /q=\"" + query + "\" /m=LTWEB");
            }
            else { throw new FileNotFoundException(clientPath + " not found.", clientPath); }
        }

        /// <summary>
        /// Lowercases and trims the text, then writes each char followed by ';', with chars above
        /// 127 written as their decimal code: "Été" becomes "été" and then "233;t;233;".
        /// </summary>
        private static string EncoderCarAccentues(string text)
        {
            var sb = new StringBuilder();
            text = text.ToLower(CultureInfo.InvariantCulture).Trim().Replace(";", "").Replace("\"", "");

            for (int i = 0; i < text.Length; i++)
            {
                string unicode;
                // The test is on UTF-16 code units, so a char outside the BMP gives two codes, one
                // per surrogate.
                if (text[i] > 127)
                {
                    int c = text[i];
                    unicode = c.ToString(CultureInfo.InvariantCulture);
                }
                else { unicode = text[i].ToString(CultureInfo.InvariantCulture); }
                sb.Append(unicode + ";");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Needs more than three chars, then checks that the last two are an apostrophe (straight
        /// or U+2019) followed by s or S: "it's" is true, and "a's" is false on length alone. A
        /// null word throws NullReferenceException.
        /// </summary>
        public static bool IsPossessiveEnding(this string word)
        {
            if (word.Length > 3)
            {
                int lastCharPos = word.Length - 1;
                int apPos = lastCharPos - 1;
                return (word[apPos] == '\u2019' || word[apPos] == '\'') &&
                    (word[lastCharPos] == 's' || word[lastCharPos] == 'S');
            }
            return false;
        }

        /// <summary>
        /// Parses lists like "3;7;12" into {3, 7, 12}; empty entries are dropped.
        /// </summary>
        public static int[] SplitInts(string s, char separator)
            => Array.ConvertAll(s.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries), i => int.Parse(i, CultureInfo.InvariantCulture));

        /// <summary>
        /// Duplicates collapse into one entry under the default ordinal string comparison.
        /// </summary>
        public static HashSet<string> ToHashSet(this string[] items)
        {
            var hs = new HashSet<string>();
            foreach (string i in items)
            {
                hs.Add(i);
            }
            return hs;
        }

        /// <summary>
        /// D3 pads to at least three digits: 7 gives "lt_pId007", and 1234 gives "lt_pId1234".
        /// </summary>
        public static string FormatBookmarkName(this int pId)
            => string.Format(CultureInfo.InvariantCulture, "lt_pId{0:D3}", pId);
        /// <summary>
        /// Formats the id first and then appends the suffix, so 7 gives "lt_pId007_leftovers".
        /// </summary>
        public static string GetLeftoverBookmarkName(int pId)
            => Helper.GetLeftoverBookmarkName(Helper.FormatBookmarkName(pId));
        public static string GetLeftoverBookmarkName(this string bookmark)
            => (bookmark + "_leftovers");
    }
}
