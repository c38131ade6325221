/*
 * Copies a node's direct children into a list by following FirstChild and NextSibling, so callers
 * can remove or move those nodes while iterating.
 */
using System.Collections.Generic;
using Aspose.Html.Dom;

namespace Dorvevex.ContentParsing.Documents
{
    internal static class NodeExtensions
    {
        public static IEnumerable<Node> GetChildNodes(this Node parent)
        {
            var children = new List<Node>();
            var child = parent.FirstChild;
            while (child != null)
            {
                children.Add(child);
                child = child.NextSibling;
            }
            return children;
        }
    }
}
