/*
 * Writes aligned source and target segments to a file as an XML bitext document. With _v13 set,
 * the document is also an XHTML page with an embedded style sheet, so a browser can show source
 * and target side by side. Create opens the file and stacks a FileStream, a StreamWriter and an
 * XmlWriter on its handle, then Init writes the whole header and leaves the segments element open.
 * Each WriteSegment call appends one seg element, and Close writes the footer that closes segments
 * and bitext before closing the writers. Header data comes from the Meta dictionary, and keys
 * prefixed srcProp- or tgtProp- also become elements that the style sheet hides.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Dorvevex.Globalization;
using Dorvevex.IO.ZetaLongPaths;
using Dorvevex.IO.ZetaLongPaths.Native;


namespace Dorvevex.IO.Bitext
{
	/// <summary>
	/// BitextWriter derived class for writting in the XmlBitext format.
	/// </summary>
	internal class XmlBitextWriter : BitextWriter
	{
		private string _generator;
		/// <summary>
		/// The en-us format is built with user overrides off, so the fallback datebtx text does not
		/// depend on the machine's culture or its customized settings.
		/// </summary>
		private readonly DateTimeFormatInfo _defaultDTFormat = new System.Globalization.CultureInfo("en-us", false).DateTimeFormat;

		// when true, output is xhtml compatible so the bitext file can be viewed in a browser
		private bool _v13 = true;

		/// <summary>
		/// Create an instance with associated file and assign it to the Writer property.
		/// </summary>
		/// <param name="filePath">The file name.</param>
		/// <param name="srcLang">Language of the source document.</param>
		/// <param name="tgtLang">Language of the target document.</param>
		/// <param name="meta">Key/value pairs with the info for the bitext file meta</param>
		/// <returns>A new instance of BitextWriter.</returns>
		public static XmlBitextWriter Create(string filePath, Language srcLang, Language tgtLang, Dictionary<string, string> meta)
		{
			XmlBitextWriter bitextWriter = null;

			// If any step throws, the partly built writer is disposed, along with whichever of its
			// writer, stream and handle were already assigned, and the exception is rethrown, so a
			// failed create does not keep the file open.
			try
			{
				bitextWriter = new XmlBitextWriter(srcLang, tgtLang, meta);
				// CreateAlways makes a new file or truncates an existing one. Sharing is limited
				// to reading, so other processes can read the file but not write to it while the
				// bitext is produced.
				bitextWriter.Handle = ZlpIOHelper.CreateFileHandle(filePath, CreationDisposition.CreateAlways,
					Dorvevex.IO.ZetaLongPaths.Native.FileAccess.GenericWrite, Dorvevex.IO.ZetaLongPaths.Native.FileShare.Read);
				bitextWriter.Stream = new FileStream(bitextWriter.Handle, System.IO.FileAccess.Write);
				bitextWriter.Writer = new StreamWriter(bitextWriter.Stream);
				// DocTitle is only the file name without its directory, and the header uses it for
				// its title elements.
				bitextWriter.DocTitle = Path.GetFileName(filePath);

				// Perform initialization
				bitextWriter.Init();
			}
			catch
			{
				if (bitextWriter != null)
				{
					bitextWriter.Dispose();
					if (bitextWriter.Writer != null)
						bitextWriter.Writer.Dispose();
					if (bitextWriter.Stream != null)
						bitextWriter.Stream.Dispose();
					if (bitextWriter.Handle != null)
						bitextWriter.Handle.Dispose();
				}
				throw;
			}
			return bitextWriter;
		}

		private XmlBitextWriter(Language srcLang, Language tgtLang, Dictionary<string, string> meta)
			: base(srcLang, tgtLang, meta)
		{ }

		/// <summary>
		/// Created in Init and used by every write method, so nothing may be written before Init
		/// has run.
		/// </summary>
		private XmlWriter _xWriter;
		/// <summary>
		/// Numbers segments in the order WriteSegment is called. Because of the post-increment, the
		/// first segment gets id 0 and the second gets 1.
		/// </summary>
		private int segCounter;

		//Initialize the bitext file
		private void Init()
		{
			this._generator = _callingAssembly.Name + " " + new Version(_callingAssembly.Version.Major,
				_callingAssembly.Version.Minor,
				_callingAssembly.Version.Build,
				Assembly.GetExecutingAssembly().GetName().Version.Revision);

			var settings = new XmlWriterSettings();
			settings.Indent = true;
			// Indenting with an empty indent string puts each element on its own line without
			// leading spaces.
			settings.IndentChars = "";
			// With character checking off, the writer passes characters that are invalid in XML
			// through instead of throwing, so segment text is written as it is.
			settings.CheckCharacters = false;
			this._xWriter = XmlWriter.Create(this.Writer, settings);

			// The header must be complete before any WriteSegment call, since segments go inside
			// the segments element it leaves open.
			this.WriteHeader();
		}

		protected sealed override void WriteHeader()
		{
			// Both lookups run before anything is written, so the same dictionaries feed both the
			// style sheet and the metadata elements.
			Dictionary<string, string> srcProps = this.ExtractPrefixed("srcProp-");
			Dictionary<string, string> tgtProps = this.ExtractPrefixed("tgtProp-");

			this._xWriter.WriteStartDocument();
			if (_v13)
			{
				this._xWriter.WriteDocType("html", null, null, null);//must be after start document & before root element
				this._xWriter.WriteStartElement("html", "http://www.w3.org/1999/xhtml");
				this._xWriter.WriteAttributeString("xmlns", "http://www.w3.org/1999/xhtml");
				this._xWriter.WriteAttributeString("lang", "en");
				this._xWriter.WriteAttributeString("xml", "lang", null, "en");
				this._xWriter.WriteStartElement("head");
				this._xWriter.WriteStartElement("meta"); // This overrides default ISO-8859-1
				this._xWriter.WriteAttributeString("charset", "UTF-8");
				this._xWriter.WriteEndElement();
				this._xWriter.WriteStartElement("style");
				this._xWriter.WriteString(GetStyle(srcProps, tgtProps));//immediate processing style
				this._xWriter.WriteEndElement();
				this._xWriter.WriteElementString("title", DocTitle);
				this._xWriter.WriteEndElement();//head
				this._xWriter.WriteStartElement("body");
			}
			else
			{
				// Processing instruction content is written raw, so an ampersand in the title is
				// escaped by hand to keep the href pseudo-attribute well formed.
				this._xWriter.WriteProcessingInstruction("xml-stylesheet", "href=\"" + DocTitle.Replace("&", "&amp;") + "#style\" type=\"text/css\"");
			}
			this._xWriter.WriteStartElement("bitext");

			if (_v13)
			{
				this._xWriter.WriteAttributeString("version", "1.3");
				this._xWriter.WriteElementString("title", DocTitle);
				this._xWriter.WriteStartElement("bitext-meta");
				WriteMeta(srcProps, tgtProps);
			}
			else
			{
				this._xWriter.WriteAttributeString("version", "1.2");
				this._xWriter.WriteStartElement("st");
				this._xWriter.WriteAttributeString("id", "style");
				this._xWriter.WriteString(GetStyle(srcProps, tgtProps));//place at top as a CSS
				this._xWriter.WriteEndElement();//st
			}

			this._xWriter.WriteStartElement("meta");
			this._xWriter.WriteElementString("title", DocTitle);
			WriteMeta(srcProps, tgtProps);
			this._xWriter.WriteEndElement();//meta
			if (_v13)
			{
				this._xWriter.WriteEndElement();//bitext-meta
			}
			// Left open on purpose; WriteFooter closes it together with bitext.
			this._xWriter.WriteStartElement("segments");
		}

		private void WriteMeta(Dictionary<string, string> srcProps, Dictionary<string, string> tgtProps)
		{
			this._xWriter.WriteStartElement("generator");
			this._xWriter.WriteString(this._generator);
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("segmrules");
			// Each of these fields passes an empty string as the fallback to GetMetaInfo, and the
			// element itself is always written.
			this._xWriter.WriteString(this.GetMetaInfo("segmrules", ""));
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("globalscore");
			this._xWriter.WriteString(this.GetMetaInfo("globalscore", ""));
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("filtering");
			this._xWriter.WriteString(this.GetMetaInfo("filtering", ""));
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("langsrc");
			this._xWriter.WriteString(this.SrcLang.CultureName);
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("langtgt");
			this._xWriter.WriteString(this.TgtLang.CultureName);
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("titlesrc");
			this._xWriter.WriteString(this.GetMetaInfo("titlesrc", ""));
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("titletgt");
			this._xWriter.WriteString(this.GetMetaInfo("titletgt", ""));
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("namesrc");
			this._xWriter.WriteString(this.GetMetaInfo("namesrc", ""));
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("nametgt");
			this._xWriter.WriteString(this.GetMetaInfo("nametgt", ""));
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("datesrc");
			this._xWriter.WriteString(this.GetMetaInfo("datesrc", ""));
			this._xWriter.WriteEndElement();

			this._xWriter.WriteStartElement("datetgt");
			this._xWriter.WriteString(this.GetMetaInfo("datetgt", ""));
			this._xWriter.WriteEndElement();

			// A caller-supplied datebtx is used as given. Otherwise the current local time is
			// formatted with the en-us general pattern held in _defaultDTFormat.
			if (this.Meta.ContainsKey("datebtx"))
			{
				this._xWriter.WriteStartElement("datebtx");
				this._xWriter.WriteString(this.Meta["datebtx"]);
				this._xWriter.WriteEndElement();
			}
			else
			{
				this._xWriter.WriteStartElement("datebtx");
				this._xWriter.WriteString(DateTime.Now.ToString(this._defaultDTFormat));
				this._xWriter.WriteEndElement();
			}
			//Profile data 
			foreach (KeyValuePair<string, string> p in srcProps)
			{
				// Keys keep their srcProp- or tgtProp- prefix and become element names, and
				// GetPropStyle hides these same names in the style sheet.
				this._xWriter.WriteStartElement(p.Key);
				this._xWriter.WriteString(p.Value);
				this._xWriter.WriteEndElement();
			}
			foreach (KeyValuePair<string, string> p in tgtProps)
			{
				this._xWriter.WriteStartElement(p.Key);
				this._xWriter.WriteString(p.Value);
				this._xWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Matching is ordinal and therefore case-sensitive, and the returned keys are the full
		/// keys with the prefix included.
		/// </summary>
		private Dictionary<string, string> ExtractPrefixed(string prefix)
		{
			var props = new Dictionary<string, string>();
			const StringComparison comp = StringComparison.Ordinal;
			foreach (var kv in this.Meta)
				if (kv.Key.StartsWith(prefix, comp))
					props.Add(kv.Key, kv.Value);
			return props;
		}

		private static string GetPropStyle(Dictionary<string, string> props)
		{
			var style = new StringBuilder();
			var count = 0;
			foreach (var prop in props.Keys)
			{
				style.Append(prop);
				// The separator goes only between names, so keys srcProp-a and srcProp-b give
				// "srcProp-a, srcProp-b { display: none; }". GetStyle calls this only for a
				// non-empty dictionary; an empty one would produce a rule with no selector.
				if (++count < props.Count)
					style.Append(", ");
			}
			style.Append(" { display: none; }");

			return style.ToString();
		}

		// Build the default style sheet of the bitext
		private string GetStyle(Dictionary<string, string> srcProps, Dictionary<string, string> tgtProps)
		{
			var style = new StringBuilder();
			style.AppendLine();
			style.AppendLine("* {box-sizing:border-box}");
			style.AppendLine("body {margin:0}");
			style.AppendLine("bitext {font-family:Arial,sans-serif}");
			style.AppendLine("title {display:block;font-size:10pt;font-weight:bold;text-align:center;color:#fff;background-color:#0082b8;padding:5px}");
			style.AppendLine("bitext-meta {display:none}");
			style.AppendLine("segments {display:block;margin:0 5px;font-size:10pt}");
			if (srcProps.Count > 0)
				style.AppendLine(GetPropStyle(srcProps));
			if (tgtProps.Count > 0)
				style.AppendLine(GetPropStyle(tgtProps));
			style.AppendLine("seg {display:flex;justify-content:space-between;margin:0;padding:0}");
			style.AppendLine("src,tgt {width:calc(50% - 10px);margin:0;padding:6px;vertical-align:middle;border-top:1px solid #ddd;overflow:auto}");
			// Removes the top border from the first row so the list does not start with a line.
			style.AppendLine("seg:first-of-type src, seg:first-of-type tgt {border-top:0}");

			style.AppendLine("b,B {font-weight:bold}");
			style.AppendLine("i,I {font-style:italic}");
			style.AppendLine("u,U {text-decoration:underline}");

			return style.ToString();
		}

		/// <summary>
		/// Write a segment and its attributes in the file.
		/// </summary>
		/// <param name="seg">The segment to write.</param>
		public override void WriteSegment(SegmentBase seg)
		{
			this._xWriter.WriteStartElement("seg");
			// The id is written before the segment's own attributes, since every attribute must
			// come before any child content of seg.
			this._xWriter.WriteAttributeString("id", this.segCounter++.ToString());
			foreach (string name in seg.Attributes)
			{
				// A name with several values is written as a single attribute holding the joined
				// value.
				string value = seg.Attributes.GetJoinedAttribute(name);
				this._xWriter.WriteAttributeString(name, value);
			}

			this._xWriter.WriteStartElement("src");
			foreach (string name in seg.SrcValueAttributes.Keys)
			{
				this._xWriter.WriteAttributeString(name, seg.SrcValueAttributes[name]);
			}
			// The attributes of src are written first, because XmlWriter does not accept
			// attributes once element content has started.
			WriteXmlSegData(this._xWriter, seg.SrcText, seg.SrcCodeInserts);
			this._xWriter.WriteEndElement(); // src

			this._xWriter.WriteStartElement("tgt");
			foreach (string name in seg.TgtValueAttributes.Keys)
			{
				this._xWriter.WriteAttributeString(name, seg.TgtValueAttributes[name]);
			}
			WriteXmlSegData(this._xWriter, seg.TgtText, seg.TgtCodeInserts);
			this._xWriter.WriteEndElement(); // tgt

			this._xWriter.WriteEndElement(); // seg
		}

		protected override void WriteFooter()
		{
			this._xWriter.WriteEndElement(); // Segments
			this._xWriter.WriteEndElement(); // Bitext
		}

		/// <summary>
		/// Close the writer and free resources
		/// </summary>
		public override void Close()
		{
			// The footer must be written before the XmlWriter is closed. The XmlWriter is then
			// closed before the underlying writer so that its buffered output reaches the stream.
			this.WriteFooter();
			this._xWriter.Close();
			this.Writer.Close();
		}
	}
}
