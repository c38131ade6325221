/*
 * Models the segments read from LogiTrans data as an abstract base exposing the ISegment view
 * (terms, matches, applied text, PId links) and two concrete kinds. A source segment owns its
 * text, spans, sibling PIds and cousin PIds. A repeated segment takes its text and cousin PIds
 * from the segment it repeats, but keeps its own spans, builds its own sibling list and rebuilds
 * its own match list. A repeated segment's Matches stays null until FixMatches is called, so that
 * call must come after the source segment's matches and all spans are in place.
 */
using System.Collections.Generic;

using Dorvevex.ContentParsing;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.LogiTrans2
{
	//ID and PID are INTERNAL to LogiTrans; 
	//note that all LogiTrans source documents will have PID and ID of zero (generated in TMD output).
	//__hence__ PID should be unique down to doc level; added "SourcePID" for repeat PID for easier term matching
	internal abstract class SegmentX : ISegment
	{
		/// <summary>
		/// Sibling PIds, filled in by each subclass's constructor since the base has no data to
		/// build them from.
		/// </summary>
		protected int[] _siblings;

		protected SegmentX()
		{
			Matches = new List<ReferenceMatch>();
			Terms = new List<Term>();
		}
		public int[] SiblingPIds { get { return _siblings; } }
		public IList<Term> Terms { get; private set; }
		public AppliedText AppliedText { get; set; }
		public int Id { get; protected set; }
		public int PId { get; protected set; }
		public bool Highlighted { get; protected set; }
		IAppliedText ISegment.AppliedText => AppliedText;

		public abstract int[] CousinPIds { get; }

		internal abstract void AddSpans(IEnumerable<FormatSpan> spans);
		public abstract int SourcePId { get; }

		/// <summary>
		/// Virtual so that a repeated segment can return its own rebuilt list instead of the one
		/// created here.
		/// </summary>
		public virtual IList<ReferenceMatch> Matches { get; private set; }
		public abstract bool IsRepeat { get; }

		public abstract string OriginalText { get; }
		public abstract IReadOnlyList<FormatSpan> Spans { get; }

		string ISpannedText.Text => OriginalText;
	}

	internal class SourceSegment : SegmentX
	{
		string _originalText;
		List<FormatSpan> _spans;
		int[] _cousins;

		internal SourceSegment(int id, int pId, string text, int[] siblings, int[] cousins, bool highlighted)
		{
			Id = id;
			PId = pId;
			Highlighted = highlighted;
			_originalText = text;
			_spans = new List<FormatSpan>();
			_siblings = siblings;
			_cousins = cousins;
		}

		public override int SourcePId => PId;

		public override bool IsRepeat => false;

		public override string OriginalText => _originalText;
		public override IReadOnlyList<FormatSpan> Spans => _spans;

		internal override void AddSpans(IEnumerable<FormatSpan> spans)
		{
			_spans.AddRange(spans);
		}

		public override int[] CousinPIds => _cousins;
	}
	internal class RepeatedSegmentX : SegmentX
	{
		SegmentX _srcQry;
		List<FormatSpan> _spans;
		List<ReferenceMatch> _matches;

		internal RepeatedSegmentX(int id, int pId, SegmentX srcQry, bool highlighted)
		{
			Id = id;
			PId = pId;
			Highlighted = highlighted;
			_srcQry = srcQry;
			_spans = new List<FormatSpan>();
			// Puts the source's PId first, then copies the source's siblings except this segment's
			// own PId; e.g. source PId 5 with siblings {7, 9}, seen from repeat PId 7, gives {5,
			// 9}.
			_siblings = new int[srcQry.SiblingPIds.Length];
			_siblings[0] = srcQry.PId;
			for (int i = 0, c = 1; i < srcQry.SiblingPIds.Length; i++)
				if (srcQry.SiblingPIds[i] != pId) _siblings[c++] = srcQry.SiblingPIds[i];
		}
		public override int SourcePId => _srcQry.PId;

		public override bool IsRepeat => true;

		public override string OriginalText => _srcQry.OriginalText;
		public override IReadOnlyList<FormatSpan> Spans => _spans;
		internal override void AddSpans(IEnumerable<FormatSpan> spans)
		{
			_spans.AddRange(spans);
		}
		public override int[] CousinPIds => _srcQry.CousinPIds;

		public void FixMatches()
		{
			// Builds one new match per source match, pairing this segment's text and its own spans
			// with the same reference segment, then copying the reference-side spans onto it and
			// rescoring.
			_matches = new List<ReferenceMatch>();
			foreach (var source in _srcQry.Matches)
			{
				_matches.Add(source.RefDoc.CreateMatch(
					new Sentence(OriginalText, source.RefDoc.Document.Lang, _spans),
					source.RefDoc, source.RefId));
				int lastNdx = (_matches.Count - 1);
				foreach (var span in source.MatchedSentence.Spans)
					_matches[lastNdx].MatchedSentence.AddSpan(span);
				foreach (var span in source.MatchedTranslation.Spans)
					_matches[lastNdx].MatchedTranslation.AddSpan(span);
				_matches[lastNdx].UpdateSpanScore();
			}
		}

		public override IList<ReferenceMatch> Matches => _matches;
	}
}
