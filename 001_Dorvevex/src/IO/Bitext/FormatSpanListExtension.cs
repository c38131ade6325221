using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.IO.Bitext
{
	static class FormatSpanListExtension
	{
		/// <summary>
		/// Turns paired b/i/u codes into bpt/ept elements. The original tag is kept escaped inside
		/// them, and each pair shares an i number. Example: "&lt;b&gt;" 0 and "&lt;/b&gt;" 5 give
		/// &lt;bpt i="0" type="bold"&gt;&amp;lt;b&amp;gt;&lt;/bpt&gt; at 0 and &lt;ept
		/// i="0"&gt;&amp;lt;/b&amp;gt;&lt;/ept&gt; at 5.
		/// </summary>
		public static IReadOnlyList<FormatCode> ToTmxCodes(this IReadOnlyList<FormatCode> codes)
		{
			var tmxCodes = new FormatCode[codes.Count];
			var codeID = 0;
			char tag;
			string tagData;
			for (int i = 0; i < codes.Count; i++)
			{
				if (codes[i].Data[1] != '/')
				{
					tag = codes[i].Data[1];			// extract the style tag
					switch (tag)
					{
						case 'b':
							tagData = "bold";
							break;
						case 'i':
							tagData = "italic";
							break;
						case 'u':
							tagData = "ulined";
							break;
						// Any other tag letter is labelled bold.
						default:
							tagData = "bold";
							break;
					}
                    var start = $"<bpt i=\"{codeID++}\" type=\"{tagData}\">{System.Security.SecurityElement.Escape(codes[i].Data)}</bpt>";
					tmxCodes[i] = new FormatCode(codes[i].Position, start);
					// look for the closing code
					for (int j = i + 1; j < codes.Count; j++)
					{
						// Data[2] is the letter in a closing tag. The null check makes each
						// closing pair with only one opening, the first one before it that is
						// still unmatched.
						if (codes[j].Data[2] == tag && tmxCodes[j] == null)
						{
                            var end = "<ept i=\"" + (codeID - 1) + "\">" + System.Security.SecurityElement.Escape(codes[j].Data) + "</ept>";
							tmxCodes[j] = new FormatCode(codes[j].Position, end);
							break;
						}
					}
				}
			}
			return tmxCodes;
		}

        /// <summary>
        /// Each span adds an opening and a closing code, a placeholder only its one code, and an
        /// out-of-scope marker none. They are sorted because GetMarkup needs positions in
        /// ascending order; at one position closings come first, the last opened first, then the
        /// openings in span order.
        /// </summary>
        public static IReadOnlyList<FormatCode> ToFormatCodeCollection(this IReadOnlyList<FormatSpan> spans)
        {
            var formatCodes = new List<(FormatCode Code, int Order)>();
            for (int i = 0; i < spans.Count; i++)
            {
                var span = spans[i];
                if (!(span.StartMark is OutOfScopeMarker))
                    formatCodes.Add((new FormatCode(span.Coordinate.Start, span.StartMark.Tag), i));
                if (!span.IsPlaceholder && !(span.EndMark is OutOfScopeMarker))
                    formatCodes.Add((new FormatCode(span.Coordinate.End, span.EndMark.Tag), -i - 1));
            }
            return formatCodes.OrderBy(c => c.Code.Position).ThenBy(c => c.Order).Select(c => c.Code).ToList();
        }

        private static readonly Regex _tmxBiuRx = new Regex(@"^<(?:bpt|ept|ph|it)\b[^>]*>(</?[biu]>)</\w+>$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Reverses ToTmxCodes: each code becomes the b, i or u tag that its TMX element holds;
        /// codes that hold no such tag are dropped.
        /// </summary>
        public static IReadOnlyList<FormatCode> FromTmxCodes(this IReadOnlyList<FormatCode> codes)
        {
            return codes.Select(c => new FormatCode(c.Position, _tmxBiuRx.Match(WebUtility.HtmlDecode(c.Data)).Groups[1].Value))
                .Where(c => c.Data.Length > 0).ToList();
        }
	}
}
