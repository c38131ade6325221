using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading;

namespace Dorvevex.Globalization
	{
	/// <summary>
	///Extends the base CultureInfo class
	/// </summary>
	public class CultureInfo : System.Globalization.CultureInfo
		{
		private string _legacyCC = null;
		private Func<String> _getDisplayNameMethod;

		///<summary>
		///Contructor with culture, displayName and legacyCC. If a display name is not set, the base DisplayName will be used.
		///If legacy Language code is not specified, the second part of the culture name ex: fr-BE = will be used
		///</summary>
		private CultureInfo(string name, Func<String> displayNameOverride, string legacyCC):
			base(name)
			{
			Init(displayNameOverride, legacyCC);
			}

		/// <summary>
		/// Returns a culture for a language. If the culture is not available, a CultureInfo object
		/// with invariant parameters is returned.
		/// </summary>
		/// <param name="locale">locale name</param>
		/// <returns>CultureInfo object</returns>
		internal static CultureInfo GetLanguageCulture(string locale, Func<String> displayNameOverride, string legacyCC)
		{
			try
			{
				return new CultureInfo(locale, displayNameOverride, legacyCC);
			}
			catch (ArgumentException)
			{
				// Only ArgumentException is caught, which is what the base constructor throws for
				// an unknown culture name. The fallback uses the invariant culture name "" but
				// keeps the display override and legacy code.
				System.Diagnostics.Trace.WriteLine("Warning: Culture " + locale + " [" + displayNameOverride + "] is not supported on this system. InvariantCulture parameters will be used for this language.");
				return new CultureInfo("", displayNameOverride, legacyCC);
			}        
		}


		private void Init(Func<string> displayNameOverride, string legacyCC)
		{
			if (displayNameOverride != null)
			{
				_getDisplayNameMethod = displayNameOverride;
			}
			else
			{
				// With no override, DisplayName falls back to the base implementation through
				// GetBaseDisplayName.
				_getDisplayNameMethod = GetBaseDisplayName;
			}

			if (legacyCC != null && legacyCC.Length > 0)
			{
				_legacyCC = legacyCC;
			}
			else
			{
				var nameSplit = this.Name.Split('-');
				// Without an explicit code, the last dash-separated part of the culture name is
				// used. Example: "fr-BE" gives "BE" and "fr" gives "fr". For the invariant culture
				// this yields an empty string.
				_legacyCC = nameSplit[nameSplit.Length - 1];
			}
			
			
		}

		/// <summary>
		///Capitalize some lowercase native names
		///</summary>
		public override string NativeName
			{
			// Assumes the base native name is not empty. Only the first character is uppercased,
			// using invariant rules.
			get { return Char.ToUpper(base.NativeName[0], InvariantCulture) + base.NativeName.Substring(1); }
			}

		/// <summary>
		/// Legacy country code 
		/// </summary>
		public string LegacyCountryCode
		{
			get { return _legacyCC; }
		}

		/// <summary>
		/// Returns the display name from the default .Net CultureInfo implmentation
		/// </summary>
		/// <returns></returns>
		private string GetBaseDisplayName()
		{
			return base.DisplayName;
		}

		/// <summary>
		///Return the DisplayName. A custom DisplayName will be used if it was defined in the constructor
		/// </summary>
		public override string DisplayName
			{
			get { return _getDisplayNameMethod(); }
			}

		/// <summary>
		///Retorna la fecha formada por "value" reconociendo el formato de las culturas soportadas
		///</summary>
		///<param name="value">string a convertir a fecha</param>
		///<returns>Objeto DateTime</returns>
		internal static DateTime MultiCultureDateParse(string value)
			{
			DateTime result;
			try
				{
				// The current culture is tried first. The fixed culture list is tried only when
				// this parse throws FormatException.
				result = DateTime.Parse(value, CurrentCulture);
				}
			catch (FormatException)
				{
				if (!TryParseDate(value, out result))
					{
					// Rethrows the original FormatException from the current-culture parse when no
					// fallback culture succeeds.
					throw;
					}
				}
			return result;
			}

		private static bool TryParseDate(string value, out DateTime date)
			{
			// The order matters: the first culture that parses wins. So an ambiguous date like
			// "03/04/2020" is read as month/day under en-US before any day/month culture is tried.
			var cultures = new[] {new System.Globalization.CultureInfo("en-us", false), new System.Globalization.CultureInfo("en-gb", false), new System.Globalization.CultureInfo("en-ca", false), new System.Globalization.CultureInfo("fr-ca", false), new System.Globalization.CultureInfo("fr-fr", false), new System.Globalization.CultureInfo("fr-ch", false)};

			int i;
			for (i = 0; i < cultures.Length; i++)
				{
				try
					{
					date = DateTime.Parse(value, cultures[i].DateTimeFormat);
					return true;
					}
				catch (FormatException)
					{
					}
				}
			// On failure the out value is set to the current time only to satisfy the out
			// contract. Callers must check the return value.
			date = DateTime.Now;
			return false;
			}
		}


	[DataContract()]
	public class Language
	{
        private Languages.RefLangEntry _txEntry;
        private Language[] _regionals;

        ///<summary>
        ///Attached culture.
        ///</summary>
        public CultureInfo Culture { get; private set; }


        /// <summary>
        /// Language identifier. 3 characters code.
        /// </summary>
        public string LangCode { get; private set; }


        /// <summary>
        /// Symbolic name. Same as LangCode but uppercase.
        /// </summary>
        public string TxName { get { return _txEntry.TxName; } }


        /// <summary>
        /// Language native name.
        /// </summary>
        public string NativeName { get; private set;  }

        /// <summary>
        /// Display name in current culture. 
        /// </summary>
        public string DisplayName
        {
            // Entries without a culture take their name from the reference entry, in French or
            // English depending on the UI culture.
            get { return Culture == null ? _txEntry.DisplayName : Culture.DisplayName;  }
        }

        /// <summary>
        /// Display name by language
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<string, string> DisplayNames
        {
            get { return _txEntry.DisplayNames; }
        }

        /// <summary>
        /// Culture name. ex: fr-CA
        /// </summary>
	    [DataMember]
		public string CultureName { get; private set; }


        ///<summary>
        ///tells if the culture info has been found.
        ///</summary>
        public bool HasCultureInfo { get { return Culture != null; } }



        /// <summary>
        /// The associated regional culture infos to this (generic) language
        /// </summary>
        public IEnumerable<CultureInfo> AvailableCultures
        {
            get { return _txEntry.Cultures; }
        }


        /// <summary>
        /// tells if this object is the generic language version (its own Generic property is a reference to itself)
        /// </summary>
        public bool IsGeneric
        {
            // Only a language built by the public-entry constructor is generic, because its
            // Generic is set to itself. Regional versions point to their parent.
            get { return ReferenceEquals(Generic, this); }
        }


        /// <summary>
        /// return either the language which attached culture is the 'generic' version (culture name is xx or xxx-XX) or 
        /// the 'generic' language itself if ref is passed.
        /// </summary>
        public Language Generic { get; private set; }


        /// <summary>
        /// Defines if the language should be read from right to left.
        /// </summary>
	    public bool IsRightToLeft { get; private set; }

        
        /// <summary>
        /// The language region versions (regional cultures)
        /// </summary>
        public IEnumerable<Language> Regionals
        {
            get { return _regionals; }
        }


        /// <summary>
        /// One or several 1 to 3 character markers for words that we want to convert back to lower case
        /// after Reg's to Pro's
        /// </summary>
        public IEnumerable<string> Markers
        {
            get { return _txEntry.Markers; }
        }


        private string _htmlOpenSpanTag = string.Empty;
        private string _htmlCloseSpanTag = string.Empty;
        private string _htmlAlignAttr = string.Empty;
        private string _xmlAlignAttr = string.Empty;


        // .ctor
        internal Language(Languages.RefLangEntry e)
	    {
		    _txEntry = e;
            Culture = _txEntry.DefaultCulture;
	        LangCode = _txEntry.TxName.ToLowerInvariant();
            CultureName = _txEntry.DefaultCultureName;
	        NativeName = _txEntry.NativeName;

	        RegionDisplayName = GetGenericRegion();

            Generic = this;
            // Each regional Language shares this entry and points back to this instance as its
            // Generic.
            _regionals = new Language[e.Cultures.Length];
            for(var i=0; i<e.Cultures.Length; i++)
            {
                _regionals[i] = new Language(this, e.Cultures[i]);
                
            }

            if (Culture != null && Culture.TextInfo.IsRightToLeft)
            {
                InitRTL();
            }
        }


        // .ctor for regional versions
        private Language(Language generic, CultureInfo c)
        {
            _txEntry = generic._txEntry;
            Culture = c;
            LangCode = _txEntry.TxName.ToLowerInvariant();
            CultureName = Culture.Name;
            NativeName = Culture.NativeName;
            RegionDisplayName = GetRegionName();
            Generic = generic;
            _regionals = new Language[0];

            if (Culture.TextInfo.IsRightToLeft)
            {
                InitRTL();
            }
        }

        private void InitRTL()
        {
            IsRightToLeft = true;
            // The lang attribute uses the culture name, so CultureName must be set before InitRTL
            // runs.
            _htmlOpenSpanTag = "<span dir=\"rtl\" lang=\"" + CultureName + "\">";
            _htmlCloseSpanTag = "</span>";
            _htmlAlignAttr = " align=\"right\"";
            _xmlAlignAttr = "direction: rtl;";
        }

        internal string HtmlOpenSpanTag
        {
            get { return _htmlOpenSpanTag; }
        }

        internal string HtmlCloseSpanTag
        {
            get { return _htmlCloseSpanTag; }
        }

        internal string HtmlAlignAttr
        {
            get { return _htmlAlignAttr; }
        }

        internal string XmlAlignAttr
        {
            get { return _xmlAlignAttr; }
        }


        public string RegionDisplayName { get; private set; }


        /// <summary>
        /// Captures the text between the first "(" and the last ")" of the display name. Example:
        /// "Français (Canada)" gives "Canada".
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex _rx = new System.Text.RegularExpressions.Regex(@"\(([^}]*)\)");

        private string GetRegionName()
        {
            var m = _rx.Match(DisplayName);
            if (m != null)
            {
                // Match never returns null. When nothing matches, Groups[1].Value is empty, so
                // this branch always runs.
                return m.Groups[1].Value;
            }
            else
            {
                return GetGenericRegion();
            }
        }

	    private static string GetGenericRegion()
	    {
		    // The label is picked from the UI culture when the constructor runs and is not
		    // refreshed later.
		    return Thread.CurrentThread.CurrentUICulture.Name.StartsWith("fr",StringComparison.Ordinal) ? "Générique" : "Generic";
	    }


        /// <summary>
        /// tells if a language should use pictographic representation (CJK scripts)
        /// </summary>
        public bool IsPictographicScript
         {
             get {return _txEntry.IsCJK; }
        }


	    public override string ToString()
	    {
		    return this.DisplayName;
	    }
	}
}
