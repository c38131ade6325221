using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Dorvevex.Text.Segmentation
{
	/// <summary>
	/// How a text is cut into segments. Stored as an integer ("bropt") in LTX files.
	/// </summary>
	public enum BreakOptions
	{
		/// <summary>Sentences are not split; only line breaks end a segment.</summary>
		None = 0,
		/// <summary>Line breaks and sentence ends.</summary>
		P = 1,
		/// <summary>As P, and also after a colon or a semicolon.</summary>
		All = 2,
		/// <summary>Each line is one segment.</summary>
		LineBreakBySingleton = 3
	}

	/// <summary>
	/// An SRX rule: at a position where the text before matches BeforeBreak and the text after
	/// matches AfterBreak, the text breaks (IsBreak) or must not break.
	/// </summary>
	public class Rule
	{
		private Regex _regex;

		public Rule(bool isBreak, string beforeBreak, string afterBreak)
		{
			IsBreak = isBreak;
			BeforeBreak = beforeBreak ?? string.Empty;
			AfterBreak = afterBreak ?? string.Empty;
		}

		public bool IsBreak { get; private set; }
		public string BeforeBreak { get; private set; }
		public string AfterBreak { get; private set; }

		/// <summary>
		/// Matches, with no width, every position where the rule applies.
		/// </summary>
		internal Regex Regex
		{
			get
			{
				if (_regex == null)
					_regex = new Regex("(?<=(?:" + BeforeBreak + "))(?=(?:" + AfterBreak + "))");
				return _regex;
			}
		}

		/// <summary>
		/// Reads an SRX rule element: &lt;rule break="yes|no"&gt;&lt;beforebreak&gt;regex&lt;/beforebreak&gt;
		/// &lt;afterbreak&gt;regex&lt;/afterbreak&gt;&lt;/rule&gt;. Element and attribute names ignore
		/// case; without a break attribute the rule breaks when defaultBreak is set, as SRX has it.
		/// </summary>
		public static Rule FromXmlNode(XmlNode node, bool defaultBreak)
		{
			var breakAttr = node.Attributes?.OfType<XmlAttribute>().FirstOrDefault(a => a.LocalName.Equals("break", StringComparison.OrdinalIgnoreCase));
			var isBreak = breakAttr == null ? defaultBreak : breakAttr.Value.Equals("yes", StringComparison.OrdinalIgnoreCase);
			string GetChild(string name) => node.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase))?.InnerText;
			return new Rule(isBreak, GetChild("beforebreak"), GetChild("afterbreak"));
		}
	}
}
