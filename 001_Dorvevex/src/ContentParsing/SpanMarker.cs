using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing
{
	/// <summary>
	/// A start, end or placeholder mark at a position of a text.
	/// </summary>
	public interface ISpanMarker
	{
		int Position { get; }
		string Tag { get; }
		string Name { get; }
		bool IsEndMarker { get; }
		/// <summary>
		/// A copy of the marker at Position - offset.
		/// </summary>
		ISpanMarker Offset(int offset);
	}

	public interface ISpan
	{
		ISpanMarker StartMark { get; }
		ISpanMarker EndMark { get; }
		bool IsPlaceholder { get; }
		Coordinate Coordinate { get; }
	}

	/// <summary>
	/// Plain text with the format spans that sit on it.
	/// </summary>
	public interface ISpannedText
	{
		string Text { get; }
		IReadOnlyList<FormatSpan> Spans { get; }
	}

	/// <summary>
	/// Kinds of XML elements in a rule set; stored as integers in LTX files.
	/// </summary>
	public enum XmlTagType
	{
		Ignore = 0,
		Ignored = Ignore,
		Block = 1,
		Readable = Block,
		Markup = 2
	}

	public static class StringExtensions
	{
		public static bool IsWhitespace(this string s)
		{
			return string.IsNullOrWhiteSpace(s);
		}
	}

	/// <summary>
	/// A marker with a tag; markers are compared by reference, and ToString gives the tag.
	/// </summary>
	public class SpanMarker : ISpanMarker
	{
		protected int _pos;

		public SpanMarker(int position, string tag, bool isEndMarker)
		{
			_pos = position;
			Tag = tag;
			IsEndMarker = isEndMarker;
		}

		public int Position { get { return _pos; } }
		public string Tag { get; private set; }
		public bool IsEndMarker { get; private set; }
		public virtual string Name { get { return Tag; } }
		public virtual bool IsZeroLenField { get { return false; } }

		public virtual SpanStyle GetStyle()
		{
			return SpanStyle.Undetermined;
		}

		/// <summary>
		/// The copy keeps the marker's type.
		/// </summary>
		public virtual ISpanMarker Offset(int offset)
		{
			var m = (SpanMarker)MemberwiseClone();
			m._pos -= offset;
			return m;
		}

		public override string ToString()
		{
			return Tag;
		}
	}

	/// <summary>
	/// An XML-like tag: "&lt;/x&gt;" ends, "&lt;x/&gt;", "&lt;!...&gt;" and "&lt;?...&gt;" are
	/// placeholders; a start and its end share the element name.
	/// </summary>
	public class MarkupSpanMarker : SpanMarker
	{
		private static readonly Regex _nameRx = new Regex(@"^</?\s*([^\s/>]+)");

		public MarkupSpanMarker(int pos, string tag) : this(pos, tag, tag.StartsWith("</", StringComparison.Ordinal)) { }

		protected MarkupSpanMarker(int pos, string tag, bool isEnd) : base(pos, tag, isEnd)
		{
			var m = _nameRx.Match(tag);
			ElementName = m.Success ? m.Groups[1].Value : tag;
		}

		protected string ElementName { get; private set; }

		public override string Name { get { return ElementName; } }

		public override bool IsZeroLenField
		{
			get { return !IsEndMarker && (Tag.EndsWith("/>", StringComparison.Ordinal) || Tag.StartsWith("<!", StringComparison.Ordinal) || Tag.StartsWith("<?", StringComparison.Ordinal)); }
		}

		public override SpanStyle GetStyle()
		{
			return GetStyleFromName(ElementName);
		}

		protected static SpanStyle GetStyleFromName(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "b": case "strong": return SpanStyle.Bold;
				case "i": case "em": return SpanStyle.Italic;
				case "u": return SpanStyle.Underlined;
				case "s": case "strike": case "del": return SpanStyle.Strikeout;
				case "sub": return SpanStyle.Subscript;
				case "sup": return SpanStyle.Superscript;
				case "a": return SpanStyle.Hyperlink;
				case "img": return SpanStyle.Image;
				default: return SpanStyle.Undetermined;
			}
		}
	}

	/// <summary>
	/// HTML names ignore case, and void elements such as br or img are placeholders.
	/// </summary>
	public class HtmlSpanMarker : MarkupSpanMarker
	{
		internal static readonly HashSet<string> VoidElements = new HashSet<string>
		{ "area", "base", "br", "col", "embed", "hr", "img", "input", "link", "meta", "param", "source", "track", "wbr" };

		public HtmlSpanMarker(int pos, string tag) : base(pos, tag) { }

		public override string Name { get { return ElementName.ToLowerInvariant(); } }

		public override bool IsZeroLenField
		{
			get { return base.IsZeroLenField || (!IsEndMarker && VoidElements.Contains(Name)); }
		}
	}

	/// <summary>
	/// XLIFF and TMX inline codes: g pairs by name, bpt and ept pair by their rid, i or id; x, bx,
	/// ex, ph, it and mrk are placeholders. The style comes from ctype or type, else from the
	/// HTML tag the code holds.
	/// </summary>
	public class XliffSpanMarker : MarkupSpanMarker
	{
		private static readonly HashSet<string> _placeholders = new HashSet<string> { "x", "bx", "ex", "ph", "it", "mrk" };
		private static readonly Regex _typeRx = new Regex(@"\s(?:ctype|type)\s*=\s*[""']([^""']*)[""']");
		private static readonly Regex _contentRx = new Regex(@"^<[^>]*>(.*)</\w+>$", RegexOptions.Singleline);

		public XliffSpanMarker(int pos, string tag) : base(pos, tag, tag.StartsWith("</", StringComparison.Ordinal) || tag.StartsWith("<ept", StringComparison.Ordinal)) { }

		public override string Name
		{
			get
			{
				if (ElementName != "bpt" && ElementName != "ept")
					return ElementName;
				// rid is preferred, then the TMX i, then id.
				string key = null;
				foreach (var name in new[] { "rid", "i", "id" })
				{
					var m = Regex.Match(Tag, @"\s" + name + @"\s*=\s*[""']([^""']*)[""']");
					if (m.Success) { key = m.Groups[1].Value; break; }
				}
				return "pt:" + key;
			}
		}

		public override bool IsZeroLenField
		{
			get { return !IsEndMarker && (base.IsZeroLenField || _placeholders.Contains(ElementName)); }
		}

		public override SpanStyle GetStyle()
		{
			var t = _typeRx.Match(Tag);
			if (t.Success)
			{
				var type = t.Groups[1].Value.ToLowerInvariant();
				// "x-html-strong" and the like name the HTML element.
				var style = GetStyleFromName(type.StartsWith("x-html-", StringComparison.Ordinal) ? type.Substring(7) : type);
				if (style != SpanStyle.Undetermined) return style;
				if (type.Contains("bold")) return SpanStyle.Bold;
				if (type.Contains("italic")) return SpanStyle.Italic;
				if (type.Contains("underline") || type.Contains("ulined")) return SpanStyle.Underlined;
				if (type.Contains("link")) return SpanStyle.Hyperlink;
				if (type.Contains("sub")) return SpanStyle.Subscript;
				if (type.Contains("sup")) return SpanStyle.Superscript;
			}
			var c = _contentRx.Match(Tag);
			if (c.Success)
			{
				var inner = WebUtility.HtmlDecode(c.Groups[1].Value).Trim();
				if (inner.StartsWith("<", StringComparison.Ordinal))
					return new MarkupSpanMarker(0, inner).GetStyle();
			}
			return ElementName == "g" || ElementName == "bpt" || ElementName == "ept" ? SpanStyle.Undetermined : base.GetStyle();
		}
	}

	/// <summary>
	/// A start tag, the whitespace it held and its end tag, folded into one placeholder at the start
	/// position.
	/// </summary>
	public class CombinedSpanMarker : MarkupSpanMarker
	{
		private readonly MarkupSpanMarker _start;

		public CombinedSpanMarker(MarkupSpanMarker start, string whitespace, MarkupSpanMarker end)
			: base(start.Position, start.Tag + whitespace + end.Tag, false)
		{
			_start = start;
		}

		public override string Name { get { return _start.Name; } }
		public override bool IsZeroLenField { get { return true; } }

		public override SpanStyle GetStyle()
		{
			return _start.GetStyle();
		}
	}
}
