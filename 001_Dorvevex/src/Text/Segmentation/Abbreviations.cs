using System.Collections.Generic;
using Dorvevex.Globalization;

namespace Dorvevex.Text.Segmentation
{
	/// <summary>
	/// Words that, followed by a period, do not end a sentence (written without that last period).
	/// </summary>
	public class Abbreviations
	{
		internal Abbreviations(IEnumerable<string> words)
		{
			Words = new List<string>(words);
		}

		internal IReadOnlyList<string> Words { get; private set; }
	}

	/// <summary>
	/// The built-in abbreviations of each language; a language without a list gets an empty one.
	/// </summary>
	public class AbbreviationProvider
	{
		private static readonly Dictionary<string, string> _lists = new Dictionary<string, string>
		{
			{ "ENG", "Mr Mrs Ms Dr Prof St Jr Sr Mt vs etc e.g i.e Inc Ltd Co Corp No Nos Fig Vol approx Jan Feb Mar Apr Jun Jul Aug Sep Sept Oct Nov Dec" },
			{ "FRA", "M MM Mme Mmes Mlle Dr Pr St Ste etc cf p.ex env art no vol chap fig janv févr avr juil sept oct nov déc" },
			{ "ESP", "Sr Sra Srta Sres Dr Dra Ud Uds etc p.ej pág núm art vol cap fig" },
			{ "POR", "Sr Sra Srs Dr Dra etc p.ex pág art vol cap fig" },
			{ "DEU", "Dr Prof Hr Fr Nr Str bzw usw z.B d.h u.a ca vgl ggf evtl Abs Art Bd Kap" },
			{ "ITA", "Sig Sigg Dott Prof ecc pag art vol cap fig" },
			{ "NLD", "dhr mevr dr prof enz bijv blz art nr" },
			{ "RUS", "г гг т.е т.д т.п др ул стр см рис им" },
		};

		public Abbreviations this[Language lang]
		{
			get
			{
				string list;
				return new Abbreviations(_lists.TryGetValue(lang.TxName, out list) ? list.Split(' ') : new string[0]);
			}
		}
	}
}
