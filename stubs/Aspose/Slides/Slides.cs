// Stand-in for Aspose.Slides (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/PowerPoint.cs) on DocumentFormat.OpenXml's PresentationML:
// only the members the project uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Aspose.Slides.Export;

namespace Aspose.Slides
{
    public class Presentation
    {
        public Presentation(string fileName) => throw new NotSupportedException("Aspose.Slides.Presentation(string)");
        public Presentation(Stream stream) => throw new NotSupportedException("Aspose.Slides.Presentation(Stream)");
        public ISlideCollection Slides => throw new NotSupportedException("Aspose.Slides.Presentation.Slides");
        public void Save(string fname, SaveFormat format) => throw new NotSupportedException("Aspose.Slides.Presentation.Save");
    }

    public interface ISlideCollection : IEnumerable<ISlide> { }

    public interface IBaseSlide { }

    public interface ISlide : IBaseSlide { }

    public class Slide : ISlide
    {
        public INotesSlideManager NotesSlideManager => throw new NotSupportedException("Aspose.Slides.Slide.NotesSlideManager");
    }

    public interface INotesSlideManager
    {
        INotesSlide NotesSlide { get; }
    }

    public interface INotesSlide : IBaseSlide
    {
        ITextFrame NotesTextFrame { get; }
    }

    public interface ITextFrame
    {
        IParagraphCollection Paragraphs { get; }
    }

    public interface IParagraphCollection : IEnumerable<IParagraph> { }

    public interface IParagraph
    {
        string Text { get; }
        IPortionCollection Portions { get; }
    }

    public class Paragraph : IParagraph
    {
        public string Text => throw new NotSupportedException("Aspose.Slides.Paragraph.Text");
        public IPortionCollection Portions => throw new NotSupportedException("Aspose.Slides.Paragraph.Portions");
    }

    public interface IPortionCollection
    {
        IPortion this[int index] { get; }
        void Add(IPortion value);
        void Clear();
    }

    public interface IPortion
    {
        string Text { get; set; }
    }

    public class Portion : IPortion
    {
        public string Text
        {
            get => throw new NotSupportedException("Aspose.Slides.Portion.Text");
            set => throw new NotSupportedException("Aspose.Slides.Portion.Text");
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
        public static ITextFrame[] GetAllTextBoxes(IBaseSlide slide) => throw new NotSupportedException("Aspose.Slides.Util.SlideUtil.GetAllTextBoxes");
    }
}
