/*
 * Builds one process-wide catalogue of languages from three reference tables: languages, country
 * or script labels, and markers. Each table is read from a file beside the entry assembly, or else
 * from an embedded resource. The static Ref instance is built during static initialization. Its
 * constructor parses every non-empty reflang line into a RefLangEntry and wraps each one in a
 * generic Language, which builds its regional Languages. It then indexes all of them in one
 * case-insensitive dictionary under codes, culture names, native names and display names.
 * Display-name keys are fixed in the UI culture of the thread running that initialization, while
 * the labels themselves are resolved again on each read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Text;

namespace Dorvevex.Globalization
    {
    /// <summary>
    /// Class référencée par la collection Languages. Pour l'utilisation publique voir Languages
    /// </summary>
    public class Languages
        {
        /// <summary>
        /// Table names, used both as file names next to the entry assembly and as suffixes of the
        /// embedded resource names.
        /// </summary>
        private const string _refLangTxt = "reflang.txt";
        private const string _refPaysTxt = "refpays.txt";
        private const string _refMarkTxt = "refmark.txt";

        /// <summary>
        /// Must stay above _ref: static initializers run in textual order, and building _ref
        /// reaches LoadFile and LoadFromResources, which read this field; placed below, it would
        /// still be null at that point.
        /// </summary>
        private static readonly Assembly _thisAssembly = Assembly.GetExecutingAssembly();
        private static readonly Languages _ref = new Languages();
        /// <summary>
        /// One parsed entry per non-empty reflang line, in file order.
        /// </summary>
        private readonly RefLangEntry[] _entries;
        /// <summary>
        /// Maps every registered label (tx code, lowercase code, culture names, native and display
        /// names, plus two aliases) to a Language; an indexer write for a key already present
        /// replaces the earlier Language.
        /// </summary>
        private readonly Dictionary<string, Language> _langDic;

        /// <summary>
        /// Each generic Language followed by its regionals, in file order; GetLangCodes reads from
        /// this list.
        /// </summary>
        private readonly List<Language> _langList;

        /// <summary>
        /// One slot per entry, holding only generic Languages.
        /// </summary>
        private readonly Language[] _mainLangs;


        /// <summary>
        /// Country or script label parsed from one refpays line of the form code|french|english.
        /// </summary>
        internal class CountryLabel
            {
            private Dictionary<string, string> _displayNames;

            public string Code { get; private set; }

            public string DisplayName
            {
                get
                {
                    return this.GetDisplayName();
                }
            }

            /// <summary>
            /// Chooses the French label when the calling thread's UI culture name starts with fr
            /// (fr, fr-CA, ...), otherwise the English one, so the choice is made on every call
            /// rather than once at load.
            /// </summary>
            public string GetDisplayName()
            {
                return System.Threading.Thread.CurrentThread.CurrentUICulture.Name.StartsWith("fr", System.StringComparison.Ordinal) ? _displayNames["fr"] : _displayNames["en"];
            }

            public CountryLabel(string refPaysLine)
            {
                // Needs at least three pipe-separated fields; any extra fields are ignored, and
                // fewer throw IndexOutOfRangeException.
                var fields = refPaysLine.Split('|');
                Code = fields[0];
                _displayNames = new Dictionary<string, string>();
                _displayNames["fr"] = fields[1];
                _displayNames["en"] = fields[2];
            }
        }

        /// <summary>
        /// Language object.
        /// </summary>
        public static Languages Ref
            {
            get { return _ref; }
            }

        // Chargement de la collection des langues par défaut
        private static RefLangEntry[] LoadRefLangTxt()
            {
            // The country and marker tables are loaded first because each RefLangEntry.Load call
            // looks up its region labels and markers in them.
            var refPays = LoadRefPaysTxt();
            var refMarkers = LoadRefMarkTxt();
            var langsFile = LoadFile(_refLangTxt);

            var list = new List<RefLangEntry>(langsFile.Length);

            foreach (var line in langsFile)
                {
                // Blank lines are skipped; every other line must follow the field layout described
                // below.
                if (line.Length > 0)
                    {
                    //tx|native|fr-display|en-display|dir|script|ccs|psr|>def:locale,alias|>locale1,alias;locale2,alias
                    var entry = RefLangEntry.Load(line, refPays, refMarkers);
                    list.Add(entry);
                    }
                }

            return list.ToArray();
            }

        private static Dictionary<string, string> LoadRefMarkTxt()
            {
            var refMarkers = LoadFile(_refMarkTxt);

            var dic = new Dictionary<string, string>();

            foreach (var line in refMarkers)
                {
                if (line.Length > 0)
                    {
                    // The key is the first three characters (the tx code) and the value is
                    // everything after the fourth character, which acts as a separator; a repeated
                    // code makes Add throw ArgumentException, and a line shorter than four
                    // characters throws.
                    dic.Add(line.Substring(0, 3), line.Substring(4));
                    }
                }
            return dic;
            }


        private static Dictionary<string, CountryLabel> LoadRefPaysTxt()
            {
            var refPays = LoadFile(_refPaysTxt);

            var dic = new Dictionary<string, CountryLabel>();
            foreach (var line in refPays)
                {
                // Unlike the other two tables, every line here is parsed, blank or not, and Add
                // throws ArgumentException on a repeated code.
                CountryLabel c = new CountryLabel(line);
                dic.Add(c.Code, c);
                }
            return dic;
            }

        private static string[] LoadFile(string file)
            {
            // GetEntryAssembly can return null, for example when the library is loaded from
            // unmanaged code; the library's own assembly then supplies the directory.
            var assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
                {
                assembly = _thisAssembly;
                }

            // first try from file
            string path = Path.Combine(Path.GetDirectoryName(assembly.Location),file);

            string[] linesFile;
            // A copy next to the executable takes precedence over the embedded resource, so tables
            // can be changed without rebuilding.
            if (File.Exists(path))
                {
                linesFile = File.ReadAllLines(path, Encoding.UTF8);
                }
            else
                {
                linesFile = LoadFromResources(file);
                }
            return linesFile;
            }

        // Recherche des infos de langues dans un fichier assemly
        private static string[] LoadFromResources(string file)
            {

            // The resource name is the namespace prefix plus the file name; if no such resource
            // exists, the stream is null and the StreamReader constructor throws
            // ArgumentNullException.
            var sr = new StreamReader(_thisAssembly.GetManifestResourceStream("Dorvevex.Globalization." + file), Encoding.UTF8);



            var lines = new List<string>(256);
            string currentline = null;
            while (sr.Peek() != -1)
                {
                currentline = sr.ReadLine();
                lines.Add(currentline);
                }
            sr.Close();
            return lines.ToArray();
            }





        /// <summary>
        /// Retourne un élément par son code / nom / nom culture / nom affiché
        /// </summary>
        /// <param name="code">code / nom / displayname / nativename</param>
        /// <returns>élément trouvé.</returns>
        /// <exception cref="Dorvevex.Globalization.LanguageKeyNotFoundException">Exception générée si la clé est introuvable</exception>
        public Language this[string code]
            {
            get
                {
                // A null code yields null rather than an exception.
                if (code == null) return null;
                try
                    {
                    // Matching ignores case, so fra, FRA and Fra all find the same entry.
                    return _langDic[code];
                    }
                catch (KeyNotFoundException e)
                    {
                    // Callers get a LanguageKeyNotFoundException, still a KeyNotFoundException,
                    // with the original exception kept as the inner exception.
                    throw new LanguageKeyNotFoundException("Unsupported language label '" + code + "'", e);
                    }
                }
            }

        /// <summary>
        ///Collection de langues principales. Souvent jusqu'à 3
        /// </summary>
        public IEnumerable<Language> MainLangs
            {
            get { return _mainLangs; }
            }

        private Languages()
            {
            _langList = new List<Language>();
            // OrdinalIgnoreCase makes every label match regardless of case; it also means TxName
            // and its lowercase LangCode share a single key.
            _langDic = new Dictionary<string, Language>(StringComparer.OrdinalIgnoreCase);

            _entries = LoadRefLangTxt();

            // Sized to the entry count before LoadLanguages fills it.
            _mainLangs = new Language[_entries.Length];
            LoadLanguages();
            }

        // Chargement des langues
        private void LoadLanguages()
            {
            int i = 0;
            foreach (RefLangEntry entry in _entries)
                {
                if (entry != null)
                    {
                    // This constructor also builds the regional Languages from the entry's culture
                    // list.
                    var mainLang = new Language(entry);

                    _mainLangs[i++] = mainLang;
                    _langList.Add(mainLang);

                    // Both writes land on the same case-insensitive key, and an earlier entry with
                    // the same code is replaced.
                    _langDic[mainLang.TxName] = mainLang;
                    _langDic[mainLang.LangCode] = mainLang;

                    AddDicEntries(mainLang);

                    // Culture is null only for entries without a default locale, and those entries
                    // have an empty culture list, so there are no regionals to add.
                    if (mainLang.HasCultureInfo)
                        {
                        // Culture.Name can differ from CultureName: for an unsupported locale the
                        // fallback culture is the invariant one, whose name is the empty string.
                        _langDic[mainLang.Culture.Name] = mainLang;

                        foreach (var regionalCulture in mainLang.Regionals)
                            {
                            _langList.Add(regionalCulture);
                            AddDicEntries(regionalCulture);
                            }
                        }
                    }
                }

            // hack
            _langDic.Add("CHT", _langDic["zh-Hant"]);
            // Aliases for existing entries. Unlike the indexer writes above, Add throws
            // ArgumentException if the alias already exists, and a source key missing from the
            // data throws KeyNotFoundException and aborts construction.
            _langDic.Add("SRM", _langDic["sr"]);
            }

        private void AddDicEntries(Language lang)
            {
            // Display names are read in the current UI culture, so which labels become keys
            // depends on the thread that builds the catalogue.
            _langDic[lang.NativeName] = lang;
            _langDic[lang.DisplayName] = lang;
            if (lang.IsGeneric)
                {
                // Generic languages are reachable by their English name under any UI culture, but
                // by their French name only when the UI culture is French.
                _langDic[lang.DisplayNames["en"]] = lang;
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.StartsWith("fr"))
                    {
                    _langDic[lang.DisplayNames["fr"]] = lang;
                    }
                }

            // For a generic Language without a default locale, CultureName holds its display name,
            // so this writes that key again.
            _langDic[lang.CultureName] = lang;
            }


        // Retourne un tableau de code disponibles
        /// <summary>
        /// Retourne la liste des codes de langues disponibles.
        /// </summary>
        /// <returns>tableau de codes.</returns>
        public string[] GetLangCodes()
            {
            // Every Language in _langList contributes one code, and regionals share their
            // generic's TxName, so codes repeat: a language with two regionals appears three
            // times.
            var list = new string[_langList.Count];
            for (int i = 0; i < _langList.Count; i++)
                {
                list[i] = _langList[i].TxName.ToUpper(CultureInfo.InvariantCulture) ;
                }
            return list;
            }


        /// <summary>
        /// Retourne une liste de langue à partir d'un tableau de code
        /// </summary>
        /// <param name="langCodes">tableau de codes.</param>
        /// <returns>collection de langues.</returns>
        /// <exception cref="Dorvevex.Globalization.LanguageKeyNotFoundException">Exception générée si l'un des codes est introuvable</exception>
        public static Language[] FromLangCodes(string[] langCodes)
            {
            var langs = new Language[langCodes.Length];

            for (int i = 0; i < langCodes.Length; i++)
                {
                // Each code goes through the Ref indexer: a null code leaves a null element, and
                // an unknown one throws LanguageKeyNotFoundException, aborting the whole
                // conversion.
                langs[i] = Ref[langCodes[i]];
                }

            return langs;
            }


        /// <summary>
        /// Parsed form of one reflang line, shared by a generic Language and all of its regionals.
        /// </summary>
        internal class RefLangEntry
            {
            private Dictionary<string, string> _displayNames;
            public CultureInfo DefaultCulture;
            public CultureInfo[] Cultures;

            public string TxName { get; private set; }
            public string NativeName { get; private set; }
            public string DisplayName
            {
                get
                {

                    // Resolved on each read, so the same entry shows French or English labels
                    // depending on the reading thread.
                    return System.Threading.Thread.CurrentThread.CurrentUICulture.Name.StartsWith("fr",
                                StringComparison.Ordinal) ? _displayNames["fr"] : _displayNames["en"];
                }
            }
            public IEnumerable<string> Markers { get; private set; }

            #region func
            /// <summary>
            /// Gives the display name as a method group, so it can be passed as the
            /// Func&lt;string&gt; display-name override of the default culture.
            /// </summary>
            public string GetDisplayName()
                {
                return DisplayName;
                }

            #endregion

            #region prop
            /// <summary>
            /// Dictionnaire des nom de langues dans cette langue.
            /// </summary>
            public System.Collections.Generic.IReadOnlyDictionary<string, string> DisplayNames
            {
                get { return _displayNames;  }
            }

            public bool IsCJK { get; private set; }

            /// <summary>
            /// Stays empty until Load sets it, either to the default locale or, when there is none,
            /// to the display name.
            /// </summary>
            public string DefaultCultureName = string.Empty;

            #endregion

            // .ctor
            private RefLangEntry()
            {
                // An entry with no default locale keeps this empty array, so its Language gets no
                // regionals.
                Cultures = new CultureInfo[0];
            }


            // Chargement d'une nouvelle entrée
            public static RefLangEntry Load(string line, Dictionary<string, CountryLabel> countryDic, Dictionary<string, string> markerDic)
            {
                //tx|native|fr-display|en-display|dir|script|ccs|psr|>def:locale,alias|>locale1,alias;locale2,alias
                var fields = line.Split('|');

                var lng = new RefLangEntry();
                
                lng.TxName = fields[0];
                lng.NativeName = fields[1];
                lng._displayNames = new Dictionary<string, string>();
                lng._displayNames["fr"] = fields[2];
                lng._displayNames["en"] = fields[3];
                // Field 5 is the script code, and only CJK is kept, as IsCJK; fields 4, 6 and 7
                // are not read here.
                lng.IsCJK = fields[5] == "CJK";

                // Field 8 holds the default locale, optionally followed by a colon and an alias;
                // only the locale part is used.
                if (fields[8].Length > 0)
                {
                    var defaultCulture = fields[8].Split(':');

                    lng.DefaultCultureName = defaultCulture[0];
                    // The default culture reports the entry's own name as its display name and
                    // gets 01 as its legacy country code; GetLanguageCulture substitutes an
                    // invariant culture if the locale is unsupported.
                    lng.DefaultCulture = CultureInfo.GetLanguageCulture(lng.DefaultCultureName, lng.GetDisplayName, "01");

                    // Field 9 must exist once field 8 is set; its items are separated by
                    // semicolons, and each item again has the form locale:alias.
                    var regionalCultures = fields[9].Split(';');

                    lng.Cultures = new CultureInfo[regionalCultures.Length];
                    for (int i = 0; i < regionalCultures.Length; i++)
                    {
                        string[] rcParts = regionalCultures[i].Split(':');
                        // The legacy code is the last hyphen-separated part: CA stays CA, and
                        // fr-BE gives BE.
                        var legacyCC = rcParts[0].Split('-').Last();

                        // An item starting with a lowercase letter is a full culture name;
                        // otherwise it is a region or script suffix appended to the default
                        // locale, so a default of fr with CA gives fr-CA.
                        var cultureName = (char.IsLower(rcParts[0][0]) ? rcParts[0] : lng.DefaultCultureName + "-" + rcParts[0]);
                        // rcParts is declared inside the loop, so each delegate captures its own
                        // item; the label is built on every DisplayName read and follows the
                        // reader's UI culture.
                        lng.Cultures[i] = Dorvevex.Globalization.CultureInfo.GetLanguageCulture(cultureName, ()=> 
                        {
                            var region = string.Empty;
                            // Chinese items combine a script label with a region label, so CN
                            // becomes the Hans label, a comma, then the CN label; any other
                            // Chinese item leaves the region empty.
                            if ( lng.TxName == "CHI")
                            {
                                switch(rcParts[0])
                                {
                                    case "Hant":
                                    case "Hans":
                                        region = countryDic[rcParts[0]].GetDisplayName();
                                        break;
                                    case "CN":
                                    case "SG":
                                        region = countryDic["Hans"].GetDisplayName() + ", " + countryDic[rcParts[0]].GetDisplayName();
                                        break;
                                    case "HK":
                                    case "MO":
                                    case "TW":
                                        region = countryDic["Hant"].GetDisplayName() + ", " + countryDic[rcParts[0]].GetDisplayName();
                                        break;
                                }
                            }
                            else
                            {                       
                                // The item text itself is the refpays key, so a full culture name
                                // such as fr-BE must be listed there too, or this throws
                                // KeyNotFoundException when the name is read.
                                region = countryDic[rcParts[0]].GetDisplayName();
                            } 
                            // The generic name loses any parenthesised part before the region is
                            // appended, giving Name (Region).
                            return GetLangName( lng.GetDisplayName()) + " (" + region + ")";
                        }, legacyCC);
                    }
                }
                else
                {
                    // Without a default locale, DefaultCulture stays null, and the culture name
                    // falls back to the display name in the loading thread's UI culture.
                    lng.DefaultCultureName = lng.DisplayName;
                }

                // Every tx code needs a refmark entry, and a missing one throws
                // KeyNotFoundException; the value is split on semicolons.
                lng.Markers = markerDic[lng.TxName].Split(';');

                return lng;
            }

            /// <summary>
            /// Unknown codes map to Script.Other.
            /// </summary>
            private static Script ParseScript(string scr)
            {
                switch (scr)
                {
                    case "LAT": return Script.Latin;
                    case "ELL": return Script.Greek;
                    case "CYR": return Script.Cyrillic;
                    case "ARA": return Script.Arabic;
                    case "HEB": return Script.Hebrew;
                    case "SYL": return Script.Syllabics;
                    case "CJK": return Script.CJK;
                    default: return Script.Other;
                }
            }

            private static string GetLangName(string fullName)
            {
                int braceIdx = fullName.IndexOf('(');
                if (braceIdx != -1)
                {
                    // Cuts before the opening parenthesis and also drops the character just before
                    // it, expected to be a space: 'Chinese (Simplified)' gives 'Chinese'.
                    return fullName.Substring(0, braceIdx - 1);
                }
                return fullName;
            }
        }
        }
    }
