using System.Collections.Generic;
using Dorvevex.ContentParsing;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.LogiTrans2
{
    /// <summary>
    /// Where the applied text of a segment comes from; stored as ori, ref, text, rtf or xaml.
    /// </summary>
    public enum AppliedTextType
    {
        NotApplied,
        Original,
        Reference,
        Text,
        Rtf,
        Xaml
    }

    /// <summary>
    /// Kind of the source document, from its extension.
    /// </summary>
    public enum SourceFormat
    {
        NoFormat,
        Markup,
        MsWord,
        Word = MsWord,
        Tagged = Markup
    }

    public interface IAppliedText
    {
        AppliedTextType Type { get; }
        string Data { get; }
    }

    /// <summary>
    /// A segment of a LogiTrans document: its original text and spans, and the text applied to it.
    /// </summary>
    public interface ISegment : ISpannedText
    {
        int PId { get; }
        int SourcePId { get; }
        bool IsRepeat { get; }
        string OriginalText { get; }
        IAppliedText AppliedText { get; }
        IList<ReferenceMatch> Matches { get; }
    }

    public interface ISourceData
    {
        string SourceFilePath { get; }
    }

    public interface ILogiTransData : ISourceData
    {
        Language SrcLang { get; }
        Language TgtLang { get; }
        IEnumerable<ISegment> Segments { get; }
    }
}
