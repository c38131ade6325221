/*
 * Splits the body of an HTML file into translatable fragments and, in a second mode, puts
 * translated fragments back in their place. The constructor loads the file, through a temporary
 * UTF-8 copy when the detected encoding is not Encoding.UTF8, and condenses whitespace. One
 * recursive walk through TraverseHTML and ProcessNode serves both modes: with _insertMode off it
 * appends fragments to _fragments, and with it on it takes them from _fragments in order through
 * _fragmentIndex. Both walks must meet the same nodes in the same order, so the replacement list
 * has to come from extracting the same file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Html;
using Aspose.Html.Dom;
using Aspose.Html.Saving;

namespace Dorvevex.ContentParsing.Documents
{
    internal class HtmlDocWorker
    {
        #region Html tags lists

        /// <summary>
        /// Children with these names split their parent's content into separate fragments; names
        /// are compared case-insensitively.
        /// </summary>
        private static HashSet<string> _blockTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "div", "pre",
            "h1", "h2", "h3", "h4", "h5", "h6", "p",
            "tr", "td", "th", "tbody", "li", "section", "table",
            "address", "article", "aside", "blockquote", "canvas",
            "dd", "dl", "dt", "fieldset", "figcaption", "figure",
            "footer", "form", "header", "hr", "main", "nav",
            "noscript", "ol", "tfoot", "ul", "video", "caption"
        };

        /// <summary>
        /// Nodes with these names are left out of translation; #comment is the DOM node name of an
        /// HTML comment.
        /// </summary>
        private static HashSet<string> _invisibleTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "link", "meta", "style", "script", "#comment"
        };

        #endregion

        #region Fields

        /// <summary>
        /// Set at the start of each walk and read by every step that either records or replaces a
        /// fragment.
        /// </summary>
        private bool _insertMode;
        private HTMLDocument _htmlDocument;
        private List<TaggedTextFragment> _fragments;
        private Encoding _fileEncoding;
        /// <summary>
        /// Starts at zero and is only ever advanced, so an instance supports one replacement pass.
        /// </summary>
        private int _fragmentIndex;

        #endregion

        #region Constructor

        public HtmlDocWorker(string htmlFilePath)
        {
            using (var file = File.OpenRead(htmlFilePath))
            {
                // The whole file is read once here to pick the encoding; DetectFileEncoding
                // rewinds the stream, and this using closes it.
                _fileEncoding = DetectFileEncoding(file);
            }

            //Aspose library doesn't handle encoding in file
            //Create utf-8 file
            if (_fileEncoding == Encoding.UTF8)
            {
                _htmlDocument = new HTMLDocument(htmlFilePath);

            }
            else
            {
                var fileContent = File.ReadAllText(htmlFilePath, _fileEncoding);
                var tempPath = Path.GetTempFileName() + ".html";
                File.WriteAllText(tempPath, fileContent, Encoding.UTF8);
                _htmlDocument = new HTMLDocument(tempPath);
                File.Delete(tempPath);
            }
            // Done before any walk, so extraction and reinsertion see identical text.
            CondenseWhiteSpace(_htmlDocument.Body);
        }

        #endregion

        #region TextFragments

        public List<TaggedTextFragment> GetDocFragments()
        {
            // Each call starts a new list, so repeated calls do not accumulate fragments.
            _fragments = new List<TaggedTextFragment>();
            TraverseHTML(false);
            return _fragments;
        }

        private void AddFragment(TaggedTextFragment fragment)
        {
            _fragments.Add(fragment);
        }

        #endregion

        #region HTMLExtentions

        public string GetReplacedHtml(List<TaggedTextFragment> replacements, out Encoding outEncoding)
        {
            _fragments = replacements;
            TraverseHTML(true);
            outEncoding = _fileEncoding;

            if (_htmlDocument.Doctype != null)
            {
                // The OuterHTML of the root element does not include the doctype, so the doctype
                // is written in front of it, followed by a newline.
                return _htmlDocument.Doctype + "\n" + _htmlDocument.DocumentElement.OuterHTML;
            }
            else
            {
                return _htmlDocument.DocumentElement.OuterHTML;
            }

        }

        private void TraverseHTML(bool insertMode)
        {
            _insertMode = insertMode;

            // The title is handled before the body, so when it holds a letter it is fragment 0 in
            // both modes.
            if (_htmlDocument.Title != null)
            {
                if (_htmlDocument.Title.Any(c => char.IsLetter(c)))
                {
                    if (insertMode)
                    {
                        var fragment = GetCurrentFragment();
                        _htmlDocument.Title = fragment.RawText;
                    }
                    else
                    {
                        AddFragment(new TaggedTextFragment(_htmlDocument.Title, _htmlDocument.Title));
                    }
                }
            }
            ProcessNode(_htmlDocument.Body);
        }

        /// <summary>
        /// Decides per node what becomes a fragment. Blank nodes are skipped, and a node with one
        /// visible non-blank child is looked through. A text node becomes a fragment if it has a
        /// letter. A node without block children becomes one fragment from its InnerHTML when it
        /// has several visible children. Otherwise the inline runs between block children are
        /// gathered, and each block child is walked separately.
        /// </summary>
        private void ProcessNode(Node node)
        {
            if (string.IsNullOrWhiteSpace(node.TextContent))
            {
                return;
            }
            var children = node.GetChildNodes();

            // Children that are invisible tags or only whitespace do not count, so <div>
            // <span>Text</span> </div> is treated like its span.
            var childs = new List<Node>(children.Where(x => !_invisibleTags.Contains(x.NodeName) && !string.IsNullOrWhiteSpace(x.TextContent)));
            if (childs.Count == 1)
            {
                ProcessNode(childs[0]);
                return;
            }

            if (node.NodeValue != null)
            {
                string nodeValue = node.NodeValue;
                if (nodeValue.Any(c => char.IsLetter(c)))
                {
                    if (_insertMode)
                    {
                        var fragment = GetCurrentFragment();
                        node.NodeValue = fragment.RawText;
                    }
                    else
                    {
                        AddFragment(new TaggedTextFragment(nodeValue, nodeValue));
                    }
                }
                return;
            }

            // Tested on all children, blank ones included.
            var containsBlockTags = children.Any(x => _blockTags.Contains(x.NodeName));
            if (!containsBlockTags)
            {
                var inlines = new List<Node>(children.Where(x => !_invisibleTags.Contains(x.NodeName) && !string.IsNullOrWhiteSpace(x.TextContent)));
                if (inlines.Count > 1)
                {
                    // Example: <p>Hello <b>world</b></p> has two visible children, so one fragment
                    // is made from its markup Hello <b>world</b> and its text Hello world. In
                    // insert mode the whole inner markup is replaced by the fragment's TaggedText.
                    var raw = ((Element)node).InnerHTML;
                    var tagged = node.TextContent;
                    if (tagged.Any(c => char.IsLetter(c)))
                    {
                        if (_insertMode)
                        {
                            var fragment = GetCurrentFragment();
                            ((Element)node).InnerHTML = fragment.TaggedText;
                        }
                        else
                        {
                            AddFragment(new TaggedTextFragment(tagged, raw));
                        }
                    }
                }
                else if (inlines.Count == 1)
                {
                    ProcessNode(inlines[0]);
                }
                return;
            }

            var sbTaggedFragment = new StringBuilder();
            var sbRawFragment = new StringBuilder();
            var replaceNodes = new List<Node>();
            foreach (var child in children)
            {
                // Invisible children that come before any gathered text are dropped from the run.
                // Once text exists they join it, and comments are written back as <!--...-->.
                if (_invisibleTags.Contains(child.NodeName) && string.IsNullOrWhiteSpace(sbTaggedFragment.ToString()))
                {
                    continue;
                }
                if (_blockTags.Contains(child.NodeName))
                {
                    // The pending run is flushed first, so its fragment comes before the fragments
                    // of the block.
                    HandleInlineSequence(sbRawFragment, sbTaggedFragment, replaceNodes, node);
                    ProcessNode(child);
                    continue;
                }
                if (child.NodeValue != null)
                {
                    if (child.NodeName == "#comment")
                    {
                        sbTaggedFragment.Append("<!--" + child.NodeValue + "-->");
                        sbRawFragment.Append("<!--" + child.NodeValue + "-->");
                    }
                    else
                    {
                        sbTaggedFragment.Append(child.NodeValue);
                        sbRawFragment.Append(child.NodeValue);
                    }
                    
                    // Whitespace-only text nodes go into the strings but are not tracked, so
                    // reinsertion leaves them in the DOM.
                    if (child.NodeName != "#text" || !string.IsNullOrWhiteSpace(child.TextContent))
                    {
                        replaceNodes.Add(child);
                    }
                    continue;
                }

                var childsOfChild = child.GetChildNodes();
                // An inline element that contains block elements is walked on its own and does not
                // join the run.
                if (childsOfChild.Any(x => _blockTags.Contains(x.NodeName)))
                {
                    ProcessNode(child);
                    continue;
                }

                // If nothing is gathered yet and no text follows before the next block or the end,
                // the element is walked on its own. For example, in
                // <div><span>Hi</span><p>x</p></div> the span is handled alone.
                if (IsLastInlineInSequence(child) && string.IsNullOrWhiteSpace(sbTaggedFragment.ToString()))
                {
                    ProcessNode(child);
                    continue;
                }

                // Tagged text keeps the element's full markup, while raw text keeps only its text.
                sbTaggedFragment.Append(((Element)child).OuterHTML);
                sbRawFragment.Append(child.TextContent);
                if (child.NodeName != "#text" || !string.IsNullOrWhiteSpace(child.TextContent))
                {
                    replaceNodes.Add(child);
                }
            }
            HandleInlineSequence(sbRawFragment, sbTaggedFragment, replaceNodes, node);
        }

        /// <summary>
        /// Subtrees of pre and of invisible tags are left untouched. Leaf nodes with non-blank
        /// values are rewritten, and whitespace-only leaves are kept as they are.
        /// </summary>
        private static void CondenseWhiteSpace(Node node)
        {
            if (string.Equals(node.NodeName, "pre", StringComparison.OrdinalIgnoreCase) || _invisibleTags.Contains(node.NodeName))
            {
                return;
            }
            if (!node.HasChildNodes() && !string.IsNullOrWhiteSpace(node.NodeValue))
            {
                node.NodeValue = FixWhiteSpace(node.NodeValue);
                return;
            }

            var childNodes = node.GetChildNodes();
            foreach (var child in childNodes)
            {
                CondenseWhiteSpace(child);
            }
        }

        private TaggedTextFragment GetCurrentFragment()
        {
            // Asking for more fragments than the list holds makes the indexer throw.
            var fragment = _fragments[_fragmentIndex];
            _fragmentIndex++;
            return fragment;
        }

        /// <summary>
        /// Replaces a tracked run. All but the last tracked node are removed and the fragment's
        /// TaggedText is parsed. Its nodes are moved before the last tracked node, and that node is
        /// then removed, so the new content sits where the run ended.
        /// </summary>
        private void ReplaceChilds(List<Node> nodesToReplace, Node parentNode)
        {
            for (int i = 0; i < nodesToReplace.Count - 1; i++)
            {
                parentNode.RemoveChild(nodesToReplace[i]);
            }
            var frag = GetCurrentFragment();
            var docFrag = _htmlDocument.CreateDocumentFragment();
            docFrag.InnerHTML = frag.TaggedText;
            var realFrag = docFrag.FirstChild.LastChild;
            // Counted before the loop because each InsertBefore moves realFrag.FirstChild out, so
            // the loop moves the parsed nodes one by one in their order.
            var fragCount = realFrag.GetChildNodes().Count();
            var lastNode = nodesToReplace[nodesToReplace.Count - 1];
            for (int i = 0; i < fragCount; i++)
            {
                parentNode.InsertBefore(realFrag.FirstChild, lastNode);
            }
            parentNode.RemoveChild(lastNode);
            nodesToReplace.Clear();
        }

        /// <summary>
        /// Whitespace-only siblings are skipped. Reaching the end or a block tag gives true, and
        /// the first sibling with text, invisible tags included, gives false.
        /// </summary>
        private static bool IsLastInlineInSequence(Node node)
        {
            var next = node;
            while (true)
            {
                next = next.NextSibling;
                if (next == null || _blockTags.Contains(next.NodeName))
                {
                    return true;
                }
                if (!string.IsNullOrWhiteSpace(next.TextContent))
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Line breaks become spaces, then runs of two or more spaces or tabs shrink to one space:
        /// a\r\n  b becomes a   b and then a b.
        /// </summary>
        private static string FixWhiteSpace(string input)
        {
            Regex rxTwoOrMoreWhiteSpaces = new Regex(@"[ \t]{2,}");
            string working = input.Replace("\r\n", " ").Replace('\n', ' '); //can't handle tabs (\t) because it's part of formatting (ident)
            return rxTwoOrMoreWhiteSpaces.Replace(working, " ");
        }

        private void HandleInlineSequence(StringBuilder rawFragmentBuilder, StringBuilder taggedFragmentBuilder, List<Node> nodesToRemove, Node node)
        {

            // Only a non-empty run is flushed, and its builders and tracked nodes are then cleared
            // whether or not it yields a fragment.
            if (taggedFragmentBuilder.Length > 0)
            {
                var frag = new TaggedTextFragment(rawFragmentBuilder.ToString(), taggedFragmentBuilder.ToString());
                if (frag.RawText.Any(c => char.IsLetter(c)))
                {
                    // The same tests decide in both modes, so insert mode consumes a fragment
                    // exactly where extraction recorded one. Runs whose only non-blank tracked
                    // nodes are comments are skipped.
                    if (nodesToRemove.Any(x => !string.IsNullOrWhiteSpace(x.TextContent) && x.NodeName != "#comment"))
                    {
                        if (_insertMode)
                        {
                            ReplaceChilds(nodesToRemove, node);
                        }
                        else
                        {
                            AddFragment(frag);
                        }
                    }
                }
                taggedFragmentBuilder.Clear();
                rawFragmentBuilder.Clear();
                nodesToRemove.Clear();
            }
        }

        /// <summary>
        /// Reads the whole stream with a UTF-8 decoder that throws on invalid bytes, and a byte
        /// order mark may switch the reader to another Unicode encoding. Any decoding failure
        /// selects ISO-8859-1. The stream is rewound and left open for the caller.
        /// </summary>
        private static Encoding DetectFileEncoding(Stream fileStream)
        {
            var throwsOnConversionToUTF8 = System.Text.Encoding.GetEncoding(
                "utf-8",
                new EncoderExceptionFallback(),
                new DecoderExceptionFallback());
            using (var reader = new StreamReader(stream: fileStream,
                encoding: throwsOnConversionToUTF8, detectEncodingFromByteOrderMarks: true,
                bufferSize: 1024, leaveOpen: true))
            {
                Encoding encoding;
                try
                {
                    while (!reader.EndOfStream)
                        reader.ReadLine();
                    encoding = reader.CurrentEncoding;
                }
                catch (Exception)
                {
                    encoding = Encoding.GetEncoding("ISO-8859-1");
                }
                fileStream.Seek(0, SeekOrigin.Begin);
                return encoding;
            }
        }

        #endregion
    }
}
