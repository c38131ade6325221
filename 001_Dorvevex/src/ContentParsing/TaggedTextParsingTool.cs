/*
 * Bundles three callbacks for tag parsing: an end-flag rule, a marker factory and a line-break
 * test. It exposes three shared sets, created on first use, for HTML, plain XML and XLIFF. The
 * Default set never reports a line break, builds plain MarkupSpanMarker objects and gives comments
 * their own end rule.
 */
using System;
using System.Collections.Generic;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing
{
	public class TaggedTextParsingTool
	{
		/// <summary>
		/// Tags are compared whole after upper-casing, so "&lt;br&gt;" matches but "&lt;br
		/// class=x&gt;" does not.
		/// </summary>
		private static HashSet<string> _htmLineBreakingTags = new HashSet<string> { "<BR>", "<BR/>", "<BR />", "<P/>", "<P />" };
		private static HashSet<string> _htmLineBreakingEndTags = new HashSet<string> { "</P>", "</DIV>", "</LI>", "</H1>", "</H2>", "</H3>", "</H4>", "</H5>", "</H6>" };

		public Func<MarkupSpanMarker, MarkupSpanMarker, bool> LineBreakingTagEvaluator { get; private set; }
		public Func<int, string, MarkupSpanMarker> NewMarkerHandler { get; private set; }
		public Func<string, int, string> EndFlagHandler { get; private set; }

		private TaggedTextParsingTool() : this((s, e) => false) { }
		private TaggedTextParsingTool(Func<MarkupSpanMarker, MarkupSpanMarker, bool> lineBreakingTagEvaluator) : this(lineBreakingTagEvaluator, (p, t) => new MarkupSpanMarker(p, t), GetGenericEndFlag) { }
		private TaggedTextParsingTool(Func<MarkupSpanMarker, MarkupSpanMarker, bool> lineBreakingTagEvaluator, Func<int, string, MarkupSpanMarker> newMarkerHandler, Func<string, int, string> endFlagHandler)
		{
			LineBreakingTagEvaluator = lineBreakingTagEvaluator;
			NewMarkerHandler = newMarkerHandler;
			EndFlagHandler = endFlagHandler;
		}

		public static TaggedTextParsingTool Html
		{
			get
			{
				if (_htmlKit == null)
				{
					_htmlKit = new TaggedTextParsingTool(IsHtmLineBreakingTag, (p, t) => new HtmlSpanMarker(p, t), GetGenericEndFlag);
				}
				return _htmlKit;
			}
		}

		public static TaggedTextParsingTool Default
		{
			get
			{
				if (_xmlKit == null)
				{
					_xmlKit = new TaggedTextParsingTool();
				}
				return _xmlKit;
			}
		}

		public static TaggedTextParsingTool Xliff
		{
			get
			{
				if (_xliffKit == null)
				{
					_xliffKit = new TaggedTextParsingTool(IsXliffLineBreakingTag, (p, t) => new XliffSpanMarker(p, t), GetXliffEndFlag);
				}
				return _xliffKit;
			}
		}

		private static TaggedTextParsingTool _htmlKit;
		private static TaggedTextParsingTool _xmlKit;
		private static TaggedTextParsingTool _xliffKit;

		/// <summary>
		/// Chooses what must come before the '&gt;' that ends the tag opened at charNdx. For
		/// "&lt;ph id=\"1\"&gt;x&lt;/ph&gt;", the flag "/ph" makes the whole element, content
		/// included, one tag. When the next '&gt;' follows a '/', the tag ends at that "/&gt;".
		/// </summary>
		private static string GetXliffEndFlag(string text, int charNdx)
		{
			bool IsSelfClosing(string substring)
			{
				var end = substring.IndexOf('>');
				return end > 0 ? substring[end - 1] == '/' : false;
			}
			if (IsSelfClosing(text.Substring(charNdx + 1)))
			{
				return "/";
			}
			// A '<' among the last two characters cannot open a tag with a name to look at.
			if (charNdx + 2 >= text.Length)
			{
				return "";
			}
			if (text[charNdx + 1] == 'p')
			{
				return "/ph";
			}
			else if (text[charNdx + 1] == 'i')
			{
				return "/it";
			}
			else if (text[charNdx + 1] == 'm')
			{
				return "/mrk";
			}
			else if (text[charNdx + 1] == 'b' && text[charNdx + 2] == 'p')
			{
				return "/bpt";
			}
			else if (text[charNdx + 1] == 'e' && text[charNdx + 2] == 'p')
			{
				return "/ept";
			}
			else if (text[charNdx + 1] == 'x' || text[charNdx + 1] == 'b' || (text[charNdx + 1] == 'e' && text[charNdx + 2] == 'x'))
			{
				// Tags that start with x or b, or with ex, end at a '>' right after a '/'. The
				// checks above have already taken "bp" and "ep".
				return "/";
			}
			return GetGenericEndFlag(text, charNdx);
		}

		/// <summary>
		/// "&lt;!--" yields "--", so a comment runs to "--&gt;" even if it contains '&gt;'. Every
		/// other tag ends at its first '&gt;'.
		/// </summary>
		private static string GetGenericEndFlag(string text, int charNdx)
		{
			if (text.AsSpan(charNdx + 1).StartsWith("!--"))
			{
				return "--";
			}
			return "";
		}

		private static bool IsHtmLineBreakingTag(MarkupSpanMarker start, MarkupSpanMarker end)
		{
			if (end != null)
				return _htmLineBreakingEndTags.Contains(end.Tag.ToUpperInvariant());
			return _htmLineBreakingTags.Contains(start.Tag.ToUpperInvariant());

		}

		/// <summary>
		/// With only a start tag, a ctype of x-html-br or a block opener counts. With both tags,
		/// only a "&lt;/g&gt;" end after a block opener counts. With only an end tag, an escaped
		/// "&lt;/p&gt;" inside it counts.
		/// </summary>
		private static bool IsXliffLineBreakingTag(MarkupSpanMarker start, MarkupSpanMarker end)
		{
			if (start != null)
			{
				if (end == null)
				{
					if (start.Tag.ToUpperInvariant().Contains("CTYPE=\"X-HTML-BR\"")) return true;
					return IsXliffLineBreakOpener(start.Tag);
				}
				else
				{
					if (end.Tag.ToUpperInvariant().Equals("</G>")) return IsXliffLineBreakOpener(start.Tag);
				}
			}
			else
			{
				if (end.Tag.ToUpperInvariant().Contains("&LT;/P&GT;")) return true;
			}
			return false;
		}
		private static bool IsXliffLineBreakOpener(string tag)
		{
			tag = tag.ToUpperInvariant();
			if (tag.Contains("CTYPE=\"X-HTML-P\"")) return true;
			if (tag.Contains("CTYPE=\"X-HTML-LI\"")) return true;
			if (tag.Contains("CTYPE=\"X-HTML-DIV\"")) return true;
			if (tag.Contains("CTYPE=\"X-HTML-UL\"")) return true;
			if (tag.Contains("CTYPE=\"X-HTML-OL\"")) return true;
			return false;
		}
	}
}
