// Stand-in for the Iveonik.Stemmers library (Dorvevex.TranslationSpotting.Iveonik.Stemmers), a C#
// port of the Snowball stemmers that is not served. Only the classes SnowballStemmer creates; each
// hands on to the Snowball stemmer of the Lucene.Net.Analysis.Common package (Czech, which has no
// Snowball stemmer there, to its light Czech stemmer).
using Lucene.Net.Tartarus.Snowball;
using Lucene.Net.Tartarus.Snowball.Ext;

namespace Dorvevex.TranslationSpotting.Iveonik.Stemmers
{
	public interface IStemmer
	{
		string Stem(string word);
	}

	public abstract class SnowballStemmerBase : IStemmer
	{
		private readonly SnowballProgram _program;

		protected SnowballStemmerBase(SnowballProgram program)
		{
			_program = program;
		}

		public string Stem(string word)
		{
			_program.SetCurrent(word);
			_program.Stem();
			return _program.Current;
		}
	}

	public class DanishStemmer : SnowballStemmerBase { public DanishStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.DanishStemmer()) { } }
	public class GermanStemmer : SnowballStemmerBase { public GermanStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.GermanStemmer()) { } }
	public class EnglishStemmer : SnowballStemmerBase { public EnglishStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.EnglishStemmer()) { } }
	public class SpanishStemmer : SnowballStemmerBase { public SpanishStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.SpanishStemmer()) { } }
	public class FinnishStemmer : SnowballStemmerBase { public FinnishStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.FinnishStemmer()) { } }
	public class FrenchStemmer : SnowballStemmerBase { public FrenchStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.FrenchStemmer()) { } }
	public class HungarianStemmer : SnowballStemmerBase { public HungarianStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.HungarianStemmer()) { } }
	public class ItalianStemmer : SnowballStemmerBase { public ItalianStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.ItalianStemmer()) { } }
	public class DutchStemmer : SnowballStemmerBase { public DutchStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.DutchStemmer()) { } }
	public class NorwegianStemmer : SnowballStemmerBase { public NorwegianStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.NorwegianStemmer()) { } }
	public class PortugalStemmer : SnowballStemmerBase { public PortugalStemmer() : base(new PortugueseStemmer()) { } }
	public class RomanianStemmer : SnowballStemmerBase { public RomanianStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.RomanianStemmer()) { } }
	public class RussianStemmer : SnowballStemmerBase { public RussianStemmer() : base(new Lucene.Net.Tartarus.Snowball.Ext.RussianStemmer()) { } }

	public class CzechStemmer : IStemmer
	{
		private readonly Lucene.Net.Analysis.Cz.CzechStemmer _stemmer = new Lucene.Net.Analysis.Cz.CzechStemmer();

		public string Stem(string word)
		{
			var chars = word.ToCharArray();
			return new string(chars, 0, _stemmer.Stem(chars, chars.Length));
		}
	}
}
