namespace Dorvevex.Globalization
	{
	/// <summary>
	/// Writing system of a language, as coded in the script field of reflang.txt.
	/// </summary>
	internal enum Script
		{
		Latin,
		Greek,
		Cyrillic,
		Arabic,
		Hebrew,
		Syllabics,
		CJK,
		Other
		}
	}
