/*
 * Guesses an XmlTagType for every element name in an XML document. It first copies the document
 * into a skeleton in which siblings with the same name are merged and every text node becomes a
 * placeholder. It then walks the skeleton in document order. Elements with no text anywhere inside
 * are ignored, elements with text beside them become markup, and the rest become blocks. The first
 * decision made for a name wins.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dorvevex.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Dorvevex.ContentParsing.Documents
{
    public static class XmlRuleSetGuesser
    {
        #region Enums
        /// <summary>
        /// DetermineTagTypes passes in only IgnoreWhenInnerTextIsEmpty.
        /// </summary>
        private enum TaggingMode
        {
            IgnoreWhenInnerTextIsEmpty,
            IgnoreWhenNoTextChild,
        }
        #endregion

        public static Dictionary<string, XmlTagType> DetermineTagTypes(Stream xmlStream, bool includeCDATA)
        {
            #region Apply base logic to copied XmlDocument
            XmlDocument docTree = new XmlDocument();
            XmlDocument docTreeCopy = new XmlDocument();

            docTree.XmlResolver = null;
            docTree.Load(xmlStream);
            // The stream is rewound after loading, so it must be seekable, and the caller can read
            // it again from the start.
            xmlStream.Seek(0, SeekOrigin.Begin);

            // The skeleton is built directly in the new document, so top-level elements become its
            // children.
            ProcessNode(docTree, docTreeCopy, docTreeCopy, includeCDATA);
            #endregion

            #region Create rule set by determining tag types
            var ruleSet = new Dictionary<string, XmlTagType>();
            DetermineTagTypesForNode(docTreeCopy, ruleSet, TaggingMode.IgnoreWhenInnerTextIsEmpty);
            #endregion

            return ruleSet;
        }

        private static void DetermineTagTypesForNode(XmlNode node, Dictionary<string, XmlTagType> ruleSet, TaggingMode mode)
        {
            if (node.NodeType == XmlNodeType.Element)
            {
                XmlTagType ttype;

                // Example, on the skeleton of <p>Hi <b>you</b></p>: p has text inside and no text
                // siblings, so it is Block; b has a text sibling before it, so it is Markup.
                if (mode == TaggingMode.IgnoreWhenNoTextChild &&
                    !node.ChildNodes.Cast<XmlNode>().Any(n => n.NodeType == XmlNodeType.Text))
                {
                    ttype = XmlTagType.Ignore;
                }
                else if (mode == TaggingMode.IgnoreWhenInnerTextIsEmpty &&
                    string.IsNullOrEmpty(node.InnerText))
                {
                    ttype = XmlTagType.Ignore;
                }
                else
                {
                    #region Take only non-empty tags and only include those surrounded by other text
                    // Text anywhere among the element's siblings, on either side and at any
                    // distance, makes it Markup. An element whose siblings are only other elements
                    // stays Block.
                    ttype = XmlTagType.Block;
                    #region Look for text before
                    XmlNode previousSibling = node.PreviousSibling;
                    while (previousSibling != null)
                    {
                        if (previousSibling.NodeType == XmlNodeType.Text)
                        {
                            ttype = XmlTagType.Markup;
                            break;
                        }

                        previousSibling = previousSibling.PreviousSibling;
                    }
                    #endregion

                    if (ttype == XmlTagType.Block)
                    {
                        #region Look for text after
                        XmlNode nextSibling = node.NextSibling;
                        while (nextSibling != null)
                        {
                            if (nextSibling.NodeType == XmlNodeType.Text)
                            {
                                ttype = XmlTagType.Markup;
                                break;
                            }

                            nextSibling = nextSibling.NextSibling;
                        }
                        #endregion
                    }
                    #endregion
                }

                // Later elements with the same name never change the first recorded type, even
                // when they sit under a different parent.
                if (!ruleSet.ContainsKey(node.Name))
                {
                    ruleSet.Add(node.Name, ttype);
                }
            }
            // Children are visited for every node, ignored elements included, so tags nested
            // inside them are still classified.
            foreach(var child in node.ChildNodes)
            {
                DetermineTagTypesForNode((XmlNode)child, ruleSet, mode);
            }
        }

        /// <summary>
        /// Merges by name at each level. A child whose name already has a counterpart under
        /// currentTargetNode is recursed into that counterpart instead of being copied. All
        /// &lt;item&gt; siblings therefore share one skeleton node that carries the union of their
        /// children.
        /// </summary>
        private static void ProcessNode(XmlNode currentDocNode, XmlNode currentTargetNode, XmlDocument targetDoc, bool includeCDATA)
        {
            foreach (XmlNode childDocNode in currentDocNode.ChildNodes)
            {
                var corollary = currentTargetNode.ChildNodes
                    .Cast<XmlNode>()
                    .FirstOrDefault(n => n.Name == childDocNode.Name);
                if (corollary == null)
                {
                    // Only elements, text, and CDATA when includeCDATA is set are copied;
                    // comments, declarations and other node types are dropped together with their
                    // content.
                    if (childDocNode.NodeType == XmlNodeType.Element)
                    {
                        corollary = targetDoc.CreateNode(XmlNodeType.Element, childDocNode.Name, childDocNode.NamespaceURI);
                        currentTargetNode.AppendChild(corollary);
                    }
                    else if (childDocNode.NodeType == XmlNodeType.Text || (includeCDATA && childDocNode.NodeType == XmlNodeType.CDATA))
                    {
                        // Text is replaced by the fixed word Text, so InnerText is non-empty
                        // wherever copied text or CDATA stood in the source.
                        corollary = targetDoc.CreateTextNode("Text");
                        currentTargetNode.AppendChild(corollary);
                    }
                }

                if (corollary != null)
                {
                    ProcessNode(childDocNode, corollary, targetDoc, includeCDATA);
                }
            }
        }
    }


}
