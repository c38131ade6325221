/*
 * Extension methods on an Aspose.Words Document. Simplify accepts revisions and strips smart tags,
 * macros, optional comments and "lt_pId" bookmarks. AcceptDocLevelVisitor walks the document with
 * a parsing visitor, then replays the items that visitor lists through its NodeLevelVisitor.
 */
using System;
using System.Collections.Generic;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Notes;

namespace Dorvevex.ContentParsing
{
    static class AsposeWordExtensions
    {

        public static void AcceptDocLevelVisitor(this Document doc, DocumentParsingVisitor visitor)
        {
            doc.Accept(visitor);
            // Header/footers, shapes, footnotes and comments go through NodeLevelVisitor only
            // after the whole-document walk, so their output follows the body content.
            if (visitor.HeaderFooterTreatment == WordDocParser.SectionTreatment.AtEnd)
            {
                foreach (HeaderFooter hf in visitor.HeaderFooters)
                {
                    hf.Accept(visitor.NodeLevelVisitor);
                }
            }
            if (visitor.ShapeTreatment == WordDocParser.SectionTreatment.AtEnd)
            {
                foreach (Shape s in visitor.Shapes)
                {
                    s.Accept(visitor.NodeLevelVisitor);
                }
            }
            if (visitor.OutputNotes)
            {
                foreach (Footnote f in visitor.Footnotes)
                {
                    f.Accept(visitor.NodeLevelVisitor);
                }
            }
            if (visitor.OutputComments)
            {
                foreach (Comment c in visitor.Comments)
                {
                    c.Accept(visitor.NodeLevelVisitor);
                }
            }
        }

        public static void Simplify(this Document doc, bool removeComments = false)
        {
            // Revisions are accepted before tracking is switched off, so the document keeps its
            // final revised text.
            doc.AcceptAllRevisions();
            doc.TrackRevisions = false;
            if (removeComments)
                doc.GetChildNodes(NodeType.Comment, true).Clear();
            doc.RemoveSmartTags();
            doc.RemoveMacros();
            RemoveOldLtBookmarks(doc);
            doc.JoinRunsWithSameFormatting();
        }

        static void RemoveOldLtBookmarks(this Document doc)
        {
            // Matching bookmarks are collected first and removed in a second loop, so the live
            // collection is not changed while it is being enumerated.
            List<Bookmark> bmarks = new List<Bookmark>();
            foreach (Bookmark bm in doc.Range.Bookmarks)
            {
                if (bm.Name.StartsWith("lt_pId"))
                {
                    bmarks.Add(bm);
                }
            }
            foreach (Bookmark bm in bmarks)
            {
                bm.Remove();
            }
        }

    }

}
