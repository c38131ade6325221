using System;
using Dorvevex.TranslationSpotting.DevUtils;

using System.Text.RegularExpressions;

namespace Dorvevex.TranslationSpotting.DevUtils
{
	/// <summary>
	/// Wraps matches of a search term in openingTag and closingTag. Dispose does nothing.
	/// </summary>
	public class Highlighter : IDisposable
	{
		public string openingTag;
		public string closingTag;
		public bool allowWildCards;

		public Highlighter(string openingTag, string closingTag, bool _allowWildCards = false)
		{
			this.openingTag = openingTag;
			this.closingTag = closingTag;
			this.allowWildCards = _allowWildCards;
		}
		public void Dispose(){}

		public string Highlight(string stringToHighlight, string text){
			//openingTag and closingTag could be anything, but should be something that would never appear in
			//normal text like something within angle brackets which is an extremely rare character to appear in texts
			//e.g., openingTag = <b>, closingTag=</b>, like in HTML.
			//WARNING: closingTag must NOT be a substring of openingTag nor vice-versa or the split function won't work!!!
			
			//The output will be text with stringToHighlight between occurrences of openingTag and closingTag
			
			Tracer.trace("Highlighted.Highlight", "stringToHighlight='" + stringToHighlight + "', text='" + text + "'");
			string withHighlights = text;
			string replaceBlanksPattern = @"\s+";
			// Regex characters in the term, such as the + of "C++", are matched as they are; only
			// blanks and the * wildcard keep a meaning.
			stringToHighlight = System.Text.RegularExpressions.Regex.Replace(stringToHighlight, @"[^\s*]+", word => System.Text.RegularExpressions.Regex.Escape(word.Value));
			// Each whitespace run in the term matches any run of non-word characters or tags, so
			// "new york" also matches "new, york".
			string replaceBlanksWith = @"(\W|" + this.openingTag + "|" + this.closingTag + ")+";
			string stringToHighlightWithMixOfBlanks = System.Text.RegularExpressions.Regex.Replace(stringToHighlight, replaceBlanksPattern, replaceBlanksWith);
			
			if (this.allowWildCards) {
				// With wildcards on, each * matches zero or more word characters, so "trans*"
				// finds "translation".
				stringToHighlightWithMixOfBlanks = System.Text.RegularExpressions.Regex.Replace(stringToHighlightWithMixOfBlanks, @"\*", @"\w*");
			}
			// The leading \b makes matches start at a word boundary only, and case is ignored.
			withHighlights = System.Text.RegularExpressions.Regex.Replace(
				withHighlights, 
				@"\b" + stringToHighlightWithMixOfBlanks, 
				match => {  
					var result = match.ToString();
					return this.openingTag + result + this.closingTag;
				}, 
				RegexOptions.IgnoreCase);
			
			//make sure that punctuation and other non-alphabetic chars are highlighted with the word that precedes them on both sides:
			//pre-punctuation on the right side:
			withHighlights = System.Text.RegularExpressions.Regex.Replace(withHighlights, @"(" + @"</b>" + @")([A-Za-zzáàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ]+)",  "$2$1");
			//post-punctuation on the left side:
			withHighlights = System.Text.RegularExpressions.Regex.Replace(withHighlights, @"([A-Za-záàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ]+)("+ @"<b>" + @")", "$2$1");
			
			Tracer.trace("Highlighted.Highlight", "Before removing overlapping highlights, withHighlights='" + withHighlights + "'");
			return ConsolidateOverlappingHighlights(withHighlights);
		}

		public string ConsolidateOverlappingHighlights(string text)
		{
			string consolidated = "";
			string pattern = "(" + this.openingTag + "|" + this.closingTag + ")";
			// Splitting on a capturing group keeps the tags as separate elements, so the loop can
			// track nesting.
			var split_by_tags = System.Text.RegularExpressions.Regex.Split(text, pattern);
			// open is the nesting depth. Only the outermost tags are kept, so <b>a<b>b</b>c</b>
			// becomes <b>abc</b>.
			int open = 0;
			
			foreach (var component in split_by_tags) {
				
				if (component.Equals(this.openingTag)) {
					if (open == 0) {
						consolidated += component;
					}
					open += 1;
				} else if (component.Equals(this.closingTag)) {
					if (open == 1) { //inject back the closing tag
						consolidated += component;
					}
					open -= 1;
				} else {
					consolidated += component;
				}
			}
			
			
			// we should also remove the &lt;/span&gt;&lt;span class="highlight1"&gt; regardless of the case:
			var closing_followed_by_opening_tags = this.closingTag + @"(\W*)" + this.openingTag;
			// Marks separated only by non-word characters merge into one: the tags are dropped and
			// the characters between them are kept.
			consolidated = System.Text.RegularExpressions.Regex.Replace(consolidated, closing_followed_by_opening_tags, 
				match => {  
					return match.Groups[1].Value;
				}, 
				RegexOptions.IgnoreCase);
			
			return consolidated;
		}
		public string RemoveHighlights(string textWithHighlights)
		{
			// Removes every tag occurrence, including any that were already in the input text.
			return textWithHighlights.Replace(this.openingTag, "").Replace(this.closingTag, "");
		}
		
	}
}
