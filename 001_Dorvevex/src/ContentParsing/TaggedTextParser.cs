/*
 * Splits markup text into plain-text runs and tags, escapes text for XML, and rebuilds a tagged
 * text sentence by sentence. Parse makes one left-to-right pass, and the end-flag callback picks
 * the end rule for each tag. ParseSegmentedMarkup keeps a position in tt.Text in step with the
 * segmenter's sentences, writes each character and the markers at its position through the
 * callbacks, and gathers each sentence's spans with offsets relative to the sentence start. The
 * two Find helpers decide which boundary markers fall inside a sentence.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing
{
	public static class TaggedTextParser
	{
		/// <summary>
		/// Example: "a&lt;b&gt;c" gives handleText("a"), handleTag("&lt;b&gt;", false),
		/// handleText("c"). While a tag is open, a further '&lt;' is tag content. If no closing
		/// '&gt;' is ever matched, the rest of the string, including the '&lt;', goes to handleText
		/// after the loop.
		/// </summary>
		public static void Parse(string taggedText, Action<string> handleText, Action<string, bool> handleTag, Func<string, int, string> endFlagHandler)
		{
			int textStart = 0;
			char charToFind = '<';
			bool isLineBreakingEnd = false;
			var endFlag = "";
			for (int i = 0; i < taggedText.Length; i++)
			{
				if (taggedText[i] == charToFind)
				{
					if (charToFind == '<')
					{
						if (i > textStart)
						{
							handleText?.Invoke(taggedText.Substring(textStart, i - textStart));
							textStart = i;
						}
						// The end flag is the text that must come right before the closing '>'. An
						// empty flag accepts the first '>'. The flag "--" skips the '>' in "<!--
						// a>b -->" because " a" is not "--".
						endFlag = endFlagHandler(taggedText, i);
						isLineBreakingEnd = endFlag == "--";
						charToFind = '>';
					}
					else // only check the tag end when you have already identified its start
						if (taggedText.Substring(i - endFlag.Length, endFlag.Length) == endFlag)
					{
						handleTag?.Invoke(taggedText.Substring(textStart, i - textStart + 1), isLineBreakingEnd);
						textStart = i + 1;
						isLineBreakingEnd = false;
						charToFind = '<';
					}
				}
			}

			// Handle any text after the last tag
			if (taggedText.Length > textStart)
				handleText?.Invoke(taggedText.Substring(textStart, taggedText.Length - textStart));
		}

		/// <summary>
		/// Only '&amp;', '&lt;' and '&gt;' are escaped; quotes pass through unchanged.
		/// </summary>
		public static string ToSafeXmlString(this string s)
		{
			var bld = new StringBuilder();
			var tmpStr = s;
			for (int i = 0; i < tmpStr.Length; i++)
			{
				var c = tmpStr[i];
				bld.Append(c.ToSafeXmlString());
			}
			return bld.ToString();
		}
		public static string ToSafeXmlString(this char c)
		{
			switch (c)
			{
				case '&': return "&amp;";
				case '<': return "&lt;";
				case '>': return "&gt;";
				default:
					return c.ToString();
			}
		}

		/// <summary>
		/// Breaks up a tagged text into sentences and markup spans.
		/// </summary>
		/// <param name="tt">Tagged text from TaggedTextParser.</param>
		/// <param name="segment">A sentence parsing delegate, used for breaking up the tagged text into an array of strings.</param>
		/// <returns>List of <see cref="Sentence"/> objects.</returns>
		public static List<Sentence> ParseSegmentedMarkup(this TaggedText tt, Language lang, bool markSentences, Func<string, Language, string[]> segment, Action<string> writeTag, Action<string> writeText, Action<int> startBookmark = null, Action<int> endBookmark = null)
		{
			List<Sentence> sentences = new List<Sentence>();
			int overallPos = 0; //overallPos tracks the position in tt.Text for the all tagged text
			// Index of the last marker at the current position that was already written as closing
			// the previous sentence; writers at that position start at usedTail + 1, and -1 means
			// none.
			int usedTail = -1;
			IReadOnlyList<MarkupSpanMarker> tags;
			// overallPos moves one step for every character of every piece, so the pieces, joined
			// in order, must reproduce tt.Text.
			foreach (string sent in segment(tt.Text, lang))
			{
				int subStrPos = 0;
				int leadingSpaces = Sentence.CountInitialWhitespace(sent);

				// Leading whitespace is written outside the sentence, together with its markers.
				if (leadingSpaces > 0)
				{
					tags = tt.GetMarkersAt(overallPos);
					for (int tagsPos = usedTail + 1; tagsPos < tags.Count; tagsPos++)
					{
						writeTag(tags[tagsPos].Tag);
					}
					usedTail = -1;
					writeText(sent[subStrPos].ToSafeXmlString());
					subStrPos++;
					overallPos++;
					while (subStrPos < leadingSpaces)
					{
						tags = tt.GetMarkersAt(overallPos);
						foreach (MarkupSpanMarker tm in tags)
						{
							writeTag(tm.Tag);
						}
						writeText(sent[subStrPos].ToSafeXmlString());
						subStrPos++;
						overallPos++;

					}
				}

				if (sent.Length > subStrPos)
				{
					int trailingSpaces = Sentence.CountTrailingWhitespace(sent);
					// Example: "  Hi there. " with 2 leading and 1 trailing spaces gives
					// trimLength 9, the length of "Hi there.".
					int trimLength = sent.Length - subStrPos - trailingSpaces;
					tags = tt.GetMarkersAt(overallPos);
					int markersCreatedAt = -1; // Index of the first marker opening a span that lies within the sentence

					if (tags.Count > 0)
					{
						// Write formatting opening markers so they are nested within the sentence markers appropriately.
						markersCreatedAt = FindFirstSegmentMarker(tags, tt, trimLength);
						// Markers before the first opener that fits inside the sentence are
						// written before startBookmark, so they stay outside it.
						int upTo = (markersCreatedAt == -1 ? tags.Count : markersCreatedAt);
						for (int tagsPos = usedTail + 1; tagsPos < upTo; tagsPos++)
						{
							writeTag(tags[tagsPos].Tag);
						}
					}
					startBookmark?.Invoke(sentences.Count);
					Dictionary<int, FormatSpan> sentSpans = new Dictionary<int, FormatSpan>();
					int sentStart = overallPos;
					if (markersCreatedAt > -1)
					{
						// When markSentences is false, markers inside the sentence are not written
						// and remain only as spans.
						for (int t = markersCreatedAt; t < tags.Count; t++)
						{
							if (markSentences)
							{
								writeTag(tags[t].Tag);
							}
							FormatSpan fs = tt.SpansByMarker[tags[t]];
							// Span offsets are made relative to the sentence start. An empty tag
							// pair has both its markers here, so its span is added once.
							if (!sentSpans.ContainsKey(fs.Id))
								sentSpans.Add(fs.Id, fs.OffsetSpan(sentStart));
						}
					}
					writeText(sent[subStrPos].ToSafeXmlString());
					// Index in sent just past the trimmed text, e.g. 2 + 9 = 11 in the example
					// above.
					int remaining = trimLength + leadingSpaces;
					subStrPos++;
					overallPos++;
					while (subStrPos < remaining)
					{
						tags = tt.GetMarkersAt(overallPos);
						foreach (MarkupSpanMarker tm in tags)
						{
							if (markSentences)
							{
								writeTag(tm.Tag);
							}
							FormatSpan fsOpen = tt.SpansByMarker[tm];
							if (!sentSpans.ContainsKey(fsOpen.Id))
							{
								// Example: 4 characters into the sentence, an end marker whose
								// span has length 9 must have opened before the sentence, so the
								// span is rebuilt to start at sentStart.
								if (tm.IsEndMarker && fsOpen.Coordinate.Length > subStrPos - leadingSpaces)
								{
									sentSpans.Add(fsOpen.Id, FormatSpan.CreateSpan(fsOpen.Id, new OutOfScopeMarker(sentStart, tm), tm, tm.GetStyle()).OffsetSpan(sentStart));
								}
								else if (!fsOpen.IsPlaceholder && fsOpen.Coordinate.Length > trimLength - (subStrPos - leadingSpaces))
								{
									// An opener whose span is longer than the rest of the sentence
									// is cut off at the sentence end. Example: with trimLength 9,
									// an opener 6 characters in with length 5 exceeds the 3
									// characters left.
									sentSpans.Add(fsOpen.Id, FormatSpan.CreateSpan(fsOpen.Id, tm, new OutOfScopeMarker(sentStart + trimLength, tm), tm.GetStyle()).OffsetSpan(sentStart));
								}
								else
								{
									sentSpans.Add(fsOpen.Id, fsOpen.OffsetSpan(sentStart));
								}
							}
						}
						writeText(sent[subStrPos].ToSafeXmlString());
						subStrPos++;
						overallPos++;
					}

					tags = tt.GetMarkersAt(overallPos);
					if (tags.Count > 0)
					{
						// Closers up to usedTail are written before endBookmark; the rest go out
						// with the trailing whitespace, the next sentence or the final loop.
						usedTail = FindLastSegmentMarker(tags, tt, trimLength);
						if (usedTail != -1)
						{
							for (int t = 0; t <= usedTail; t++)
							{
								if (markSentences)
								{
									writeTag(tags[t].Tag);
								}
								FormatSpan fsClosed = tt.SpansByMarker[tags[t]];
								if (fsClosed.IsPlaceholder)
								{
									sentSpans.Add(fsClosed.Id, fsClosed.OffsetSpan(sentStart));
								}
							}
						}
					}
					endBookmark?.Invoke(sentences.Count);
					// The text is trimmed to match the sentStart-relative span offsets.
					sentences.Add(new Sentence(sent.Substring(leadingSpaces, trimLength), lang, sentSpans.Values));

					if (trailingSpaces > 0)
					{
						for (int tagsPos = usedTail + 1; tagsPos < tags.Count; tagsPos++)
						{
							writeTag(tags[tagsPos].Tag);
						}
						usedTail = -1;
						writeText(sent[subStrPos].ToSafeXmlString());
						subStrPos++;
						overallPos++;
						while (subStrPos < sent.Length)
						{
							tags = tt.GetMarkersAt(overallPos);
							foreach (MarkupSpanMarker tm in tags)
							{
								writeTag(tm.Tag);
							}
							writeText(sent[subStrPos].ToSafeXmlString());
							subStrPos++;
							overallPos++;
						}
					}
				}
			}
			// Markers at the very end of the text that no sentence has written yet are written
			// last.
			tags = tt.GetMarkersAt(overallPos);
			for (int tagsPos = usedTail + 1; tagsPos < tags.Count; tagsPos++)
			{
				writeTag(tags[tagsPos].Tag);
			}
			return sentences;
		}

		/// <summary>
		/// Returns the first opener whose span is non-empty and shorter than stcLen, or -1. A span
		/// exactly as long as the sentence therefore stays outside the sentence bookmarks.
		/// </summary>
		private static int FindFirstSegmentMarker(IReadOnlyList<SpanMarker> markers, TaggedText tt, int stcLen)
		{
			int left = -1;
			for(int i=0; i<markers.Count; i++)
			{
				FormatSpan fs = tt.SpansByMarker[markers[i]];
				if(!markers[i].IsEndMarker && fs.Coordinate.Length > 0 && fs.Coordinate.Length < stcLen)
				{
					left = i;
					break;
				}
			}
			return left;
		}

		/// <summary>
		/// Returns the last closer whose span is shorter than stcLen, or -1. Markers after it are
		/// written outside the sentence.
		/// </summary>
		private static int FindLastSegmentMarker(IReadOnlyList<SpanMarker> markers, TaggedText tt, int stcLen)
		{
			int left = -1;
			for(int i = markers.Count - 1; i >= 0; i--)
			{
				if (markers[i].IsEndMarker && tt.SpansByMarker[markers[i]].Coordinate.Length < stcLen)
				{
					left = i;
					break;
				}
			}
			return left;
		}
	}
}
