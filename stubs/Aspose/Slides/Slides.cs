// Stand-in for Aspose.Slides (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/PowerPoint.cs) on DocumentFormat.OpenXml's PresentationML:
// only the members the project uses. .pptx and .pptm are read and written; binary .ppt is not supported.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Slides.Export;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Aspose.Slides
{
    public class Presentation
    {
        readonly MemoryStream _data = new MemoryStream();
        readonly PresentationDocument _document;

        public Presentation(string fileName) : this(new MemoryStream(File.ReadAllBytes(fileName))) { }

        public Presentation(Stream stream)
        {
            stream.CopyTo(_data);
            // A binary .ppt is an OLE compound file, which starts with D0 CF 11 E0.
            if (_data.Length >= 4 && BitConverter.ToUInt32(_data.GetBuffer(), 0) == 0xE011CFD0)
                throw new NotSupportedException("Binary PowerPoint (.ppt) presentations are not supported by the Aspose.Slides stand-in; use .pptx or .pptm.");
            _document = PresentationDocument.Open(_data, true);
        }

        /// <summary>The slides in show order, hidden ones included.</summary>
        public ISlideCollection Slides
        {
            get
            {
                var part = _document.PresentationPart;
                var ids = part.Presentation.SlideIdList?.Elements<P.SlideId>() ?? Enumerable.Empty<P.SlideId>();
                return new SlideCollection(ids.Select(id => new Slide((SlidePart)part.GetPartById(id.RelationshipId))));
            }
        }

        public void Save(string fname, SaveFormat format)
        {
            if (format == SaveFormat.Ppt)
                throw new NotSupportedException("Saving as binary PowerPoint (.ppt) is not supported by the Aspose.Slides stand-in; use .pptx or .pptm.");
            var type = format == SaveFormat.Pptm ? PresentationDocumentType.MacroEnabledPresentation : PresentationDocumentType.Presentation;
            if (_document.DocumentType != type)
                _document.ChangeDocumentType(type);
            _document.Save();
            File.WriteAllBytes(fname, _data.ToArray());
        }
    }

    public interface ISlideCollection : IEnumerable<ISlide> { }

    class SlideCollection : List<ISlide>, ISlideCollection
    {
        public SlideCollection(IEnumerable<ISlide> slides) : base(slides) { }
    }

    public interface IBaseSlide { }

    public interface ISlide : IBaseSlide { }

    public class Slide : ISlide
    {
        internal readonly SlidePart Part;

        internal Slide(SlidePart part) { Part = part; }

        public INotesSlideManager NotesSlideManager => new NotesSlideManager(Part);
    }

    public interface INotesSlideManager
    {
        INotesSlide NotesSlide { get; }
    }

    class NotesSlideManager : INotesSlideManager
    {
        readonly SlidePart _part;

        public NotesSlideManager(SlidePart part) { _part = part; }

        /// <summary>Null when the slide has no notes page.</summary>
        public INotesSlide NotesSlide => _part.NotesSlidePart == null ? null : new NotesSlide(_part.NotesSlidePart);
    }

    public interface INotesSlide : IBaseSlide
    {
        ITextFrame NotesTextFrame { get; }
    }

    class NotesSlide : INotesSlide
    {
        readonly NotesSlidePart _part;

        public NotesSlide(NotesSlidePart part) { _part = part; }

        /// <summary>The text of the notes page's body placeholder; null when there is none.</summary>
        public ITextFrame NotesTextFrame
        {
            get
            {
                var body = _part.NotesSlide.CommonSlideData?.ShapeTree?.Descendants<P.Shape>()
                    .FirstOrDefault(s => s.NonVisualShapeProperties?.ApplicationNonVisualDrawingProperties?.PlaceholderShape?.Type?.Value == P.PlaceholderValues.Body)
                    ?.TextBody;
                return body == null ? null : new TextFrame(body);
            }
        }
    }

    public interface ITextFrame
    {
        IParagraphCollection Paragraphs { get; }
    }

    /// <summary>A text body: a shape's p:txBody or a table cell's a:txBody.</summary>
    class TextFrame : ITextFrame
    {
        readonly OpenXmlElement _body;

        public TextFrame(OpenXmlElement body) { _body = body; }

        public IParagraphCollection Paragraphs => new ParagraphCollection(_body.Elements<A.Paragraph>().Select(p => new Paragraph(p)));
    }

    public interface IParagraphCollection : IEnumerable<IParagraph> { }

    class ParagraphCollection : List<IParagraph>, IParagraphCollection
    {
        public ParagraphCollection(IEnumerable<IParagraph> paragraphs) : base(paragraphs) { }
    }

    public interface IParagraph
    {
        string Text { get; }
        IPortionCollection Portions { get; }
    }

    public class Paragraph : IParagraph
    {
        readonly A.Paragraph _paragraph;

        internal Paragraph(A.Paragraph paragraph) { _paragraph = paragraph; }

        /// <summary>The text of the runs and fields; a line break (a:br) gives '\v'.</summary>
        public string Text => string.Concat(_paragraph.Elements().Select(e =>
            e is A.Break ? "\v" : e is A.Run r ? r.Text?.Text : e is A.Field f ? f.Text?.Text : null));

        public IPortionCollection Portions => new PortionCollection(_paragraph);
    }

    public interface IPortionCollection
    {
        IPortion this[int index] { get; }
        void Add(IPortion value);
        void Clear();
    }

    /// <summary>The paragraph's runs, line breaks and fields, in order.</summary>
    class PortionCollection : IPortionCollection
    {
        readonly A.Paragraph _paragraph;

        public PortionCollection(A.Paragraph paragraph) { _paragraph = paragraph; }

        IEnumerable<OpenXmlElement> Items => _paragraph.Elements().Where(e => e is A.Run || e is A.Break || e is A.Field);

        /// <summary>A run is given as itself; a line break or field as a new run with its format.</summary>
        public IPortion this[int index]
        {
            get
            {
                var item = Items.ElementAt(index);
                return new Portion(item as A.Run ?? new A.Run(
                    (item.GetFirstChild<A.RunProperties>()?.CloneNode(true) ?? new A.RunProperties()),
                    new A.Text((item as A.Field)?.Text?.Text ?? "")));
            }
        }

        public void Clear()
        {
            foreach (var item in Items.ToList())
                item.Remove();
        }

        /// <summary>Appends the portion's run before the paragraph's end properties; each '\v' in its
        /// text becomes a line break, the text after it a run with the same format.</summary>
        public void Add(IPortion value)
        {
            var run = ((Portion)value).Run;
            var end = _paragraph.GetFirstChild<A.EndParagraphRunProperties>();
            var lines = (run.Text?.Text ?? "").Split('\v');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                    Insert(new A.Break { RunProperties = (A.RunProperties)run.RunProperties?.CloneNode(true) }, end);
                var line = i == 0 ? run : (A.Run)run.CloneNode(true);
                line.Text = new A.Text(lines[i]);
                Insert(line, end);
            }
        }

        void Insert(OpenXmlElement element, OpenXmlElement end)
        {
            if (end != null)
                _paragraph.InsertBefore(element, end);
            else
                _paragraph.Append(element);
        }
    }

    public interface IPortion
    {
        string Text { get; set; }
    }

    public class Portion : IPortion
    {
        internal readonly A.Run Run;

        public Portion() : this(new A.Run(new A.Text(""))) { }

        internal Portion(A.Run run) { Run = run; }

        public string Text
        {
            get => Run.Text?.Text ?? "";
            set => Run.Text = new A.Text(value ?? "");
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat { Ppt, Pptx, Pptm }
}

namespace Aspose.Slides.Util
{
    public static class SlideUtil
    {
        /// <summary>The text frames of a slide in shape-tree order: every shape with text, inside
        /// groups too, and every cell of a table, row by row.</summary>
        public static ITextFrame[] GetAllTextBoxes(IBaseSlide slide)
            => TextFrames(((Slide)slide).Part.Slide.CommonSlideData.ShapeTree).ToArray();

        static IEnumerable<ITextFrame> TextFrames(OpenXmlElement parent)
        {
            foreach (var element in parent.Elements())
            {
                if (element is P.Shape shape && shape.TextBody != null)
                    yield return new TextFrame(shape.TextBody);
                else if (element is P.GroupShape group)
                    foreach (var frame in TextFrames(group))
                        yield return frame;
                else if (element is P.GraphicFrame graphic)
                    foreach (var cell in graphic.Descendants<A.TableCell>().Where(c => c.TextBody != null))
                        yield return new TextFrame(cell.TextBody);
            }
        }
    }
}
