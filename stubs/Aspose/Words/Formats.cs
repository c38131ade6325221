// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// Character, paragraph, page, border and shading formatting over the OpenXml property elements.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// Character formatting of a run (or of a builder). Reading gives the effective value: the run's own properties,
    /// then its character style, its paragraph's style and the document defaults. Setting writes the run's own properties.
    /// </summary>
    public class Font
    {
        readonly Func<W.RunProperties> _get;
        readonly Func<W.RunProperties> _create;
        readonly Paragraph _paragraph;
        readonly DocumentBase _doc;

        internal Font(Run run)
        {
            _get = () => run._rPr;
            _create = () => run._rPr ??= new W.RunProperties();
            for (Node n = run.ParentNode; n != null && _paragraph == null; n = n.ParentNode) _paragraph = n as Paragraph;
            _doc = run.Document;
        }

        internal Font(DocumentBuilder builder)
        {
            _get = () => builder._rPr;
            _create = () => builder._rPr;
            _doc = builder._doc;
        }

        T Find<T>() where T : OpenXmlElement
        {
            var own = _get()?.GetFirstChild<T>();
            if (own != null) return own;
            return (_doc as Document)?._styles?.Find<T>(_get()?.RunStyle?.Val?.Value, _paragraph?._pPr?.ParagraphStyleId?.Val?.Value);
        }

        static bool On(W.OnOffType t) => t != null && (t.Val == null || t.Val.Value);

        void SetToggle<T>(bool value, Action<W.RunProperties, T> set) where T : W.OnOffType, new()
        {
            var rPr = _create();
            set(rPr, null);
            if (value) set(rPr, new T());
            else if (On(Find<T>())) set(rPr, new T { Val = false });
        }

        public string Name
        {
            get
            {
                var f = Find<W.RunFonts>();
                return f?.Ascii?.Value ?? f?.HighAnsi?.Value ?? (_doc as Document)?._styles?.ThemeFont ?? "Times New Roman";
            }
            set => _create().RunFonts = new W.RunFonts { Ascii = value, HighAnsi = value, ComplexScript = value, EastAsia = value };
        }

        public double Size
        {
            get => double.TryParse(Find<W.FontSize>()?.Val?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var hp) ? hp / 2 : 10;
            set
            {
                var hp = ((int)System.Math.Round(value * 2)).ToString(CultureInfo.InvariantCulture);
                var rPr = _create();
                rPr.FontSize = new W.FontSize { Val = hp };
                rPr.FontSizeComplexScript = new W.FontSizeComplexScript { Val = hp };
            }
        }

        public bool Bold { get => On(Find<W.Bold>()); set => SetToggle<W.Bold>(value, (r, e) => r.Bold = e); }
        public bool Italic { get => On(Find<W.Italic>()); set => SetToggle<W.Italic>(value, (r, e) => r.Italic = e); }
        public bool Hidden { get => On(Find<W.Vanish>()); set => SetToggle<W.Vanish>(value, (r, e) => r.Vanish = e); }

        public bool Subscript
        {
            get => Find<W.VerticalTextAlignment>()?.Val?.Value == W.VerticalPositionValues.Subscript;
            set => SetVertAlign(value, W.VerticalPositionValues.Subscript);
        }

        public bool Superscript
        {
            get => Find<W.VerticalTextAlignment>()?.Val?.Value == W.VerticalPositionValues.Superscript;
            set => SetVertAlign(value, W.VerticalPositionValues.Superscript);
        }

        void SetVertAlign(bool value, W.VerticalPositionValues pos)
        {
            var rPr = _create();
            if (value) rPr.VerticalTextAlignment = new W.VerticalTextAlignment { Val = pos };
            else if (rPr.VerticalTextAlignment?.Val?.Value == pos) rPr.VerticalTextAlignment = null;
        }

        public Underline Underline
        {
            get
            {
                var u = Find<W.Underline>();
                if (u == null) return Underline.None;
                if (u.Val == null) return Underline.Single;
                string v = u.Val.InnerText == "wave" ? "wavy" : u.Val.InnerText;
                return Enum.TryParse(v, true, out Underline parsed) ? parsed : Underline.Single;
            }
            set
            {
                var rPr = _create();
                string v = value == Underline.Wavy ? "wave" : char.ToLowerInvariant(value.ToString()[0]) + value.ToString().Substring(1);
                rPr.Underline = value == Underline.None && Find<W.Underline>() == null ? null
                    : new W.Underline { Val = new EnumValue<W.UnderlineValues>(new W.UnderlineValues(v)) };
            }
        }

        public Color Color
        {
            get
            {
                var v = Find<W.Color>()?.Val?.Value;
                return v != null && v.Length == 6 && int.TryParse(v, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb)
                    ? Color.FromArgb(255, Color.FromArgb(rgb)) : Color.Empty;
            }
            set => _create().Color = value.IsEmpty ? null : new W.Color { Val = Hex(value) };
        }

        internal static string Hex(Color c) => $"{c.R:X2}{c.G:X2}{c.B:X2}";
    }

    /// <summary>Styles, document defaults and the theme's minor font of a loaded document.</summary>
    internal class StyleSheet
    {
        readonly Dictionary<string, W.Style> _styles = new Dictionary<string, W.Style>();
        readonly OpenXmlElement _defaults;
        readonly string _defaultParagraphStyle;
        internal string ThemeFont;

        internal StyleSheet(W.Styles styles, string themeFont)
        {
            ThemeFont = themeFont;
            if (styles == null) return;
            foreach (var s in styles.Elements<W.Style>())
            {
                if (s.StyleId?.Value != null) _styles[s.StyleId.Value] = s;
                if (s.Type?.Value == W.StyleValues.Paragraph && s.Default?.Value == true) _defaultParagraphStyle = s.StyleId?.Value;
            }
            _defaults = styles.DocDefaults?.RunPropertiesDefault?.RunPropertiesBaseStyle;
        }

        internal T Find<T>(string charStyle, string paraStyle) where T : OpenXmlElement
            => InStyle<T>(charStyle) ?? InStyle<T>(paraStyle ?? _defaultParagraphStyle) ?? _defaults?.GetFirstChild<T>();

        T InStyle<T>(string id) where T : OpenXmlElement
        {
            for (int depth = 0; id != null && depth < 20 && _styles.TryGetValue(id, out var s); depth++)
            {
                var found = s.StyleRunProperties?.GetFirstChild<T>();
                if (found != null) return found;
                id = s.BasedOn?.Val?.Value;
            }
            return null;
        }
    }

    /// <summary>Paragraph formatting; a builder's applies to its current paragraph, which new paragraphs copy.</summary>
    public class ParagraphFormat
    {
        readonly Func<Paragraph> _paragraph;
        internal ParagraphFormat(Paragraph paragraph) { _paragraph = () => paragraph; }
        internal ParagraphFormat(Func<Paragraph> paragraph) { _paragraph = paragraph; }
        W.ParagraphProperties PPr { get { var p = _paragraph(); return p._pPr ??= new W.ParagraphProperties(); } }

        public ParagraphAlignment Alignment
        {
            get
            {
                var j = _paragraph()._pPr?.Justification?.Val?.Value;
                // Only four alignments are read back here, so a Distributed or other justification
                // reads as Left; Aspose.Words has further ParagraphAlignment members such as
                // Distributed.
                return j == W.JustificationValues.Center ? ParagraphAlignment.Center : j == W.JustificationValues.Right ? ParagraphAlignment.Right
                    : j == W.JustificationValues.Both ? ParagraphAlignment.Justify : ParagraphAlignment.Left;
            }
            set => PPr.Justification = new W.Justification
            {
                Val = value == ParagraphAlignment.Center ? W.JustificationValues.Center : value == ParagraphAlignment.Right ? W.JustificationValues.Right
                    : value == ParagraphAlignment.Justify ? W.JustificationValues.Both : W.JustificationValues.Left
            };
        }

        public double SpaceAfter
        {
            get => double.TryParse(_paragraph()._pPr?.SpacingBetweenLines?.After?.Value, out var tw) ? tw / 20 : 0;
            set
            {
                var spacing = PPr.SpacingBetweenLines ??= new W.SpacingBetweenLines();
                spacing.After = ((int)System.Math.Round(value * 20)).ToString(CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>Page margins of a section, in points.</summary>
    public class PageSetup
    {
        readonly Section _section;
        internal PageSetup(Section section) { _section = section; }
        W.PageMargin Margin => (_section._sectPr ??= new W.SectionProperties()).GetFirstChild<W.PageMargin>()
            ?? _section._sectPr.AppendChild(new W.PageMargin { Top = 1440, Bottom = 1440, Left = 1440U, Right = 1440U, Header = 720U, Footer = 720U, Gutter = 0U });

        public double LeftMargin { get => (Margin.Left?.Value ?? 1440) / 20.0; set => Margin.Left = (uint)System.Math.Round(value * 20); }
        public double RightMargin { get => (Margin.Right?.Value ?? 1440) / 20.0; set => Margin.Right = (uint)System.Math.Round(value * 20); }
    }

    /// <summary>The borders of a table cell, all four sides at once.</summary>
    public class BorderCollection
    {
        readonly Func<W.TableCellProperties> _tcPr;
        LineStyle _style = LineStyle.Single;
        double _width = 0.5;
        Color _color = Color.Empty;

        internal BorderCollection(Func<W.TableCellProperties> tcPr)
        {
            _tcPr = tcPr;
            var top = tcPr().TableCellBorders?.TopBorder;
            if (top == null) return;
            _width = (top.Size?.Value ?? 4) / 8.0;
            var kind = top.Val?.Value;
            _style = kind == W.BorderValues.Nil || kind == W.BorderValues.None ? LineStyle.None : kind == W.BorderValues.Double ? LineStyle.Double
                : kind == W.BorderValues.Dotted ? LineStyle.Dot : kind == W.BorderValues.Thick ? LineStyle.Thick : LineStyle.Single;
            if (int.TryParse(top.Color?.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb)) _color = Color.FromArgb(255, Color.FromArgb(rgb));
        }

        public LineStyle LineStyle { get => _style; set { _style = value; Apply(); } }
        public double LineWidth { get => _width; set { _width = value; Apply(); } }
        public Color Color { get => _color; set { _color = value; Apply(); } }

        void Apply()
        {
            var kind = _style == LineStyle.None ? W.BorderValues.Nil : _style == LineStyle.Double ? W.BorderValues.Double
                : _style == LineStyle.Dot ? W.BorderValues.Dotted : _style == LineStyle.Thick ? W.BorderValues.Thick : W.BorderValues.Single;
            T Side<T>() where T : W.BorderType, new() => new T
            {
                Val = kind,
                Size = (uint)System.Math.Round(_width * 8),
                Color = _color.IsEmpty ? "auto" : Font.Hex(_color),
            };
            _tcPr().TableCellBorders = new W.TableCellBorders(Side<W.TopBorder>(), Side<W.LeftBorder>(), Side<W.BottomBorder>(), Side<W.RightBorder>());
        }
    }

    /// <summary>Background shading of a table cell.</summary>
    public class Shading
    {
        readonly Func<W.TableCellProperties> _tcPr;
        internal Shading(Func<W.TableCellProperties> tcPr) { _tcPr = tcPr; }

        public Color BackgroundPatternColor
        {
            get
            {
                var fill = _tcPr().Shading?.Fill?.Value;
                return fill != null && int.TryParse(fill, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb) ? Color.FromArgb(255, Color.FromArgb(rgb)) : Color.Empty;
            }
            set => _tcPr().Shading = value.IsEmpty ? null : new W.Shading { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = Font.Hex(value) };
        }

        public void ClearFormatting() => _tcPr().Shading = null;
    }
}
