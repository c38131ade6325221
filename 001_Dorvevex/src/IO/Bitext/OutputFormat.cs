namespace Dorvevex.IO.Bitext {
	/// <summary>
	/// Bitext file formats. The other names are those that older callers use for the same formats.
	/// </summary>
	public enum OutputFormat {
		/// <summary>HTML table of "[LANG] text" cells.</summary>
		Htm,
		Single = Htm,
		HTM_BILINGUAL = Htm,
		/// <summary>XML bitext.</summary>
		Xml,
		XmlBitext = Xml,
		TBX = Xml,
		/// <summary>TMX 1.4.</summary>
		Tmx,
		Tmx14 = Tmx,
		TBX_BILINGUAL = Tmx,
		/// <summary>Plain text, one "source TAB target" line a segment.</summary>
		Tab,
		TABBED = Tab,
		Lf = Tab
	}
}
