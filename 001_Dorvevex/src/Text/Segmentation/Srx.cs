using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Dorvevex.Globalization;

namespace Dorvevex.Text.Segmentation
{
	/// <summary>
	/// An ordered rule set: at each position the first rule that applies decides.
	/// </summary>
	public class SrxRules : ReadOnlyCollection<Rule>
	{
		public SrxRules(IList<Rule> rules) : base(rules) { }
	}

	/// <summary>
	/// SRX segmentation, with built-in rules for each language and rules read from SRX files.
	/// </summary>
	public static class Srx
	{
		private const string _closers = @"['""’”»)\]]*";

		/// <summary>
		/// Cuts text into segments that, joined, give the text back; whitespace after a break
		/// stays with the segment before it. Without rules the text is one segment.
		/// </summary>
		public static string[] Parse(string text, IReadOnlyList<Rule> rules)
		{
			if (rules == null || text.Length == 0)
				return new[] { text };
			var decided = new HashSet<int>();
			var breaks = new SortedSet<int>();
			foreach (var rule in rules)
			{
				foreach (Match m in rule.Regex.Matches(text))
				{
					// A position that an earlier rule decided keeps that decision.
					if (m.Index > 0 && m.Index < text.Length && decided.Add(m.Index) && rule.IsBreak)
						breaks.Add(m.Index);
				}
			}
			var segments = new List<string>(breaks.Count + 1);
			var start = 0;
			foreach (var pos in breaks)
			{
				segments.Add(text.Substring(start, pos - start));
				start = pos;
			}
			segments.Add(text.Substring(start));
			return segments.ToArray();
		}

		public static IReadOnlyList<Rule> GetRules(Language lang, BreakOptions breakOptions, Abbreviations abbreviations)
		{
			return GetRulesLtrans(lang, breakOptions, abbreviations);
		}

		/// <summary>
		/// The built-in rules: a line break always ends a segment; unless the option is None or
		/// LineBreakBySingleton, a sentence ends after . ? ! or … (with closing quotes or brackets)
		/// and spaces before a capital or a digit, but not after a listed abbreviation, and
		/// pictographic scripts end one after 。！？; All also breaks after a colon or a semicolon
		/// and spaces.
		/// </summary>
		public static SrxRules GetRulesLtrans(Language lang, BreakOptions breakOptions, Abbreviations abbreviations)
		{
			var rules = new List<Rule> { new Rule(true, @"\n", "") };
			if (breakOptions == BreakOptions.P || breakOptions == BreakOptions.All)
			{
				if (abbreviations != null && abbreviations.Words.Count > 0)
					rules.Add(new Rule(false, @"(?<![\p{L}\p{N}.])(?:" + string.Join("|", abbreviations.Words.Select(Regex.Escape)) + @")\." + _closers + @"\s+", ""));
				rules.Add(new Rule(true, @"[.?!…]+" + _closers + @"\s+", @"(?:['""‘“«(\[¿¡]\s*)*[\p{Lu}\p{N}]"));
				if (lang.IsPictographicScript)
					rules.Add(new Rule(true, @"[。！？]+[」』”’）]*", ""));
				if (breakOptions == BreakOptions.All)
					rules.Add(new Rule(true, @"[:;]\s+", @"\S"));
			}
			return new SrxRules(rules);
		}

		/// <summary>
		/// The key of a language and option in SRX files and built-in rules, such as "ENG-P".
		/// </summary>
		public static string GetTxLangKey(Language lang, BreakOptions breakOptions)
		{
			return lang.TxName + "-" + breakOptions;
		}

		public static IReadOnlyList<Rule> GetRulesFromFile(string rulesDir, string key)
		{
			return GetRulesFromFile(rulesDir, key, null, true);
		}

		/// <summary>
		/// Reads the rules of the &lt;languagerule languagerulename="key"&gt; of the first SRX file in
		/// rulesDir that has one. The abbreviations are put in front of such a table only when
		/// fromExistingTable is set. Without a table the built-in rules of the key's language and
		/// option are used, with the given abbreviations, else the built-in ones.
		/// </summary>
		public static IReadOnlyList<Rule> GetRulesFromFile(string rulesDir, string key, Abbreviations abbreviations, bool fromExistingTable)
		{
			foreach (var file in Directory.GetFiles(rulesDir, "*.srx").OrderBy(f => f, StringComparer.Ordinal))
			{
				var doc = new XmlDocument { XmlResolver = null };
				doc.Load(file);
				var table = doc.GetElementsByTagName("languagerule", "*").OfType<XmlElement>()
					.FirstOrDefault(e => e.GetAttribute("languagerulename") == key);
				if (table != null)
				{
					var rules = table.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "rule").Select(e => Rule.FromXmlNode(e, true)).ToList();
					if (fromExistingTable && abbreviations != null)
					{
						var lang = Languages.Ref[key.Split('-')[0]];
						rules.InsertRange(0, GetRulesLtrans(lang, BreakOptions.P, abbreviations).Where(r => !r.IsBreak));
					}
					return rules;
				}
			}
			var parts = key.Split('-');
			var language = Languages.Ref[parts[0]];
			return GetRulesLtrans(language, (BreakOptions)Enum.Parse(typeof(BreakOptions), parts[1]), abbreviations ?? new AbbreviationProvider()[language]);
		}
	}
}
