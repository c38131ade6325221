/*
 * Loads a LogiTrans XML output stream into a LogiTransDataX by walking one XmlReader forward
 * through fixed sections: root attributes, References, queries, span marks, terminology, embedded
 * documents, XML rules, reference span marks and reinsertion blocks. Segments are kept by PId in
 * the data's segment dictionary, and later sections look them up there, so queries must be read
 * before any span, term or block section. Each helper starts on its element and leaves the reader
 * on the node after it, which the calling loops rely on. The static AddFieldSpanCondition is state
 * shared by the span readers during a load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvevex.ContentParsing;
using Dorvevex.LogiTrans2.Sentences;
using System.Xml;

using Dorvevex.Text.Segmentation;
using Dorvevex.IO.Bitext;
using Dorvevex.Text;
using Dorvevex.Globalization;

namespace Dorvevex.LogiTrans2
{
	internal static class XmlX
	{
		/// <summary>
		/// Repeated segments get their matches rebuilt only after the whole file is read, so the
		/// source matches and all span marks, including reference spans, exist when FixMatches
		/// copies them.
		/// </summary>
		public static LogiTransDataX LoadLogiTransXml(System.IO.Stream s)
		{
			var ltData = new LogiTransDataX();
			using (var sr = new System.IO.StreamReader(s))
				LoadXml(sr, ltData);
			foreach (var segment in ltData._segments.Values)
				if (segment is RepeatedSegmentX)
					(segment as RepeatedSegmentX).FixMatches();
			return ltData;
		}

		/// <summary>
		/// IgnoreWhitespace matters: the parsing steps call Read and expect to land on element or
		/// text nodes, not on formatting whitespace.
		/// </summary>
		static XmlReaderSettings _readerSettings = new XmlReaderSettings()
		{
			CheckCharacters = false,							// Stops "invalid unicode" exceptions
			DtdProcessing = DtdProcessing.Ignore,							// Setting to Parse here would enable a potential XML bomb as per OWASP
			XmlResolver = null,							// Defaults to XmlUrlResolver; killed as per OWASP
			IgnoreWhitespace = true,
		};

		private static void LoadXml(System.IO.TextReader sr, LogiTransDataX ltData)
		{
			// Reset on each load because the condition is static and a previous Word-format load
			// may have narrowed it to field spans.
			AddFieldSpanCondition = (s) => true;
			using (XmlReader xRead = XmlReader.Create(sr, _readerSettings))
			{
				//LogiTransOutput should be the first element
				xRead.ReadToFollowing("LogiTransOutput");
				// When the element is absent, ReadToFollowing leaves the reader at end of input
				// with no current node.
				if (xRead.NodeType == XmlNodeType.None)
				{
					throw new LogiTransDataException("Error parsing LogiTrans data file: LogiTransOutput node not found.");
				}

				// Only the presence of the bookmarked attribute counts, not its value. The
				// filename attribute marks the fuller format, which also carries the timestamp,
				// the extra References attributes, and the bookmarked queries and terminology read
				// later.
				ltData.Bookmarked = xRead.GetAttribute("bookmarked") != null;
				bool sourceFilenameExists;
				if (xRead.GetAttribute("filename") != null)
				{
					sourceFilenameExists = true;
					xRead.MoveToAttribute("filename");
					ltData.SourceFilePath = xRead.ReadContentAsString();
					xRead.MoveToAttribute("timestamp");
					ltData.SourceTimestamp = (UnixTimestamp)xRead.ReadContentAsInt();
					xRead.MoveToElement();
				}
				else
				{
					sourceFilenameExists = false;
					ltData.SourceFilePath = "";
				}

				//References
				xRead.ReadToFollowing("References");
				xRead.MoveToAttribute("src");
				ltData.SrcLang = Languages.Ref[xRead.ReadContentAsString()];
				xRead.MoveToAttribute("tgt");
				ltData.TgtLang = Languages.Ref[xRead.ReadContentAsString()];
				xRead.MoveToAttribute("bropt");
				ltData.Bropt = (BreakOptions)xRead.ReadContentAsInt();
				if (sourceFilenameExists)
				{
					xRead.MoveToAttribute("minscore");
					ltData.MinScore = xRead.ReadContentAsInt();
					xRead.MoveToAttribute("sort");
					// Any sort value starting with ref, in any case, selects reference ordering;
					// e.g. Reference gives true, score gives false.
					ltData.SortByRef = xRead.ReadContentAsString().ToLower(System.Globalization.CultureInfo.InvariantCulture).StartsWith("ref", StringComparison.Ordinal);
					xRead.MoveToAttribute("byrefdate");
					// Boolean.Parse accepts only true or false, ignoring case, and throws on
					// anything else.
					ltData.WeighRefsByDate = Boolean.Parse(xRead.ReadContentAsString());
					xRead.MoveToAttribute("xref");
					ltData.ExternalRefPriority = Boolean.Parse(xRead.ReadContentAsString());
				}
				xRead.MoveToElement();
				if (!xRead.IsEmptyElement)
				{
					xRead.Read();
					// The loop depends on each ReadXml call moving past one reference; the
					// references are stored under their output id.
					while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != "References")
					{
						var wr = WeightedReference.ReadXml(xRead, ltData.SrcLang, ltData.TgtLang);
						ltData.AddRefDoc(wr.OutputId, wr);
					}
				}


				//Read Segments, which will have references as IDs to References
				xRead.ReadToFollowing("Queries");
				// Highlighted queries; their PIds are also recorded in file order in the
				// highlighted query list.
				if (!xRead.IsEmptyElement)
					ReadQueryBlock(xRead.Name, xRead, ltData, ltData._hlQueries, true);

				if (sourceFilenameExists)
				{
					xRead.ReadToFollowing("BookmarkedQueries");
					// Bookmarked queries are stored the same way but marked as not highlighted.
					ReadQueryBlock(xRead.Name, xRead, ltData, ltData._blQueries, false);

					// Steps to the next node; span marks, when present, appear right here, and
					// otherwise the reader should already be on Terminology.
					xRead.Read();
					if (xRead.Name == "SpanMarks")
					{
						ReadSpanMarksBlock(xRead, ltData);
						xRead.ReadToFollowing("Terminology");
					}
					// The current element name is passed in so that one routine reads both
					// Terminology and BookmarkedTerminology.
					ReadTermBlock(xRead, xRead.Name, ltData);
					xRead.ReadToFollowing("BookmarkedTerminology");
					ReadTermBlock(xRead, xRead.Name, ltData);
				}
				else
				{
					xRead.ReadToFollowing("Terminology");
					ReadTermBlock(xRead, xRead.Name, ltData);
				}

				if (xRead.ReadToFollowing("UserDocument"))
				{
					// Each Read steps to a possible value node; content in the first is decoded
					// from base64 as the user document, content in the second as the source
					// document, and either one turns on EmbedDocs.
					xRead.Read();
					if (xRead.HasValue)
					{
						ltData.EmbedDocs = true;
						ltData.UserDocBin = Convert.FromBase64String(xRead.ReadContentAsString());
						xRead.Read();
					}

					xRead.Read();
					if (xRead.HasValue)
					{
						ltData.EmbedDocs = true;
						ltData.SourceDocBin = Convert.FromBase64String(xRead.ReadContentAsString());
						xRead.Read();
					}
				}

				//Note rule details for highlighting docs
				if (xRead.Name == "XmlRuleSet" && !xRead.IsEmptyElement)
				{
					// There is no ReadToFollowing for the rule set, so it is read only when the
					// reader already sits on it. Each child's name maps to a tag type stored as an
					// integer; a repeated name throws from Dictionary.Add.
					var dict = new Dictionary<string, XmlTagType>();
					xRead.Read();
					while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != "XmlRuleSet")
					{
						var key = xRead.Name;
						var type = (XmlTagType)xRead.ReadElementContentAsInt();
						dict.Add(key, type);
					}
					ltData.XmlParsingRules = dict;
				}

				// Reinsertion blocks are only looked for inside this branch, so a file without
				// RefSpanMarks loads none.
				if(xRead.ReadToFollowing("RefSpanMarks"))
				{
					ReadRefSpanMarksBlock(xRead, ltData);
					if(xRead.ReadToFollowing("ReinsertionBlocks"))
					{
						ReadBlocksBlock(xRead, ltData);
					}
				}
			}
		}

		private static void ReadBlocksBlock(this XmlReader xRead, LogiTransDataX ltData)
		{
			// The includes-notes flag is read from the container element before any of its
			// children.
			xRead.MoveToAttribute("includes-notes");
			ltData.IncludesNotes = xRead.ReadContentAsBoolean();
			if (!xRead.IsEmptyElement)
			{
				xRead.Read();
				while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != "ReinsertionBlocks")
				{
					xRead.MoveToAttribute("id");
					var id = xRead.ReadContentAsString();
					xRead.MoveToAttribute("pids");
					var pids = xRead.ReadContentAsString();
					IReadOnlyList<int> pidArray;
					// ALL in any case means every segment PId loaded so far; otherwise a semicolon
					// list such as 3;5;;8 gives 3, 5, 8, and a non-number throws from int.Parse.
					if(pids.ToUpper() == "ALL")
					{
						pidArray = new List<int>(ltData._segments.Keys);
					}
					else
					{
						pidArray = new List<int>(pids.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(i => int.Parse(i)));
					}

					xRead.MoveToElement();
					string data = null;
					// An empty block keeps null data and needs one Read to move on; otherwise
					// reading the content also moves past the end tag.
					if(xRead.IsEmptyElement)
					{
						xRead.Read();
					}
					else
					{
						data = xRead.ReadElementContentAsString();
					}
					ltData._blocks.Add(new Block { Id = id, PIDs = pidArray, Data = data });
				}
			}
		}

		/// <summary>
		/// Reads out term match block.
		/// </summary>
		/// <param name="xRead">
		/// The read instance.
		/// </param>
		/// <param name="refData">
		/// The source data.
		/// </param>
		private static void ReadTermBlock(this XmlReader xRead, string blockName, LogiTransDataX refData)
		{
			// A fresh map per block merges Term elements sharing a source text into one Term, so
			// their targets and PIds accumulate. The Term is attached to the segment of each PId
			// that AddPIds returns, and a PId with no loaded segment throws.
			if (!xRead.IsEmptyElement)
			{
				xRead.Read();
				var map = new Dictionary<string, Term>();
				while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != blockName)
				{
					int[] pids;
					Term t = ReadTermElement(xRead, refData, map, out pids);
					foreach (var p in pids)
						refData._segments[p].Terms.Add(t);
				}
			}
		}

		/// <summary>
		/// Reads out a "Term" element.
		/// </summary>
		/// <param name="xRead">
		/// The read instance.
		/// </param>
		/// <param name="refData">
		/// The source data.
		/// </param>
		/// <param name="termMap">Term Map, indexed on Source Text</param>
		/// <param name="addedPIds">PIDs to which the term was added</param>
		/// <returns>
		/// A <see cref="Term"/>.
		/// </returns>
		static Term ReadTermElement(XmlReader xRead, LogiTransDataX refData, Dictionary<string, Term> termMap, out int[] addedPIds)
		{
			string pids = String.Empty;
			// The pids attribute is optional; without it the split below yields no PIDs.
			if (xRead.GetAttribute("pids") != null)
			{
				xRead.MoveToAttribute("pids");
				pids = xRead.ReadContentAsString();
				xRead.MoveToElement();
			}

			// Steps into the element, reads the source and target text children in that order,
			// then moves past the closing tag.
			xRead.Read();
			var sourceText = xRead.ReadElementContentAsString();
			var targetText = xRead.ReadElementContentAsString();
			xRead.Read();

			Term term;
			// Reuses the Term already seen in this block for the same source text, so only new
			// source texts create map entries.
			if (termMap.ContainsKey(sourceText))
				term = termMap[sourceText];
			else
			{
				term = new Term(sourceText);
				termMap.Add(term.SourceText, term);
			}
			// Targets go through Term.SplitOldSchoolEntry before being added, and the PIDs string
			// uses a semicolon as separator.
			term.AddTargets(Term.SplitOldSchoolEntry(targetText));
			addedPIds = term.AddPIds(pids.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
												.Select(i => int.Parse(i))
												.ToArray());
			return term;
		}

		/// <summary>
		/// Reads out "Query" blocks.
		/// </summary>
		/// <param name="xRead">
		/// The read instance.
		/// </param>
		/// <param name="refData">
		/// The source data.
		/// </param>
		private static void ReadQueryBlock(string blockName, XmlReader xRead, LogiTransDataX refData, List<int> queryList, bool highlighted)
		{
			if (!xRead.IsEmptyElement)
			{
				xRead.Read();
				// Stops at the closing tag of the named block; each ReadQueryElement call leaves
				// the reader on the next query or on that tag.
				while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != blockName)
				{
					SegmentX seg = ReadQueryElement(xRead, refData, highlighted);
					refData._segments.Add(seg.PId, seg);			// Defensive indication that we are not overwriting another segment (could fail with owners with the same pid)
					queryList.Add(seg.PId);
				}
			}
		}

		private static void ReadSpanMarksBlock(this XmlReader xRead, LogiTransDataX refData)
		{
			if (!xRead.IsEmptyElement)
			{
				// For Word sources only field-styled spans pass the condition, which then governs
				// span cloning here and the span marks given to applied text, including in the
				// later RefSpanMarks section.
				if(refData.SourceFormat() == SourceFormat.MsWord)
				{
					AddFieldSpanCondition = (style) => style.IsField();
				}
				xRead.Read();
				while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != "SpanMarks")
				{
					var node = ReadSpanMarkQueryElement(xRead);
					// Source spans always go onto the segment. Applied text takes the source spans
					// when it is the original text and the applied-text spans otherwise.
					// AppliedText was set while reading queries, so this block must come after
					// them.
					refData._segments[node.PId].AddSpans(node.SourceSpans);
					if (refData._segments[node.PId].AppliedText.Type == AppliedTextType.Original)
						refData._segments[node.PId].AppliedText.SetSpanMarks(node.SourceSpans, AddFieldSpanCondition);
					else
						refData._segments[node.PId].AppliedText.SetSpanMarks(node.TargetSpans, AddFieldSpanCondition);
				}
			}
		}

		/// <summary>
		/// Static filter consulted while reading span marks and when applying them to applied text;
		/// LoadXml resets it to accept all spans.
		/// </summary>
		private static Func<SpanStyle, bool> AddFieldSpanCondition { get; set; } = (s) => true; 	// Accept all spans

		private static void ReadRefSpanMarksBlock(this XmlReader xRead, LogiTransDataX refData)
		{
			if (!xRead.IsEmptyElement)
			{
				xRead.Read();
				while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != "RefSpanMarks")
				{
					// Reading each element adds spans to that segment's matches. Only when the
					// applied text comes from a reference does it then take the spans of the
					// chosen match's translation, so the spans must be read first.
					int pid = ReadRefSpanMarkQueryElement(xRead, (pid_) => refData._segments[pid_].Matches);
					if (refData._segments[pid].AppliedText.Type == AppliedTextType.Reference)
						refData._segments[pid].AppliedText.SetSpanMarks(refData._segments[pid].Matches[refData._segments[pid].AppliedText.MatchIndex].MatchedTranslation.Spans, AddFieldSpanCondition);
				}
			}
		}

		/// <summary>
		/// Attaches the span elements of one RefSpanMarks entry to the matches that getMatches
		/// returns for its pid, and returns that pid.
		/// </summary>
		public static int ReadRefSpanMarkQueryElement(this XmlReader xRead, Func<int, IList<ReferenceMatch>> getMatches)
		{
			xRead.MoveToAttribute("pid");
			int pid = xRead.ReadContentAsInt();

			IList<ReferenceMatch> q = getMatches(pid);
			xRead.MoveToElement();
			// These two Reads step from the entry element into Matches and onto its first Match.
			xRead.Read();
			xRead.Read();

			//Read out matches
			while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != "Matches")
			{
				xRead.MoveToAttribute("id");
				// The id is an index into the segment's match list, not a reference id.
				int matchNdx = xRead.ReadContentAsInt();

				while (true)
				{
					xRead.Read();
					string matchTag = xRead.Name;
					// RefSrc spans go to the matched sentence and RefTgt spans to the matched
					// translation; spans under any other child name are read and dropped.
					if (xRead.NodeType == XmlNodeType.EndElement && xRead.Name == "Match")
						break;

					xRead.Read();
					while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != matchTag)
					{
						FormatSpan span = ReadSpanElement(xRead);
						if (matchTag == "RefSrc")
							q[matchNdx].MatchedSentence.AddSpan(span);
						if (matchTag == "RefTgt")
							q[matchNdx].MatchedTranslation.AddSpan(span);

						xRead.Read();
					}
				}

				// Rescored once all spans of this match are attached.
				q[matchNdx].UpdateSpanScore();

				xRead.Read();
			}
			// Moves past the Matches end tag and the enclosing element's end tag, so the caller's
			// loop sees the next entry.
			xRead.Read();
			xRead.Read();

			return pid;
		}

		/// <summary>
		/// Holds one SpanMarks entry: source spans from OriginalText and target spans from
		/// AppliedText, tied to the segment by PId.
		/// </summary>
		class SpanMarkNode
		{
			public SpanMarkNode(int id, int pId)
			{
				Id = id;
				PId = pId;
				SourceSpans = new List<FormatSpan>();
				TargetSpans = new List<FormatSpan>();
			}

			public List<FormatSpan> SourceSpans { get; private set; }
			public List<FormatSpan> TargetSpans { get; private set; }

			public int Id { get; private set; }
			public int PId { get; private set; }
		}

		/// <summary>
		/// Reads out a "Query" element.
		/// </summary>
		/// <param name="xRead">
		/// The read instance.
		/// </param>
		/// <returns>
		/// A <see cref="SpanMarkNode"/> instance.
		/// </returns>
		static SpanMarkNode ReadSpanMarkQueryElement(this XmlReader xRead)
		{
			xRead.MoveToAttribute("id");
			int id = xRead.ReadContentAsInt();
			xRead.MoveToAttribute("pid");
			int pid = xRead.ReadContentAsInt();
			var node = new SpanMarkNode(id, pid);
			xRead.MoveToElement();
			xRead.Read();

			var spanKeys = new Dictionary<int, FormatSpan>(); // Needed to clone spans to AppliedText
			if (xRead.Name == "OriginalText")
			{
				xRead.Read();
				while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != "OriginalText")
				{
					FormatSpan span = ReadSpanElement(xRead);
					node.SourceSpans.Add(span);
					// Only spans passing the static filter can later be cloned by id; with the
					// default filter every source span qualifies, and a duplicate id throws.
					if (AddFieldSpanCondition(span.Style))
						spanKeys.Add(span.Id, span);
					xRead.Read();
				}
				xRead.Read();
			}

			// Applied-text spans whose id matches a kept source span reuse that span's tags and
			// style; all others are read in full.
			if (xRead.Name == "AppliedText")
			{
				xRead.Read();
				while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != "AppliedText")
				{
					FormatSpan span = ReadClonedSpanElement(xRead, spanKeys);
					node.TargetSpans.Add(span);
					xRead.Read();
				}
				xRead.Read();
			}

			// Steps past the closing tag of the span mark entry.
			xRead.Read();

			return node;
		}

		// Difference between Clone and regular: "Source (Key) ID is only attribute; end tags and position are both mandatory.
		static FormatSpan ReadClonedSpanElement(XmlReader xRead, Dictionary<int, FormatSpan> srcSpans)
		{
			xRead.MoveToAttribute("id");
			int id = xRead.ReadContentAsInt();
			xRead.MoveToAttribute("pos");
			int pos = xRead.ReadContentAsInt();
			xRead.MoveToAttribute("len");
			int len = xRead.ReadContentAsInt();
			// When the id names a kept source span, the Content child and, for a nonzero length,
			// the End child are skipped. The new span takes the new position and length with the
			// source's tags and style; e.g. pos 10, len 3 covers 10 to 13.
			if (srcSpans.ContainsKey(id))
			{
				xRead.MoveToElement();              // no value, simply moves back to the element node
				if (!xRead.IsEmptyElement)
				{
					xRead.Read();
					xRead.ReadElementContentAsString();     // Content
					if (len > 0)
					{
						xRead.ReadElementContentAsString();     // End
					}
				}
				return FormatSpan.Create(id, pos, len, srcSpans[id].StartMark.Tag, srcSpans[id].EndMark.Tag, srcSpans[id].Style);
			}

			xRead.MoveToAttribute("style");
			string styleStr = xRead.ReadContentAsString();
			var style = FormatSpan.GetFromName(styleStr.ToUpperInvariant());
			xRead.MoveToElement();

			// Otherwise the style attribute is required. With children, a nonzero length gives a
			// span closed by the End tag and zero gives a placeholder; an empty element gets empty
			// tags.
			if (!xRead.IsEmptyElement)
			{
				xRead.Read();
				string tag = xRead.ReadElementContentAsString();
				var startMark = new SpanMarker(pos, tag, false);
				if (len > 0)
				{
					tag = xRead.ReadElementContentAsString();
					var endMark = new SpanMarker(pos + len, tag, true);
					return FormatSpan.CreateSpan(id, startMark, endMark, style);
				}
				else
				{
					return FormatSpan.CreatePlaceholder(id, startMark, style);
				}
			}
			else
			{
				if (len > 0)
					return FormatSpan.CreateSpan(id, new SpanMarker(pos, String.Empty, false), new SpanMarker(pos + len, String.Empty, true), style);
				else
					return FormatSpan.CreatePlaceholder(id, new SpanMarker(pos, String.Empty, false), style);
			}
		}

		/// <summary>
		/// Reads out "FormatSpan" elements.
		/// </summary>
		/// <param name="xRead">
		/// The read instance.
		/// </param>
		/// <returns>
		/// A <see cref="FormatSpan"/> instance.
		/// </returns>
		static internal FormatSpan ReadSpanElement(XmlReader xRead)
		{
			xRead.MoveToAttribute("id");
			int id = xRead.ReadContentAsInt();
			xRead.MoveToAttribute("pos");
			int pos = xRead.ReadContentAsInt();
			xRead.MoveToAttribute("len");
			int len = xRead.ReadContentAsInt();
			xRead.MoveToAttribute("style");
			string styleStr = xRead.ReadContentAsString();
			var style = FormatSpan.GetFromName(styleStr.ToUpperInvariant());
			string oos = null;
			// An oos value of start or end marks one side as out of scope; that marker is replaced
			// by an OutOfScopeMarker linked to the other side.
			if (xRead.MoveToAttribute("oos"))
				oos = xRead.ReadContentAsString();
			xRead.MoveToElement();

			if (!xRead.IsEmptyElement)
			{
				xRead.Read();
				string tag = xRead.ReadElementContentAsString();
				var startMark = new SpanMarker(pos, tag, false);
				// With children, an End child decides span versus placeholder, and len only sets
				// the end position; e.g. pos 2, len 5 puts the end at 7.
				if (xRead.Name == "End")
				{
					tag = xRead.ReadElementContentAsString();
					var endMark = new SpanMarker(pos + len, tag, true);
					if (oos == "start")
						startMark = new OutOfScopeMarker(pos, endMark);
					else if (oos == "end")
						endMark = new OutOfScopeMarker(endMark.Position, startMark);
					return FormatSpan.CreateSpan(id, startMark, endMark, style);
				}
				else
				{
					return FormatSpan.CreatePlaceholder(id, startMark, style);
				}
			}
			else
			{
				// Empty elements carry no tags, so length decides: above zero gives a span with
				// empty tags, zero or less a placeholder.
				if (len > 0)
				{
					if (oos == "start")
					{
						var endMark = new SpanMarker(pos + len, String.Empty, true);
						return FormatSpan.CreateSpan(id, new OutOfScopeMarker(pos, endMark), endMark, style);
					}
					else if (oos == "end")
					{
						var startMark = new SpanMarker(pos, String.Empty, false);
						return FormatSpan.CreateSpan(id, startMark, new OutOfScopeMarker(pos + len, startMark), style);
					}
					else
					{
						return FormatSpan.CreateSpan(id, new SpanMarker(pos, String.Empty, false), new SpanMarker(pos + len, String.Empty, true), style);
					}
				}
				else
				{
					return FormatSpan.CreatePlaceholder(id, new SpanMarker(pos, String.Empty, false), style);
				}
			}
		}

		static SegmentX ReadQueryElement(XmlReader xRead, LogiTransDataX refData, bool highlighted)
		{
			xRead.MoveToAttribute("id");
			int id = xRead.ReadContentAsInt();
			xRead.MoveToAttribute("pid");
			int pid = xRead.ReadContentAsInt();
			var rptPids = new int[] { };
			// The rpt-pid attribute lists the PIds that repeat this segment, and they become its
			// siblings. They are also stored by PId in the data, where a duplicate PId throws.
			if (xRead.GetAttribute("rpt-pid") != null)
			{
				xRead.MoveToAttribute("rpt-pid");
				var rpt = xRead.ReadContentAsString();
				refData._repeatPIds.Add(pid, Helper.SplitInts(rpt, ';'));
				rptPids = refData._repeatPIds[pid];
			}

			SegmentX seg;
			bool repeated = xRead.GetAttribute("repeated-from") != null;
			// repeated-from holds the PId of the repeated segment. Because the dictionary is keyed
			// by PId, that segment must already be loaded. A repeat has no text child.
			if (repeated)
			{
				xRead.MoveToAttribute("repeated-from");
				int srcId = xRead.ReadContentAsInt();
				seg = new RepeatedSegmentX(id, pid, refData._segments[srcId], highlighted);
				xRead.MoveToElement();
				if (!xRead.IsEmptyElement)
					xRead.Read();
			}
			else
			{
				var sim = new int[] { };                        // "starts out empty"; filled if "sim-pid" exists
				// sim-pid is stored the same way and becomes the cousin list.
				if (xRead.GetAttribute("sim-pid") != null)
				{
					xRead.MoveToAttribute("sim-pid");

					var s = xRead.ReadContentAsString();
					refData._similartPIds.Add(pid, Helper.SplitInts(s, ';'));
					sim = refData._similartPIds[pid];
				}
				xRead.MoveToElement();
				xRead.Read();

				// The first child element holds the segment text.
				var seglang = xRead.ReadElementContentAsString();
				seg = new SourceSegment(id, pid, seglang, rptPids, sim, highlighted);
			}

			string applied = null;
			int ndx = -1;
			AppliedTextType appliedType = AppliedTextType.Original;
			if (xRead.Name == "AppliedText")
			{
				xRead.MoveToAttribute("type");
				appliedType = AppliedText.GetTypeFromAttributeValue(xRead.ReadContentAsString());
				xRead.MoveToElement();
				// The applied-text type decides its content: a match index for Reference, raw
				// inner markup for Xaml, the text of a child element for Rtf, and plain text
				// otherwise.
				switch (appliedType)
				{
					case AppliedTextType.Reference:
						ndx = xRead.ReadElementContentAsInt();
						break;
					case AppliedTextType.Xaml:
						applied = xRead.ReadInnerXml();
						break;
					case AppliedTextType.Rtf:
						xRead.Read();
						applied = xRead.ReadElementContentAsString();
						break;
					default:
						applied = xRead.ReadElementContentAsString();
						break;
				}
			}

			// Only source segments read matches; repeats get theirs later from FixMatches.
			if (!repeated)
			{
				if (!xRead.IsEmptyElement)
				{
					xRead.Read();
					while (xRead.NodeType != XmlNodeType.EndElement || xRead.Name != "Matches")
					{
						xRead.Read();
						int refID = xRead.ReadElementContentAsInt();
						var refSeg = refData[refID];

						var refSrc = xRead.ReadElementContentAsString();
						var refTgt = xRead.ReadElementContentAsString();

						// Each matched pair becomes a new bitext segment whose ID is the
						// document's current Queriables count. It is added to the reference
						// document, and the match links this segment's text and spans to it.
						var segment = new Dorvevex.IO.Bitext.Segment(refSeg.Document.Queriables.Count, refSrc, refTgt, refSeg.Document.Lang, refSeg.Document.TgtLang, new FormatSpan[0], new FormatSpan[0]);
						((RefDoc)refSeg.Document).AddSegment(segment);
						seg.Matches.Add(refSeg.CreateMatch(new Sentence(seg.OriginalText, refSeg.Document.Lang, seg.Spans), refSeg, segment.ID));
						xRead.Read();
					}
				}

				xRead.Read();
			}

			// Moves past the end of the query element.
			xRead.Read();

			// Applied text is set last because reference text needs the matches read above.
			SetAppliedText(seg, refData, applied, appliedType, ndx);


			return seg;
		}

		static void SetAppliedText(SegmentX q, LogiTransDataX refData, string data, AppliedTextType appliedType, int matchNdx = -1)
		{
			AppliedText applied = null;
			// Original ignores the data passed in and uses the segment's own text.
			if (appliedType == AppliedTextType.Original)
			{
				data = q.OriginalText;
				applied = new AppliedText(data, AppliedTextType.Original);
			}
			else if (appliedType == AppliedTextType.Reference)
			{
				// A repeat's own match list is still null at this point, so its source segment's
				// matches supply the translation; matchNdx must be a valid index into that list.
				if (q.IsRepeat)
					data = refData._segments[q.SourcePId].Matches[matchNdx].MatchedTranslation.Text;
				else
					data = q.Matches[matchNdx].MatchedTranslation.Text;
				applied = new AppliedText(data, matchNdx);
			}
			else
			{
				// Xaml, Rtf and other types keep the text read from the file.
				applied = new AppliedText(data, appliedType);
			}

			q.AppliedText = applied;
		}
	}
}
