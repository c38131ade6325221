/*
 * Parses lines of a lexicon data file into three-string records by splitting at the first two
 * tabs. It also loads every parsable line of a file into a new list or an existing collection.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dorvevex.LogiTrans2.Terminology
{
	internal class LexItem
	{
		public string Item1 { get; private set; }

		public string Item2 { get; private set; }

		public string Item3 { get; private set; }

		public LexItem(string item1, string item2, string item3)
		{
			this.Item1 = item1;
			this.Item2 = item2;
			this.Item3 = item3;
		}

		/// <summary>
		/// Example: "a\tb\tc\td" gives "a", "b" and "c\td", since the third item keeps any further
		/// tabs. A line with fewer than two tabs gives null.
		/// </summary>
		public static LexItem FromPerlOutputLine(string line)
		{
			var item1 = String.Empty;
			var item2 = String.Empty;
			var item3 = String.Empty;
			int tabPos = 0;
			int pos = line.IndexOf('\t', tabPos);
			if (pos != -1)
			{
				item1 = line.Substring(tabPos, pos - tabPos);
				tabPos = pos + 1;
				pos = line.IndexOf('\t', tabPos);
				if (pos != -1)
				{
					item2 = line.Substring(tabPos, pos - tabPos);
					tabPos = pos + 1;
					item3 = line.Substring(tabPos);
					return new LexItem(item1, item2, item3);
				}
			}
			return null;
		}

		public static ICollection<LexItem> GetLexItems(string lexDataFilePath)
		{
			var items = new List<LexItem>();
			AppendLexItems(items, lexDataFilePath);
			return items;
		}

		/// <summary>
		/// Items are appended to whatever the collection already holds. The finally block closes
		/// the reader even when reading fails, and the exception still propagates.
		/// </summary>
		public static void AppendLexItems(ICollection<LexItem> items, string lexDataFilePath)
		{
			StreamReader reader = null;
			try
			{
				reader = new StreamReader(lexDataFilePath);
				while (reader.Peek() != -1)
				{
					var line = reader.ReadLine();
					var item = LexItem.FromPerlOutputLine(line);
					if (item != null)
						items.Add(item);
				}
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}
	}
}
