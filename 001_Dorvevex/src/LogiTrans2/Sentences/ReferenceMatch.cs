using System;
using CultureInfo = System.Globalization.CultureInfo;
using System.Linq;
using System.Xml;
using Dorvevex.Globalization;

namespace Dorvevex.LogiTrans2.Sentences
{
	/// <summary>
	/// A document whose sentences can be queried, by id.
	/// </summary>
	public interface IDocument
	{
		System.Collections.Generic.Dictionary<int, Sentence> Queriables { get; }
	}

	/// <summary>
	/// A bilingual reference document.
	/// </summary>
	public interface IReferenceDocument : IDocument
	{
		Language Lang { get; }
		Language TgtLang { get; }
	}

	/// <summary>
	/// A sentence paired with another one, scored by their shared tokens.
	/// </summary>
	public abstract class Match : IComparable<Match>
	{
		protected Match(Sentence src, Sentence tgt)
		{
			Source = src;
			Target = tgt;
			Score = GetTextScore(src, tgt);
		}

		public Sentence Source { get; private set; }
		public Sentence Target { get; private set; }
		public double Score { get; protected set; }

		/// <summary>
		/// Best score first.
		/// </summary>
		public int CompareTo(Match other)
		{
			return other.Score.CompareTo(Score);
		}

		/// <summary>
		/// 100 times twice the number of shared tokens over the token count of both sentences
		/// (each shared token counted as often as it stands in both); two empty sentences score 100.
		/// </summary>
		protected static double GetTextScore(Sentence a, Sentence b)
		{
			var ta = a.ToTokens();
			var tb = b.ToTokens();
			if (ta.Length + tb.Length == 0)
				return 100;
			var remaining = tb.GroupBy(t => t).ToDictionary(g => g.Key, g => g.Count());
			int common = 0;
			foreach (var t in ta)
			{
				if (remaining.TryGetValue(t, out int n) && n > 0)
				{
					remaining[t] = n - 1;
					common++;
				}
			}
			return 200.0 * common / (ta.Length + tb.Length);
		}
	}

	/// <summary>
	/// A query sentence matched with a segment of a reference document. The matched sentence and
	/// translation are this match's own copies, so spans can be added to them.
	/// </summary>
	public class ReferenceMatch : Match
	{
		public ReferenceMatch(Sentence query, WeightedReference refDoc, int refId)
			: base(query, GetSentence(refDoc, refId, true))
		{
			RefDoc = refDoc;
			RefId = refId;
			MatchedTranslation = GetSentence(refDoc, refId, false);
		}

		private static Sentence GetSentence(WeightedReference refDoc, int refId, bool source)
		{
			var bt = ((RefDoc)refDoc.Document).GetBtSeg(refId);
			return source ? new Sentence(bt.SrcText, bt.SrcLang, bt.SrcSpans) : new Sentence(bt.TgtText, bt.TgtLang, bt.TgtSpans);
		}

		public Sentence Query => Source;
		public Sentence MatchedSentence => Target;
		public Sentence MatchedTranslation { get; private set; }
		public WeightedReference RefDoc { get; private set; }
		public int RefId { get; private set; }

		/// <summary>
		/// E for an exact match, F for a fuzzy one.
		/// </summary>
		public virtual char Grade { get { return Score >= 100 ? 'E' : 'F'; } }
		internal virtual bool IsMachine { get { return false; } }
		public virtual bool IsExternal { get { return RefDoc.IsExternal; } }

		/// <summary>
		/// Recomputes the score once spans were added: a query whose span styles differ from the
		/// matched sentence's loses one point, and a machine match loses its reference's penalty.
		/// </summary>
		public void UpdateSpanScore()
		{
			var sameStyles = Query.Spans.Select(s => s.Style).SequenceEqual(MatchedSentence.Spans.Select(s => s.Style));
			Score = GetTextScore(Query, MatchedSentence) - (sameStyles ? 0 : 1) - (IsMachine ? RefDoc.Penalty : 0);
		}
	}

	/// <summary>
	/// A reference document of a LogiTrans file, read from a &lt;References&gt; child such as
	/// &lt;Reference id="1" path="ref.xml" timestamp="1700000000" penalty="5" machine="true"
	/// external="false"/&gt;. Only id is required.
	/// </summary>
	public class WeightedReference
	{
		public int OutputId { get; private set; }
		public IReferenceDocument Document { get; private set; }
		/// <summary>
		/// Points taken from the score of machine matches.
		/// </summary>
		public double Penalty { get; private set; }
		public bool IsMachine { get; private set; }
		public bool IsExternal { get; private set; }

		public static WeightedReference FromXmlElement(XmlElement e, Language src, Language tgt)
		{
			string Attr(string name) => e.HasAttribute(name) ? e.GetAttribute(name) : null;
			return new WeightedReference
			{
				OutputId = int.Parse(e.GetAttribute("id"), CultureInfo.InvariantCulture),
				Penalty = Attr("penalty") == null ? 0 : double.Parse(Attr("penalty"), CultureInfo.InvariantCulture),
				IsMachine = Attr("machine") != null && bool.Parse(Attr("machine")),
				IsExternal = Attr("external") != null && bool.Parse(Attr("external")),
				Document = new RefDoc
				{
					Lang = src,
					TgtLang = tgt,
					FilePath = Attr("path"),
					Timestamp = (UnixTimestamp)(Attr("timestamp") == null ? 0 : long.Parse(Attr("timestamp"), CultureInfo.InvariantCulture)),
				}
			};
		}

		/// <summary>
		/// Reads the element the reader is on, and leaves the reader after it.
		/// </summary>
		public static WeightedReference ReadXml(XmlReader reader, Language src, Language tgt)
		{
			return FromXmlElement((XmlElement)new XmlDocument().ReadNode(reader), src, tgt);
		}

		public ReferenceMatch CreateMatch(Sentence query, WeightedReference refDoc, int refId)
		{
			return IsMachine ? new MachineMatch(query, refDoc, refId) : new ReferenceMatch(query, refDoc, refId);
		}
	}
}
