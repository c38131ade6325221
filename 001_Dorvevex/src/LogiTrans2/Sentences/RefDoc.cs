/*
 * Holds a reference document in memory as two dictionaries keyed by segment id: the bitext
 * segments, and a Sentence built from each segment's source text and language, which AddSegment
 * fills together.
 */
using Dorvevex.IO.Bitext;
using Dorvevex.Globalization;
using System.Collections.Generic;

namespace Dorvevex.LogiTrans2.Sentences
{
	using Segment = Dorvevex.IO.Bitext.Segment;

	internal class RefDoc : IReferenceDocument, IDocument
	{
		Dictionary<int, Segment> _btSegs;
		Dictionary<int, Sentence> _queriables;

		public RefDoc()
		{
			_btSegs = new Dictionary<int, Segment>();
			_queriables = new Dictionary<int, Sentence>();
		}

		public int AddNewSegment(string src, string tgt)
		{
			// The new id starts at the current count and skips any id already added through
			// AddSegment.
			var refId = _queriables.Count;
			// Example: with ids 0, 1 and 3 present the count is 3, which is taken, so the new id
			// is 4.
			while (_queriables.ContainsKey(refId) || _btSegs.ContainsKey(refId))
				refId++;
			// Lang and TgtLang are read here, so set them before adding segments.
			var seg = new Segment(refId, src, tgt, Lang, TgtLang, new FormatSpan[0], new FormatSpan[0]);
			AddSegment(seg);
			return refId;
		}

		public void AddSegment(Segment seg)
		{
			// A repeated id overwrites both entries.
			_btSegs[seg.ID] = seg;
			_queriables[seg.ID] = new Sentence(seg.SrcText, seg.SrcLang);
		}

		public UnixTimestamp Timestamp { get; set; }
		public int FileHash { get { return (FilePath + ":" + Timestamp.ToString("X")).GetHashCode(); } }

		public string SrcPath { get; set; }
		public string SrcTitle { get; set; }

		public string TgtPath { get; set; }
		public string TgtTitle { get; set; }
		public Language TgtLang { get; set; }
		public Segment GetBtSeg(int refId)
		{
			return _btSegs[refId];
		}

		public string FilePath { get; set; }
		public Language Lang { get; set; }

		public Dictionary<int, Sentence> Queriables
		{
			get { return _queriables; }
		}
	}
}
