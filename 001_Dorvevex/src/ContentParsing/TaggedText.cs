/*
 * Turns tagged markup into plain text plus FormatSpans that record where each tag pair or
 * standalone tag sat, and can write markup back from them. Parse feeds a TTBuilder through
 * TaggedTextParser callbacks. The builder gathers HTML-decoded text and pairs each end tag with
 * the latest unmatched start of the same name. Its Finalize closes leftover starts with
 * OutOfScopeMarker and builds the TaggedText, which indexes spans by start position and by marker.
 * RebuildFromSpans puts tags back into the text, and GetSubcoordinateMarkers clips spans to a
 * sub-range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing
{
	public class TaggedText : ISpannedText
	{
		/// <summary>
		/// Spans grouped by Coordinate.Start, filled by the constructor.
		/// </summary>
		private Dictionary<int, List<FormatSpan>> _spanDic;
		/// <summary>
		/// Holds the start marker of every span, and the end marker as well for non-placeholders.
		/// Add throws if a marker appears in two spans.
		/// </summary>
		private Dictionary<ISpanMarker, FormatSpan> _spansByMarker;
		/// <summary>
		/// The builder's markers by position. The public constructor passes null for this map.
		/// </summary>
		private Dictionary<int, List<MarkupSpanMarker>> _markers;

		public string Text { get; private set; }
		public IReadOnlyList<FormatSpan> Spans { get; private set; }
		public IReadOnlyDictionary<ISpanMarker, FormatSpan> SpansByMarker { get { return _spansByMarker; } }

		/// <summary>
		/// Returns an empty array when no marker sits at pos.
		/// </summary>
		public IReadOnlyList<MarkupSpanMarker> GetMarkersAt(int pos)
		{
			if (_markers.ContainsKey(pos))
				return _markers[pos];
			else
				return new MarkupSpanMarker[] { };
		}

		public TaggedText(string text, List<FormatSpan> spans) : this(text, null, spans)
		{
		}

		private TaggedText(string text, Dictionary<int, List<MarkupSpanMarker>> markers, List<FormatSpan> spans)
		{
			Text = text;
			Spans = spans;
			_markers = markers;
			_spanDic = new Dictionary<int, List<FormatSpan>>();
			_spansByMarker = new Dictionary<ISpanMarker, FormatSpan>();
			foreach (var span in spans)
			{
				if (!_spanDic.ContainsKey(span.Coordinate.Start))
					_spanDic.Add(span.Coordinate.Start, new List<FormatSpan>());
				_spanDic[span.Coordinate.Start].Add(span);
				_spansByMarker.Add(span.StartMark, span);
				if (!span.IsPlaceholder)
					_spansByMarker.Add(span.EndMark, span);
			}
		}

		/// <summary>
		/// CRLF is turned into LF before parsing, so each line break counts as one character in
		/// positions. The kit supplies the line-breaking rule, the marker factory and the end-flag
		/// handler.
		/// </summary>
		public static TaggedText Parse(string taggedText, TaggedTextParsingTool kit)
		{
			var contentBuilder = new TTBuilder(kit.LineBreakingTagEvaluator, kit.NewMarkerHandler);
			TaggedTextParser.Parse(taggedText.Replace("\r\n", "\n"), contentBuilder.HandleText, contentBuilder.HandleTag, kit.EndFlagHandler);
			return contentBuilder.Finalize();
		}

		public override string ToString()
		{
			return RebuildFromSpans(Text, Spans);
		}

		/// <summary>
		/// Spans must arrive in start order. Pending end tags are kept per end position in a
		/// SortedList, and each position has a stack so that a later-opened span ending at the same
		/// spot closes first. For example, "abcd" with A over [0,3) and B over [1,2) gives A-start,
		/// "a", B-start, "b", B-end, "c", A-end, "d".
		/// </summary>
		public static string RebuildFromSpans(string text, IReadOnlyCollection<FormatSpan> spans)
		{
			var sb = new StringBuilder();
			var remainingEndTagsByPos = new SortedList<int, Stack<string>>();
			var lastPos = 0;
			var nextEndTagPos = text.Length;
			foreach (var span in spans)
			{
				// Before writing a start tag, every end tag due at or before its position is
				// written, with the text in between.
				while (remainingEndTagsByPos.Count > 0 && nextEndTagPos <= span.Coordinate.Start)
				{
					sb.Append(text.Substring(lastPos, nextEndTagPos - lastPos));
					while (remainingEndTagsByPos[nextEndTagPos].Count > 0)
						sb.Append(remainingEndTagsByPos[nextEndTagPos].Pop());
					remainingEndTagsByPos.Remove(nextEndTagPos);
					lastPos = nextEndTagPos;
					// The next end position becomes the smallest key left, or the text length when
					// none remain.
					nextEndTagPos = remainingEndTagsByPos.Count > 0 ? remainingEndTagsByPos.Keys.First() : text.Length;
				}
				sb.Append(text.Substring(lastPos, span.Coordinate.Start - lastPos));
				sb.Append(span.StartMark);
				lastPos = span.Coordinate.Start;
				// Zero-length spans get no end tag.
				if (span.Coordinate.Length > 0)
				{
					if (remainingEndTagsByPos.ContainsKey(span.Coordinate.End))
						remainingEndTagsByPos[span.Coordinate.End].Push(span.EndMark.Tag);
					else
						remainingEndTagsByPos.Add(span.Coordinate.End, new Stack<string>(new string[] { span.EndMark.Tag }));
					if (span.Coordinate.End < nextEndTagPos)
						nextEndTagPos = span.Coordinate.End;
				}
			}
			// End tags still pending are written in ascending position order, since SortedList
			// keys are sorted.
			foreach (var endPos in remainingEndTagsByPos.Keys)
			{
				sb.Append(text.Substring(lastPos, endPos - lastPos));
				while (remainingEndTagsByPos[endPos].Count > 0)
					sb.Append(remainingEndTagsByPos[endPos].Pop());
				lastPos = endPos;
			}
			sb.Append(text.Substring(lastPos, text.Length - lastPos));
			return sb.ToString();
		}

		/// <summary>
		/// Collects spans that overlap [start, start+len) and shifts them with OffsetSpan(start). A
		/// span that starts before the range and ends inside it gets an OutOfScopeMarker start at
		/// the range start. A span that starts inside and ends after gets an OutOfScopeMarker end
		/// at the range end. These clipped spans are rebuilt with length 0. Other overlapping
		/// shapes add no entry.
		/// </summary>
		public List<FormatSpan> GetSubcoordinateMarkers(int start, int len)
		{
			var subMarkers = new List<FormatSpan>();
			var subcoordinate = new Coordinate(start, len);
			foreach (var m in Spans)
			{
				var coordinate = m.Coordinate;
				if (coordinate.Overlaps(subcoordinate))
				{
					if (coordinate.Start < subcoordinate.Start && coordinate.End < subcoordinate.End)
						subMarkers.Add(FormatSpan.CreateSpan(m.Id, new OutOfScopeMarker(subcoordinate.Start, m.EndMark), m.EndMark, ((SpanMarker)m.EndMark).GetStyle(), 0).OffsetSpan(subcoordinate.Start));
					else if (coordinate.Start > subcoordinate.Start && coordinate.End > subcoordinate.End)
						subMarkers.Add(FormatSpan.CreateSpan(m.Id, m.StartMark, new OutOfScopeMarker(subcoordinate.End, m.StartMark), ((SpanMarker)m.StartMark).GetStyle(), 0).OffsetSpan(subcoordinate.Start));
					else if (coordinate.Start >= subcoordinate.Start && coordinate.End < subcoordinate.End ||
							 coordinate.Start > subcoordinate.Start && coordinate.End <= subcoordinate.End)
						subMarkers.Add(m.OffsetSpan(subcoordinate.Start));
				}
			}
			subMarkers.Sort((x, y) => x.Coordinate.CompareTo(y.Coordinate));
			return subMarkers;
		}

		/// <summary>
		/// Collects text and markers as the parser reports them, in document order. HandleTag
		/// depends on the buffered whitespace left by HandleText.
		/// </summary>
		private class TTBuilder
		{
			private StringBuilder _text;
			private Dictionary<SpanMarker, FormatSpan> _spanNdx;
			private Dictionary<int, List<MarkupSpanMarker>> _markers;
			/// <summary>
			/// Open start markers per tag name. The stack makes an end tag pair with the most
			/// recent unmatched start of that name.
			/// </summary>
			private Dictionary<string, Stack<MarkupSpanMarker>> _startTags;
			private int _id;
			private Func<MarkupSpanMarker, MarkupSpanMarker, bool> _lineBreakingTagEvaluator;
			private Func<int, string, MarkupSpanMarker> _newMarkerHandler;
			/// <summary>
			/// The most recent start marker, used to spot a start followed only by whitespace and
			/// then its end.
			/// </summary>
			private MarkupSpanMarker _lastStart;
			/// <summary>
			/// Raw text from a whitespace-only chunk, held back from _text. A newer whitespace
			/// chunk replaces it.
			/// </summary>
			private string _wsBuffer = string.Empty;

			public TTBuilder(Func<MarkupSpanMarker, MarkupSpanMarker, bool> lineBreakingTagEvaluator, Func<int, string, MarkupSpanMarker> newMarkerHandler)
			{
				_text = new StringBuilder();
				_markers = new Dictionary<int, List<MarkupSpanMarker>>();
				_spanNdx = new Dictionary<SpanMarker, FormatSpan>();
				_startTags = new Dictionary<string, Stack<MarkupSpanMarker>>();
				_id = 0;
				_lineBreakingTagEvaluator = lineBreakingTagEvaluator;
				_newMarkerHandler = newMarkerHandler;
			}

			private void FlushWsBuffer()
			{
				if (_wsBuffer.Length > 0)
				{
					_text.Append(WebUtility.HtmlDecode(_wsBuffer));
					_wsBuffer = string.Empty;
				}
			}

			/// <summary>
			/// A chunk is tested for whitespace after decoding, but it is buffered raw and decoded
			/// only when flushed.
			/// </summary>
			public void HandleText(string text)
			{
				var d = WebUtility.HtmlDecode(text);
				if (d.IsWhitespace())
					_wsBuffer = text;
				else
					_text.Append(d);
			}

			public void HandleTag(string tag, bool isComment)
			{
				// This first marker only classifies the tag. Where whitespace is flushed or a
				// newline added, the marker is created again so its position matches the new text
				// length.
				var newMarker = _newMarkerHandler(_text.Length, tag);
				if (newMarker.IsEndMarker)
				{
					if (_startTags.ContainsKey(newMarker.Name))
					{
						var startMarker = _startTags[newMarker.Name].Pop();
						if (_startTags[newMarker.Name].Count == 0)
							_startTags.Remove(newMarker.Name);
						// When the end closes the latest start, with only buffered whitespace
						// between them and no text, the pair becomes one CombinedSpanMarker
						// placeholder holding that whitespace. The start is removed from _markers,
						// and the whitespace never reaches _text.
						if (_wsBuffer.Length > 0 && ReferenceEquals(startMarker, _lastStart) && startMarker.Position == _text.Length)
						{
							newMarker = new CombinedSpanMarker(startMarker, _wsBuffer, newMarker);
							_markers[startMarker.Position].Remove(startMarker);
							_wsBuffer = string.Empty;
							_spanNdx.Add(newMarker, FormatSpan.CreatePlaceholder(_id++, newMarker, newMarker.GetStyle()));
						}
						else
						{
							// Buffered whitespace goes into the text first, so the span's end
							// falls after it.
							FlushWsBuffer();
							newMarker = _newMarkerHandler(_text.Length, tag);
							_spanNdx.Add(startMarker, FormatSpan.CreateSpan(_id++, startMarker, newMarker, startMarker.GetStyle(), 0));
						}
						if (_lineBreakingTagEvaluator(startMarker, newMarker))
							_text.Append('\n');
					}
					else
					{
						FlushWsBuffer();
						newMarker = _newMarkerHandler(_text.Length, tag);
						// An end tag with no open start becomes a span opened by an
						// OutOfScopeMarker at 0.
						_spanNdx.Add(newMarker, FormatSpan.CreateSpan(_id++, new OutOfScopeMarker(0, newMarker), newMarker, newMarker.GetStyle(), 0));
						if (_lineBreakingTagEvaluator(null, newMarker))
							_text.Append('\n');
					}
				}
				else if (newMarker.IsZeroLenField)
				{
					FlushWsBuffer();
					newMarker = _newMarkerHandler(_text.Length, tag);
					_spanNdx.Add(newMarker, FormatSpan.CreatePlaceholder(_id++, newMarker, newMarker.GetStyle()));
					if (_lineBreakingTagEvaluator(newMarker, null))
						_text.Append('\n');
				}
				else
				{
					FlushWsBuffer();
					// A line-breaking start gets its '\n' before its position is taken, so a
					// zero-length editable field that breaks the line starts after the newline.
					if (_lineBreakingTagEvaluator(newMarker, null))
						_text.Append('\n');
					// We ensure linebreaking before recording the start to permit lbt zero lenght editable fields.
					newMarker = _newMarkerHandler(_text.Length, tag);
					if (!_startTags.ContainsKey(newMarker.Name))
						_startTags.Add(newMarker.Name, new Stack<MarkupSpanMarker>());
					_startTags[newMarker.Name].Push(newMarker);
					_lastStart = newMarker;
				}
				// Every marker kept is registered at its final position. GetMarkersAt later reads
				// this map.
				if (!_markers.ContainsKey(newMarker.Position))
					_markers.Add(newMarker.Position, new List<MarkupSpanMarker>());
				_markers[newMarker.Position].Add(newMarker);
			}

			/// <summary>
			/// Buffered whitespace is flushed first, so leftover starts are closed at the true end
			/// of the text. Each stacked start of a name gets its own span, ended by an
			/// OutOfScopeMarker.
			/// </summary>
			public TaggedText Finalize()
			{
				FlushWsBuffer();
				if (_startTags.Count > 0)
				{
					foreach (var m in _startTags.Keys)
					{
						var startMarker = _startTags[m].Pop();
						while (_startTags[m].Count > 0)
						{ 
							var endMarker = new OutOfScopeMarker(_text.Length, startMarker);
							_spanNdx.Add(startMarker, FormatSpan.CreateSpan(_id++, startMarker, endMarker, startMarker.GetStyle(), 0));
							startMarker = _startTags[m].Pop();
						}
						var endMarker2 = new OutOfScopeMarker(_text.Length, startMarker);
						_spanNdx.Add(startMarker, FormatSpan.CreateSpan(_id++, startMarker, endMarker2, startMarker.GetStyle(), 0));
					}
				}
				// Only markers that key a span are collected. Paired end markers are not keys, so
				// each span is added once.
				var spans = new List<FormatSpan>();
				// Spans are collected in the dictionary's enumeration of positions, then stably
				// ordered by start.
				foreach (var offset in _markers.Keys)
					foreach (var marker in _markers[offset])
						if (_spanNdx.ContainsKey(marker))
							spans.Add(_spanNdx[marker]);
				spans = spans.OrderBy(s => s.Coordinate.Start).ToList();
				// The marker map is passed on so that GetMarkersAt works on the result.
				return new TaggedText(_text.ToString(), _markers, spans);
			}
		}
	}
}
