using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing
{
	/// <summary>
	/// Handles Xliff's parsing, storing and saving methods
	/// </summary>
	public static class XliffParsing
	{
		/// <summary>
		/// Purely parses the xliff file and returns its comprising texts.
		/// </summary>
		/// <param name="inDocPath"></param>
		/// <param name="handleText"></param>
		public static void ParseText(string inDocPath, Action<string> handleText)
		{
			foreach(XliffTransUnit unit in ExtractContent(inDocPath, out Language dumpLang))
			{
				handleText?.Invoke(ProcessUnit(unit).tgtTT.Text);
			}
		}

		/// <summary>
		/// Loads the given path as Xliff and collects the translatable units of its file elements.
		/// </summary>
		/// <param name="inputFile"></param>
		/// <param name="tgtLang"></param>
		/// <returns>The translatable units of every file element.</returns>
		public static List<XliffTransUnit> ExtractContent(string inputFile, out Language tgtLang)
		{
			XmlDocument xDoc = new XmlDocument();
			// Disables external resolution, so DTDs and external entities are not fetched during
			// load.
			xDoc.XmlResolver = null;
			// Keeps a space that stands alone between two inline elements, as in "<g>a</g> <g>b</g>".
			xDoc.PreserveWhitespace = true;
			xDoc.Load(inputFile);
			List<XmlNode> fNodes = new List<XmlNode>();
			List<XliffTransUnit> result = new List<XliffTransUnit>();
			void RecurseNodesRead(XmlNode grpNode, string rootName)
			{
				foreach (XmlNode node in grpNode.ChildNodes)
				{
					if (node.Name == "trans-unit")
					{
						if (node.Attributes["translate"] == null || node.Attributes["translate"].Value == "yes")
							result.Add(XliffTransUnit.FromXliffNode(node, rootName));
					}
					else
						RecurseNodesRead(node, rootName);
				}
			}

			foreach (XmlNode node in xDoc.DocumentElement.ChildNodes)
				if (node.Name == "file")
				{
					fNodes.Add(node);
					// Assumes every file element has an original attribute; the unit id combines
					// it with the trans-unit id.
					RecurseNodesRead(GetBodyNode(node), node.Attributes["original"].Value);
				}
			if (fNodes.Count > 0)
			{
				// Only the first file element decides the target language.
				XmlNode fileNode = fNodes.First();
				if (fileNode.Attributes["target-language"] != null)
					tgtLang = Languages.Ref[fileNode.Attributes["target-language"].Value];
				else
					tgtLang = null;
			}
			else
				throw new Exception("XLIFF document does not contain a 'file' element at its root.");

			return result;
		}

		public static XmlNode GetBodyNode(XmlNode fileNode)
		{
			// Whitespace, comments and the header may stand before the body.
			return fileNode["body"];
		}

		public static (TaggedText srcTT, TaggedText tgtTT) ProcessUnit(XliffTransUnit unit)
		{
			var srcTT = TaggedText.Parse(unit.SrcData, unit.ParsingKit);
			TaggedText GetXliffTgtDataTranslated()
			{
				if (unit.TgtData != null)
				{
					var result = TaggedText.Parse(unit.TgtData, unit.ParsingKit);
					// An empty target, or one whose text equals the source, falls back to the
					// source as untranslated.
					if (result.Text.Length > 0 && result.Text != srcTT.Text) return result;
				}
				return srcTT;
			}
			return (srcTT, GetXliffTgtDataTranslated());
		}
	}

	public class XliffTransUnit
	{
		private readonly string _id;
		/// <summary>
		/// Reads, processes, and forms a <see cref="XliffTransUnit"/> from a trans-unit node in an Xliff file.
		/// </summary>
		/// <param name="tUnitNode"></param>
		/// <param name="rootName"></param>
		/// <returns></returns>
		public static XliffTransUnit FromXliffNode(XmlNode tUnitNode, string rootName)
		{
			(bool isCDATA, string data) GetNodeData(XmlNode n)
			{
				// A lone CDATA child marks embedded HTML, which later selects the HTML parsing
				// tool.
				if (n.ChildNodes.Count == 1 && n.FirstChild.NodeType == XmlNodeType.CDATA)
					return (true, n.FirstChild.Value);
				// Single non-text wrappers are descended, so a lone wrapper element does not end
				// up in the data.
				while (n.ChildNodes.Count == 1 && n.FirstChild.NodeType != XmlNodeType.Text)
				{
					n = n.FirstChild;
				}
				// Whitespace runs collapse to one space, e.g. "a\n  b" becomes "a b".
				return (false, System.Text.RegularExpressions.Regex.Replace(n.InnerXml, @"\s+", " "));
			}
			string unitId = tUnitNode.Attributes["id"].Value + "@" + rootName;

			(bool isCDATA, string srcData) = GetNodeData(tUnitNode["seg-source"] == null ? tUnitNode["source"] : tUnitNode["seg-source"]);
			string tgtData = string.Empty;
			if (tUnitNode["target"] != null)
			{
				(_, tgtData) = GetNodeData(tUnitNode["target"]);
			}
			return new XliffTransUnit(unitId, srcData, tgtData, isCDATA);
		}

		public string Id => _id;
		public TaggedTextParsingTool ParsingKit { get; private set; }
		public string SrcData { get; private set; }
		public string TgtData { get; private set; }

		public XliffTransUnit(string id, string srcData, string tgtData, bool isCDATA)
		{
			_id = id;
			SrcData = srcData;
			TgtData = tgtData;
			ParsingKit = isCDATA ? TaggedTextParsingTool.Html : TaggedTextParsingTool.Xliff;
		}
	}
}
