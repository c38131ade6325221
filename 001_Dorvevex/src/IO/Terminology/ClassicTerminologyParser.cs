using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Dorvevex.IO.Terminology {
	/// <summary>
	/// Class containing methods and utilities for the treatment and analyss of legacy/classic LogiTerm terminology files.
	/// </summary>
	public static class ClassicTerminologyParser {
		/// <summary>
		/// Reads the whole file into memory and accepts any field code of 1 to 30 letters,
		/// underscores or at signs.
		/// </summary>
		private static IReadOnlyList<ClassicTerminologyRecord> GetRecordsFromTextFile(string path) {
			return GetRecords(File.ReadAllText(path), new string[1] { "[A-Za-z_@]{1,30}" });
		}
		/// <summary>
		/// return the chunk of text passed in as a list of <see cref="ClassicTerminologyRecord"/>s
		/// </summary>
		/// <param name="data">the formatted text string to parse</param>
		/// <param name="schemaFieldCodes">field code patterns recognized as record fields</param>
		/// <returns><see cref="ClassicTerminologyRecord"/>s found in <paramref name="data"/></returns>
		public static IReadOnlyList<ClassicTerminologyRecord> GetRecords(string data, string[] schemaFieldCodes) {
			var records = new List<ClassicTerminologyRecord>();
			var rec = new ClassicTerminologyRecord();
			// Each match is either a field tag or the record terminator "[~]"; a field's value is
			// the text between its tag and the next match, whatever that match is.
			MatchCollection mc = Regex.Matches(data, @"\[(" + GetFieldsExp(schemaFieldCodes) + @"|~)\]", RegexOptions.IgnoreCase);
			// i holds the index of the last match, so j == i means a field tag has no following
			// match to end its value.
			for(int i = mc.Count - 1, j = 0; j <= i; j++) {
				if(mc[j].Groups[1].Value != "~") {
					if(j == i) {
						throw new TerminologyParsingException("The end of the terminology document was reached before the end of the last record. Make sure the final record ends with a record termination symbol (\"[~]\") and try re-indexing the document.");
					}
					int fieldValueStart = mc[j].Groups[0].Index + mc[j].Groups[0].Length;
					int fieldValueLen = mc[j + 1].Groups[0].Index - fieldValueStart;
					string fieldValue = data.Substring(fieldValueStart, fieldValueLen).Trim();
					// Field codes are lowercased invariantly so that lookups do not depend on the
					// tag's case or the current culture; a repeated code within one record keeps
					// the last value.
					rec[mc[j].Groups[1].Value.ToLower(System.Globalization.CultureInfo.InvariantCulture)] = fieldValue;
				} else {
					// The record is added only on "[~]", so text after the final terminator never
					// forms a record, and an empty input yields an empty list.
					records.Add(rec);
					rec = new ClassicTerminologyRecord();
				}
			}
			return records;
		}
		/// <summary>
		/// Joins the patterns with '|' for the alternation in GetRecords; fields[0] is appended
		/// twice, which only repeats an alternative, and an empty array throws on fields[0].
		/// </summary>
		private static string GetFieldsExp(string[] fields) {
			var sb = new StringBuilder(fields[0]);
			for(int i = 0; i < fields.Length; i++) {
				sb.Append('|');
				sb.Append(fields[i]);
			}
			return sb.ToString();
		}
		/// <summary>
		/// return <see cref="ClassicTerminologyRecord"/>s from file pointed to in <paramref name="path"/> entered by user using those fields
		/// </summary>
		/// <param name="path">terminology file to parse</param>
		/// <param name="qryFlds">fields to return</param>
		/// <param name="fltFld">field to use in filtering on record retrieval</param>
		/// <param name="fltVals">actual values to filter by on <paramref name="fltFld"/></param>
		/// <returns>collection of  <see cref="ClassicTerminologyRecord"/>s</returns>
		public static IEnumerable<ClassicTerminologyRecord> GetFliteredRecordsFromTextFile(string path, string[] qryFlds, string fltFld, string[] fltVals) {
			return Filter(GetRecordsFromTextFile(path), qryFlds, fltFld, fltVals);
		}
		private static IEnumerable<ClassicTerminologyRecord> Filter(IEnumerable<ClassicTerminologyRecord> records, string[] qryFlds, string fltFld, string[] fltVals) {
			// Filtering applies only when a filter field and at least one value are given; a
			// record passes if the qualifier-stripped field contains any value, compared by
			// ordinal case-sensitive substring.
			if(fltFld.Length > 0 && fltVals.Length != 0) {
				return (from rec in records
						where fltVals.Any(f => StripQualifier(rec[fltFld]).Contains(f))
						select SelectFields(rec, qryFlds));
			}
			return (from rec in records
					select SelectFields(rec, qryFlds));
		}
		/// <summary>
		/// The result has exactly the requested fields in request order, with missing ones as empty
		/// strings, so every exported row lines up with the header.
		/// </summary>
		private static ClassicTerminologyRecord SelectFields(ClassicTerminologyRecord rec, string[] qryFlds) {
			var result = new ClassicTerminologyRecord();
			foreach(string field in qryFlds) {
				if(rec.ContainsField(field)) {
					result[field] = rec[field];
				} else {
					result[field] = string.Empty;
				}
			}
			return result;
		}
		/// <summary>
		/// output the passed in records collection in tab format presently for the fields passed in
		/// </summary>
		/// <param name="records"><see cref="ClassicTerminologyRecord"/>s to output</param>
		/// <param name="sFichSortie">file to output the records in</param>
		/// <param name="sChampsVoulus">fields to output</param>
		public static void OutputAsTab(IEnumerable<ClassicTerminologyRecord> records, string sFichSortie, string sChampsVoulus) {
			StreamWriter sw = null;
			try {
				sw = new StreamWriter(sFichSortie, false, Encoding.UTF8);
				// The header comes from the '|'-separated field list, so it matches the rows only
				// when that list names the same fields in the same order as the records.
				sw.WriteLine(sChampsVoulus.Replace('|', '\t'));
				foreach(var rec in records) {
					var sb = new StringBuilder();
					foreach(var field in rec.Fields) {
						// Tabs and line breaks inside values are replaced by markers so that each
						// record stays on one line with one column per field; "\r\n" is replaced
						// before "\n" so a CRLF gives a single marker.
						sb.Append(rec[field].Replace("\t", "<TAB>").Replace("\r\n", "<CR>").Replace("\n", "<CR>") + "\t");
					}
					// Drops the trailing tab; a record with no fields would make this throw on an
					// empty builder.
					sb.Remove(sb.Length - 1, 1);
					sw.WriteLine(sb.ToString());
				}
			} finally {
				if(sw != null) {
					sw.Close();
				}
			}
		}
		/// <summary>
		/// output the passed in records in XML format to the file specified.
		/// </summary>
		/// <param name="records"><see cref="ClassicTerminologyRecord"/>s to output</param>
		/// <param name="sFichSortie">file to output the records in</param>
		public static void OutputAsXml(IEnumerable<ClassicTerminologyRecord> records, string sFichSortie) {
			StreamWriter sw = null;
			try {
				sw = new StreamWriter(sFichSortie, false, Encoding.UTF8);
				sw.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
				sw.WriteLine("<records>");
				foreach(var rec in records) {
					sw.WriteLine("  <record>");
					foreach(var field in rec.Fields) {
						if(rec[field].Length > 0) {
							// A "]]>" inside the value would end the CDATA section, so it is split
							// across two sections.
							sw.WriteLine("    <" + System.Xml.XmlConvert.EncodeName(field) + "><![CDATA[" + rec[field].Replace("]]>", "]]]]><![CDATA[>") + "]]></" + System.Xml.XmlConvert.EncodeName(field) + ">");
						} else {
							sw.WriteLine("    <" + System.Xml.XmlConvert.EncodeName(field) + " />");
						}
					}
					sw.WriteLine("  </record>");
				}
				sw.WriteLine("</records>");
			} finally {
				if(sw != null) {
					sw.Close();
				}
			}
		}
		/// <summary>
		/// output the <see cref="ClassicTerminologyRecord"/>s present in the collection passed in to the file passed in along with the fields passed in.
		/// </summary>
		/// <param name="records"><see cref="ClassicTerminologyRecord"/>s to output</param>
		/// <param name="sFichSortie">file to output the records in</param>
		/// <param name="sChampsVoulus">fields to output</param>
		public static void OutputAsHtml(IEnumerable<ClassicTerminologyRecord> records, string sFichSortie, string sChampsVoulus) {
			StreamWriter sw = null;
			try {
				sw = new StreamWriter(sFichSortie);
				sw.WriteLine("<html>");
				sw.WriteLine("<head>");
				sw.WriteLine("<title>" + WebUtility.HtmlEncode(Path.GetFileNameWithoutExtension(sFichSortie)) + "</title>");
				sw.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">");
				sw.WriteLine("</head>");
				sw.WriteLine("<body style=\"font-family: Verdana, Arial, sans-serif;\"><style type=\"text/css\">td { font-size: 9pt; }</style><table width=\"100%\">");
				sw.WriteLine("<tr>");
				string[] vchamps = sChampsVoulus.Split('|');
				// Integer division shares the width equally; for example 3 fields give 33% each,
				// and an empty field list is not possible because Split always returns at least
				// one element.
				int ncol = 100 / vchamps.GetLength(0);
				for(int i = 0; i <= vchamps.GetUpperBound(0); i++) {
					sw.WriteLine("<td width=\"" + ncol.ToString() + "%\" style=\"background-color: #cccccc; padding: 5px;\"><strong>" + WebUtility.HtmlEncode(vchamps[i]) + "</strong></td>");
				}
				sw.WriteLine("</tr>");
				foreach(var rec in records) {
					sw.WriteLine("<tr>");
					foreach(var field in rec.Fields) {
						sw.WriteLine("<td style=\"padding: 5px;\">" + WebUtility.HtmlEncode(rec[field]) + "</td>");
					}
					sw.WriteLine("</tr>");
				}
				sw.WriteLine("</table></body>");
				sw.WriteLine("</html>");
			} finally {
				if(sw != null) {
					sw.Close();
				}
			}
		}
		/// <summary>
		/// Converts file to new terminology using the args values passed in.
		/// </summary>
		/// <param name="inFile">Terminology file to convert.</param>
		/// <param name="outFile">Converted output file.</param>
		/// <param name="argVals">List of values of fields to convert.</param>
		/// <returns>String representing the success or failure of the conversion.</returns>
		public static string Logi513_TabToTermino(string inFile, string outFile, string argVals) {
			// Keys are sorted ordinally, so output fields follow the key order rather than the
			// column order of the input file.
			SortedDictionary<string, FieldConfig> FieldData = ParseArgVals(argVals);
			StreamReader sr = null;
			StreamWriter sw = null;
			try {
				sr = new StreamReader(inFile);
				sw = new StreamWriter(outFile);
				while(sr.Peek() != -1) {
					string sLine = sr.ReadLine();
					if(sLine.Length > 0) {
						// Trailing tabs are trimmed first, so empty trailing columns become
						// missing columns and read as empty values.
						string[] vLine = sLine.TrimEnd('\t').Split('\t');
						string sPrevField = string.Empty;
						var sbResult = new StringBuilder();
						foreach(string key in FieldData.Keys) {
							FieldConfig fc = FieldData[key];
							// Consecutive configs with the same name add to one field tag instead
							// of opening a new one; for this, keys of the same field have to sort
							// next to each other.
							if(fc.Name != sPrevField) {
								sbResult.AppendLine();
								sbResult.Append('[');
								sbResult.Append(fc.Name);
								sbResult.Append("] ");
								sbResult.Append('\t');
							}
							// A column index past the end of the line gives an empty value; "[!r]"
							// becomes a line break followed by a tab.
							string sValue = vLine.Length > fc.LineOrdinal ? vLine[fc.LineOrdinal].Replace("[!r]", "\r\n\t") : string.Empty;
							// Every "+" in the template is replaced by the column value.
							sbResult.Append(fc.Template.Replace("+", sValue));
							sPrevField = fc.Name;
						}
						sbResult.AppendLine();
						sbResult.AppendLine("[~]");
						sbResult.AppendLine();
						sw.Write(sbResult.ToString());
					}
				}
			} finally {
				if(sr != null) {
					sr.Close();
				}
				if(sw != null) {
					sw.Close();
				}
			}
			return "OK";
		}
		/// <summary>
		/// The format is entries separated by '^', each as name`key`template; a single trailing '^'
		/// is ignored, and an empty string throws on the last character check.
		/// </summary>
		private static SortedDictionary<string, FieldConfig> ParseArgVals(string argVals) {
			var fieldData = new SortedDictionary<string, FieldConfig>();
			if(argVals[argVals.Length - 1] == '^') {
				argVals = argVals.Substring(0, argVals.Length - 1);
			}
			string[] sArgs = argVals.Split('^');
			for(int i = 0; i < sArgs.Length; i++) {
				string[] sArg = sArgs[i].Split('`');
				string key = sArg[1];
				// An entry with an empty key is skipped, but i still counts it, so LineOrdinal
				// stays equal to the entry's position, which is its input column.
				if(key.Length > 0) {
					fieldData[key] = new FieldConfig(sArg[0], sArg[2], i);
				}
			}
			return fieldData;
		}
		private struct FieldConfig {
			public readonly string Name;
			public readonly string Template;
			public readonly int LineOrdinal;
			public FieldConfig(string name, string template, int ordinal) {
				Name = name;
				Template = template;
				LineOrdinal = ordinal;
			}
		}
		/// <summary>
		/// Keeps only the text before the first '(' and trims it; for example "term (n.)" gives
		/// "term".
		/// </summary>
		internal static string StripQualifier(string value) {
			int pos = value.IndexOf('(');
			if(pos != -1) {
				value = value.Substring(0, pos);
			}
			return value.Trim();
		}
	}
}
