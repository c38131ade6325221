/*
 * Represents formatting spans over text as a start marker, an end marker and a style, builds and
 * shifts them, and writes them as XML. Only SubStyle is publicly settable, and Copy, Clone and
 * OffsetSpan return new spans. A placeholder is a span whose two ends are one marker object, and
 * each builder keeps that sharing.
 */
using System;
using System.Xml;
using System.Globalization;
using Dorvevex.ContentParsing;

namespace Dorvevex.LogiTrans2.Sentences
{
	[Serializable]
    public class FormatSpan : ISpan, IComparable<FormatSpan>, IEquatable<FormatSpan>
	{
		public ISpanMarker StartMark { get; private set; }
		public ISpanMarker EndMark { get; private set; }
		public int Id { get; private set; }
		public SpanStyle Style { get; private set; }
		public int SubStyle { get; set; }
		public string StyleName { get { return SpanStyleToString(Style); } }
		/// <summary>
		/// Length is end minus start position, so a placeholder has length 0; a span from 5 to 9
		/// gives start 5, length 4.
		/// </summary>
		public Coordinate Coordinate { get { return new Coordinate(StartMark.Position, EndMark.Position - StartMark.Position); } }

		public static FormatSpan CreatePlaceholder(int id, ISpanMarker phTag, SpanStyle style)
		{
			return new FormatSpan(id, phTag, phTag, style, 0);
		}

		public static FormatSpan CreateSpan(int id, ISpanMarker startTag, ISpanMarker endTag, SpanStyle style, int subStyle = 0)
		{
			return new FormatSpan(id, startTag, endTag, style, subStyle);
		}

		public static FormatSpan Create(int id, int start, int len, string startTag, string endTag, SpanStyle style, int subStyle = 0)
		{
			var startMarker = new SpanMarker(start, startTag, false);

			// A length of zero or below yields a placeholder and endTag is dropped; len 3 at start
			// 5 puts the end marker at 8.
			if (len > 0)
			{
				var endMarker = new SpanMarker(start + len, endTag, true);
				return CreateSpan(id, startMarker, endMarker, style, subStyle);
			}
			return CreatePlaceholder(id, startMarker, style);
		}

		/// <summary>
		/// Shares the existing marker objects, so placeholders stay placeholders and only the id
		/// changes.
		/// </summary>
		public FormatSpan Copy(int newId)
		{
			return new FormatSpan(newId, StartMark, EndMark, Style, SubStyle);
		}

		public virtual FormatSpan Clone(Coordinate newCoord)
		{
			if (IsPlaceholder)
			{
				// Example: a mark at 10 with newCoord starting at 4 is offset by 6; one marker is
				// reused for both ends so IsPlaceholder stays true.
				var mark = StartMark.Offset(StartMark.Position - newCoord.Start);
				return new FormatSpan(Id, mark, mark, Style, SubStyle);
			}
			return new FormatSpan(Id, StartMark.Offset(StartMark.Position - newCoord.Start), EndMark.Offset(EndMark.Position - newCoord.End), Style, SubStyle);
		}

		public FormatSpan OffsetSpan(int offset)
		{
			if (IsPlaceholder)
			{
				var mark = StartMark.Offset(offset);
				return new FormatSpan(Id, mark, mark, Style, SubStyle);
			}
			return new FormatSpan(Id, StartMark.Offset(offset), EndMark.Offset(offset), Style, SubStyle);
		}

		private FormatSpan(int id, ISpanMarker startTag, ISpanMarker endTag, SpanStyle style, int subStyle)
		{
			Id = id;
			StartMark = startTag;
			EndMark = endTag;
			Style = style;
			SubStyle = subStyle;
		}

		/// <summary>
		/// Interfaces cannot overload ==, so this compares references: only a span built on one
		/// shared marker counts, not two equal markers.
		/// </summary>
		public bool IsPlaceholder { get { return StartMark == EndMark; } }


		public int CompareTo(FormatSpan other)
		{
			return Coordinate.CompareTo(other.Coordinate);
		}

		/// <summary>
		/// Id and SubStyle are ignored, matching the fields GetHashCode combines.
		/// </summary>
		public bool Equals(FormatSpan other)
		{
			return Coordinate.CompareTo(other.Coordinate) == 0 && Style == other.Style;
		}

		public override int GetHashCode()
		{
			return Tuple.Create(Coordinate.Start, Coordinate.Length, Style).GetHashCode();
		}

		public static SpanStyle GetFromName(string name)
		{
			// Matching is case-insensitive; an unknown name gives Undetermined, and a null name
			// throws NullReferenceException.
			switch (name.ToUpperInvariant())
			{
				case "BOLD": return SpanStyle.Bold;
				case "ITALIC": return SpanStyle.Italic;
				case "UNDERLINED": return SpanStyle.Underlined;
				case "SUBSCRIPT": return SpanStyle.Subscript;
				case "SUPERSCRIPT": return SpanStyle.Superscript;
				case "NOTEREF": return SpanStyle.NoteReference;
				case "IMAGE": return SpanStyle.Image;
				case "FIELD": return SpanStyle.Field;
				case "HYPERLINK": return SpanStyle.Hyperlink;

				default: return SpanStyle.Undetermined;
			}
		}

		// Used to converte the SpanStyle enum member to it string form
		public static string SpanStyleToString(SpanStyle style)
		{
			// Produces the names GetFromName accepts, so the two round-trip for each listed style;
			// any other value gives UNDETERMINED.
			switch (style)
			{
				case SpanStyle.Bold: return "BOLD";
				case SpanStyle.Italic: return "ITALIC";
				case SpanStyle.Underlined: return "UNDERLINED";
				case SpanStyle.Subscript: return "SUBSCRIPT";
				case SpanStyle.Superscript: return "SUPERSCRIPT";
				case SpanStyle.NoteReference: return "NOTEREF";
				case SpanStyle.Image: return "IMAGE";
				case SpanStyle.Field: return "FIELD";
				case SpanStyle.Hyperlink: return "HYPERLINK";

				default: return "UNDETERMINED";
			}
		}
    }

	public static class FormatSpanExtensions
	{
		public static void OutputXml(this FormatSpan s, XmlWriter x, bool metaOnly)
		{
			// Example: id 3, pos 5, len 4, bold writes <Span id="3" pos="5" len="4" style="BOLD">;
			// invariant culture keeps the numbers free of locale formatting.
			x.WriteStartElement("Span");
			x.WriteAttributeString("id", s.Id.ToString(CultureInfo.InvariantCulture));
			x.WriteAttributeString("pos", s.Coordinate.Start.ToString(CultureInfo.InvariantCulture));
			x.WriteAttributeString("len", s.Coordinate.Length.ToString(CultureInfo.InvariantCulture));
			x.WriteAttributeString("style", s.StyleName);

			var outOfScope = s.StartMark as OutOfScopeMarker;

			// Only one oos attribute is written: an out-of-scope start marker wins over the end
			// marker.
			if (outOfScope != null)
			{
				x.WriteAttributeString("oos", "start");
			}
			else
			{
				outOfScope = s.EndMark as OutOfScopeMarker;
				if (outOfScope != null)
					x.WriteAttributeString("oos", "end");
			}

			// metaOnly leaves out the marker tag text; a placeholder writes only Start since its
			// end is the same marker.
			if (!metaOnly)
			{
				x.WriteElementString("Start", s.StartMark.Tag);
				if (!s.IsPlaceholder)
					x.WriteElementString("End", s.EndMark.Tag);
			}

			x.WriteEndElement();
		}
	}
}
