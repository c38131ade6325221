/*
 * Lays out a spanned text's markers in a map keyed by text position and walks that map in order,
 * alternating text slices and markers. GetMarkup uses the walk to rebuild markup, appending each
 * marker's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing
{
	public static class SpannedTextExtensions
	{
		public static string GetMarkup(this ISpannedText spannedText)
		{
			var markup = new StringBuilder();
			spannedText.Parse(s => markup.Append(s), m => markup.Append(m.Tag));
			return markup.ToString();
		}

		public static IDictionary<int, List<ISpanMarker>> GetMarkerMap(this ISpannedText spannedText)
		{
			return spannedText.Spans.GetMarkerMap();
		}

		/// <summary>
		/// Spans are expected in start order. The end marker of a non-empty span is put in front of
		/// the markers already listed at its position, so closings come before later openings
		/// there. End markers of zero-length non-placeholder spans go on a stack instead.
		/// </summary>
		public static IDictionary<int, List<ISpanMarker>> GetMarkerMap(this IEnumerable<ISpan> spans)
		{
			var parentsStack = new Stack<ISpanMarker>();
			var markerMap = new SortedDictionary<int, List<ISpanMarker>>();
			foreach (var span in spans)
			{
				if (parentsStack.Count > 0)
				{
					var p = parentsStack.Peek().Position;
					// Stacked empty-span ends are released, innermost first, at the position of
					// the most recent one. This happens once a later span starts beyond that
					// position, or is not a placeholder, so placeholders at the same spot stay
					// inside them.
					if (span.StartMark.Position > p || !span.IsPlaceholder)
						while (parentsStack.Count > 0)
							markerMap[p].Add(parentsStack.Pop());
				}
				if (!markerMap.ContainsKey(span.StartMark.Position))
					markerMap.Add(span.StartMark.Position, new List<ISpanMarker> { span.StartMark });
				else
					markerMap[span.StartMark.Position].Add(span.StartMark);
				if (!span.IsPlaceholder)
				{
					if (span.Coordinate.Length == 0)
						parentsStack.Push(span.EndMark);
					else
					{
						if (!markerMap.ContainsKey(span.EndMark.Position))
							markerMap.Add(span.EndMark.Position, new List<ISpanMarker> { span.EndMark });
						else
							markerMap[span.EndMark.Position] = new[] { span.EndMark }.Concat(markerMap[span.EndMark.Position]).ToList();
					}
				}
			}
			// Ends still on the stack after the last span are placed at the position of the top
			// one.
			if (parentsStack.Count > 0)
			{
				var p = parentsStack.Peek().Position;
				while (parentsStack.Count > 0)
					markerMap[p].Add(parentsStack.Pop());
			}
			return markerMap;
		}

		/// <summary>
		/// For example, text "abc" with one span over "b" gives the map {1:[start], 2:[end]}. The
		/// walk emits "a", start, "b", end, "c". OutOfScopeMarker entries advance the position but
		/// are never passed to onMarker.
		/// </summary>
		public static void Parse(this ISpannedText spannedText, Action<string> onText, Action<ISpanMarker> onMarker)
		{
			var pos = 0;
			var markerMap = spannedText.GetMarkerMap();
			foreach (var k in markerMap.Keys)
			{
				if (pos < k && onText != null)
					onText(spannedText.Text.Substring(pos, k - pos));
				foreach (var m in markerMap[k])
					if (!(m is OutOfScopeMarker) && onMarker != null)
						onMarker(m);
				pos = k;
			}
			if (pos < spannedText.Text.Length && onText != null)
				onText(spannedText.Text.Substring(pos, spannedText.Text.Length - pos));
		}
	}
}
