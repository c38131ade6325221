using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Dorvevex.Globalization;
using Dorvevex.IO.ZetaLongPaths;
using Dorvevex.IO.ZetaLongPaths.Native;

namespace Dorvevex.IO.Bitext
{
	/// <summary>
	/// Bitext writer for the TMX format v1.4b
	/// </summary>
	internal class TmxBitextWriter : BitextWriter
	{
		/// <summary>
		/// Empty unless the matching language is right-to-left; Init fills them before the header
		/// is written, and WriteSegment writes them just inside each seg.
		/// </summary>
		private string _srcLtrStart = string.Empty;
		private string _tgtLtrStart = string.Empty;
		private string _srcLtrStop = string.Empty;
		private string _tgtLtrStop = string.Empty;
		private XmlWriter _xWriter;
		private readonly ICollection<string> _docNotes;
		// Property name/value pairs to write to the tmx header
		private readonly DocumentPropertyCollection _docProps;

		/// <summary>
		/// Create an instance with associated file and assign it to the Writer property.
		/// </summary>
		/// <param name="filePath">The file name.</param>
		/// <param name="srcLang">Language of the source document.</param>
		/// <param name="tgtLang">Language of the target document.</param>
		/// <param name="attributes">Key/value pairs of attributes for the file.</param>
		/// <param name="notes">The notes to add to the header file</param>
		/// <param name="properties">Property name/value pairs to write to the tmx header</param>
		/// <returns>A new instance of BitextWriter.</returns>
		public static TmxBitextWriter Create(string filePath, Language srcLang, Language tgtLang, Dictionary<string, string> attributes, ICollection<string> notes, DocumentPropertyCollection properties)
		{
			TmxBitextWriter bitextWriter = null;
			try
			{
				bitextWriter = new TmxBitextWriter(srcLang, tgtLang, attributes, notes, properties);
				// CreateAlways truncates an existing file; sharing Read lets other processes read
				// it while it is being written.
				bitextWriter.Handle = ZlpIOHelper.CreateFileHandle(filePath,
					CreationDisposition.CreateAlways, Dorvevex.IO.ZetaLongPaths.Native.FileAccess.GenericWrite, Dorvevex.IO.ZetaLongPaths.Native.FileShare.Read);
				bitextWriter.Stream = new FileStream(bitextWriter.Handle, System.IO.FileAccess.Write);
				bitextWriter.Writer = new StreamWriter(bitextWriter.Stream);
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

		private TmxBitextWriter(Language srcLang, Language tgtLang, Dictionary<string, string> attributes, ICollection<string> notes, DocumentPropertyCollection properties)
			: base(srcLang, tgtLang, attributes)
		{
			_docProps = properties;
			_docNotes = notes;
		}

		//Initialize the bitext file
		private void Init()
		{
			if (this.SrcLang.IsRightToLeft)
			{
				// U+202B is RIGHT-TO-LEFT EMBEDDING and U+202C is POP DIRECTIONAL FORMATTING; the
				// pair wraps the whole segment text.
				_srcLtrStart = '\u202b'.ToString();
				_srcLtrStop = '\u202c'.ToString();
			}
			if (this.TgtLang.IsRightToLeft)
			{
				_tgtLtrStart = '\u202b'.ToString();
				_tgtLtrStop = '\u202c'.ToString();
			}

			var settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = "";
			// Indent with empty IndentChars puts elements on their own lines without leading
			// spaces.
			_xWriter = XmlWriter.Create(this.Writer, settings);

			// The header is written at creation, so a writer returned by Create already has an
			// open body element.
			this.WriteHeader();
		}

		protected sealed override void WriteHeader()
		{
			_xWriter.WriteStartDocument();
			_xWriter.WriteStartElement("tmx");
			_xWriter.WriteAttributeString("version", "1.4b");
			_xWriter.WriteStartElement("header");
			_xWriter.WriteAttributeString("creationtool", _callingAssembly.Name);
			_xWriter.WriteAttributeString("creationtoolversion",
				new Version(_callingAssembly.Version.Major,
					_callingAssembly.Version.Minor,
					_callingAssembly.Version.Build,
					Assembly.GetExecutingAssembly().GetName().Version.Revision).ToString());
			_xWriter.WriteAttributeString("segtype", this.GetMetaInfo("segtype", "block"));
			_xWriter.WriteAttributeString("o-tmf", this.GetMetaInfo("o-tmf", "LogiTerm Bitext"));
			_xWriter.WriteAttributeString("adminlang", "en-US");
			// Only the source language goes in the header; each tuv carries its own xml:lang.
			_xWriter.WriteAttributeString("srclang", this.SrcLang.CultureName);
			_xWriter.WriteAttributeString("datatype", "plaintext");

			//Notes
			foreach (string note in _docNotes)
			{
				_xWriter.WriteElementString("note", note);
			}

			// Properties
			foreach (DocumentProperty prop in _docProps)
			{
				this.WriteProperty(prop.Name, prop.Value);
			}
			_xWriter.WriteWhitespace("\n");
			_xWriter.WriteEndElement(); // end writing the header element
			// start writing the body element       
			_xWriter.WriteStartElement("body");
		}

		// Write metadata for the segment
		private void WriteSegmentMeta(SegmentAttributeCollection meta)
		{
			// Attributes, props and notes are buffered first because tu attributes must be written
			// before any child element; XmlWriter rejects an attribute once a child has started.
			Dictionary<string, string> xattrs = new Dictionary<string, string>();
			Dictionary<string, List<string>> props = new Dictionary<string, List<string>>();
			List<string> notes = new List<string>();
			string key;
			foreach (string name in meta)
			{
				IList<string> values = meta[name];
				// Both prefixes are 8 characters long, so "tmxattr-changeid" yields the attribute
				// "changeid".
				if (name.StartsWith("tmxattr-", StringComparison.Ordinal))
				{
					key = name.Substring(8);
					// An empty value list throws here.
					xattrs.Add(key, values[0]); // 0 position in case of multiple value assignment - unlikely ...
				}
				else if (name.StartsWith("tmxprop-", StringComparison.Ordinal))
				{
					key = name.Substring(8);
					key = TmxCharMap.ToTmx(key);
					// Add throws ArgumentException if two names end up with the same key, e.g. a
					// tmxprop- name that ToTmx turns into one already present.
					props.Add(key, new List<string>(values));
				}
				else if (name.StartsWith("tmxnote", StringComparison.Ordinal))
				{
					foreach (string s in values)
					{
						notes.Add(s);
					}
				}
				else
				{
					// Add to props collection
					key = "ltattr-" + name;
					props.Add(key, new List<string>(values));
				}
			}
			foreach (KeyValuePair<string, string> xattr in xattrs)
			{
				this._xWriter.WriteAttributeString(xattr.Key, xattr.Value);
			}
			foreach (KeyValuePair<string, List<string>> propKeyValuePair in props)
			{
				string propName = propKeyValuePair.Key;
				foreach (string propValue in propKeyValuePair.Value)
				{
					this.WriteProperty(propName, propValue);
				}
			}
			foreach (string note in notes)
			{
				this._xWriter.WriteElementString("note", note);
			}
		}

		/// <summary>
		/// Write a segment and its attributes in the file.
		/// </summary>
		/// <param name="seg">The segment to write.</param>
		public override void WriteSegment(SegmentBase seg)
		{
			// WriteSegmentMeta must run right after opening tu, since it writes tu attributes.
			_xWriter.WriteStartElement("tu");
			this.WriteSegmentMeta(seg.Attributes);
			//Source
			_xWriter.WriteStartElement("tuv");
			// The "xml" prefix with a null namespace writes the reserved xml:lang attribute.
			_xWriter.WriteAttributeString("xml", "lang", null, this.SrcLang.CultureName);
			foreach (string attrName in seg.SrcValueAttributes.Keys)
			{
				// Value attributes become prop children and are written before seg.
				WriteProperty(attrName, seg.SrcValueAttributes[attrName]);
			}

			_xWriter.WriteStartElement("seg");
			// The embedding marks go around the data, so the code positions still index the text.
			_xWriter.WriteString(_srcLtrStart);
			WriteXmlSegData(_xWriter, seg.SrcText, seg.SrcCodeInserts);
			_xWriter.WriteString(_srcLtrStop);
			_xWriter.WriteEndElement(); // seg
			_xWriter.WriteEndElement(); // tuv
			//Target
			_xWriter.WriteStartElement("tuv");
			_xWriter.WriteAttributeString("xml", "lang", null, this.TgtLang.CultureName);
			foreach (string attrName in seg.TgtValueAttributes.Keys)
			{
				WriteProperty(attrName, seg.TgtValueAttributes[attrName]);
			}

			_xWriter.WriteStartElement("seg");
			// The embedding marks go around the data, so the code positions still index the text.
			_xWriter.WriteString(_tgtLtrStart);
			WriteXmlSegData(_xWriter, seg.TgtText, seg.TgtCodeInserts);
			_xWriter.WriteString(_tgtLtrStop);
			_xWriter.WriteEndElement(); // seg
			_xWriter.WriteEndElement(); // tuv
			// close tu
			_xWriter.WriteEndElement();
		}

		// Write single property as attribute w/ name and value
		private void WriteProperty(string name, string value)
		{
			// The name goes into the type attribute and the value into element text, so neither
			// has to be a valid XML name.
			this._xWriter.WriteStartElement("prop");
			this._xWriter.WriteAttributeString("type", name);
			this._xWriter.WriteString(value);
			this._xWriter.WriteEndElement();
		}

		protected override void WriteFooter()
		{
			_xWriter.WriteEndElement(); // End writing body element
			_xWriter.WriteEndElement();  // End writing tmx element
		}

		/// <summary>
		/// Close the writer and free resources
		/// </summary>
		public override void Close()
		{
			// The footer is written here, so Close must be called once and no segment may follow
			// it.
			WriteFooter();
			_xWriter.Close();
			// An XmlWriter created over a TextWriter does not close it by default, so the
			// StreamWriter is closed separately after the XmlWriter has flushed.
			Writer.Close();
		}
	}

	/// <summary>
	/// Map between the TMX chars and the LogiTerm "neutral"
	/// </summary>
	internal static class TmxCharMap
	{
		/// <summary>
		/// Replacements are applied in array order; ToTmx undoes Neutralize only for strings that
		/// held none of the neutral characters beforehand.
		/// </summary>
		private static Replacement[] map = new Replacement[]{
			new Replacement(' ', '̶'),
			new Replacement(':', '̤'),
			new Replacement('(', '̘'),
			new Replacement(')', '̙'),
		};

		private struct Replacement
		{
			public readonly char TmxChar;
			public readonly char Neutral;

			public Replacement(char tmxChar, char neutral)
			{
				TmxChar = tmxChar;
				Neutral = neutral;
			}
		}

		/// <summary>
		/// Replace sensible chars from a TMX encoding to a "more" neutral ones.
		/// </summary>
		/// <param name="tmxString">The initial string.</param>
		/// <returns>The neutralized string.</returns>
		public static string Neutralize(string tmxString)
		{
			// A null input throws NullReferenceException on the first Replace.
			string s = tmxString;
			foreach (Replacement r in map)
				s = s.Replace(r.TmxChar, r.Neutral);
			return s;
		}

		/// <summary>
		/// Replace sensible chars from "neutralize" code back to those in a "TMX". 
		/// the neutralized to TMX string
		/// </summary>
		/// <param name="neutralString">The string to replace back</param>
		/// <returns>The string with TmxChars</returns>
		public static string ToTmx(string neutralString)
		{
			string s = neutralString;
			foreach (Replacement r in map)
				s = s.Replace(r.Neutral, r.TmxChar);
			return s;
		}
	}
}
