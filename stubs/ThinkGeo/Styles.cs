// A stand-in for the map engine (ThinkGeo.MapSuite.Core): colours, pens, brushes, fonts and the
// drawing styles Catalogue sets up. Written from the callers. The stand-in draws nothing, so
// styles only hold what they are given; a new style holds transparent pens and brushes.
using System;
using System.Collections.ObjectModel;

namespace ThinkGeo.MapSuite.Core
{
    [Flags]
    public enum DrawingFontStyles { Regular = 0, Bold = 1, Italic = 2 }

    public enum GeoHatchStyle { DiagonalLeft }

    public enum LabelOverlappingRule { NoOverlapping, AllowOverlapping }

    public enum LineDashStyle { Solid }

    public enum PointPlacement { UpperCenter }

    [Serializable]
    public struct GeoColor
    {
        public GeoColor(int alpha, int red, int green, int blue)
        {
            A = (byte)alpha;
            R = (byte)red;
            G = (byte)green;
            B = (byte)blue;
        }

        public GeoColor(int red, int green, int blue) : this(255, red, green, blue) { }

        /// <summary>
        /// The map engine's GeoColor exposes its channels publicly as AlphaComponent, RedComponent,
        /// GreenComponent and BlueComponent. Here they are internal A, R, G and B, so callers
        /// outside the stub cannot read a colour back.
        /// </summary>
        internal byte A { get; }
        internal byte R { get; }
        internal byte G { get; }
        internal byte B { get; }

        public static StandardColorsHolder StandardColors { get; } = new StandardColorsHolder();

        public static GeoColor FromArgb(int alpha, int red, int green, int blue) => new GeoColor(alpha, red, green, blue);
    }

    /// <summary>Named colours, with the usual web colour values.</summary>
    public class StandardColorsHolder
    {
        internal StandardColorsHolder() { }

        public GeoColor Black => new GeoColor(0, 0, 0);
        public GeoColor Blue => new GeoColor(0, 0, 255);
        public GeoColor Gray => new GeoColor(128, 128, 128);
        public GeoColor Orange => new GeoColor(255, 165, 0);
        public GeoColor OrangeRed => new GeoColor(255, 69, 0);
        public GeoColor Red => new GeoColor(255, 0, 0);
        public GeoColor Transparent => new GeoColor(0, 255, 255, 255);
        public GeoColor White => new GeoColor(255, 255, 255);
    }

    [Serializable]
    public class GeoPen
    {
        public GeoPen(GeoColor color) : this(color, 1) { }
        public GeoPen(GeoColor color, float width)
        {
            Color = color;
            Width = width;
        }

        public GeoColor Color { get; set; }
        public float Width { get; set; }
        public LineDashStyle DashStyle { get; set; }
    }

    [Serializable]
    public class GeoSolidBrush
    {
        public GeoSolidBrush(GeoColor color) { Color = color; }

        public GeoColor Color { get; set; }
    }

    [Serializable]
    public class GeoFont
    {
        public GeoFont(string fontName, float size) : this(fontName, size, DrawingFontStyles.Regular) { }

        internal GeoFont(string fontName, float size, DrawingFontStyles style)
        {
            FontName = fontName;
            Size = size;
            Style = style;
        }

        /// <summary>
        /// FontName, Size and Style are public on the map engine's GeoFont. Here they are internal.
        /// </summary>
        internal string FontName { get; }
        internal float Size { get; }
        internal DrawingFontStyles Style { get; }
    }

    /// <summary>
    /// In the map engine a style draws the features handed to it. These stub styles have no drawing
    /// members and only keep the settings given to them.
    /// </summary>
    [Serializable]
    public abstract class Style
    {
    }

    [Serializable]
    public class AreaStyle : Style
    {
        public AreaStyle() : this(new GeoPen(GeoColor.StandardColors.Transparent), new GeoSolidBrush(GeoColor.StandardColors.Transparent)) { }

        public AreaStyle(GeoPen outlinePen, GeoSolidBrush fillSolidBrush)
        {
            OutlinePen = outlinePen;
            FillSolidBrush = fillSolidBrush;
        }

        public GeoPen OutlinePen { get; set; }
        public GeoSolidBrush FillSolidBrush { get; set; }
        /// <summary>Set for hatched areas: the hatch pattern and its colour, drawn over the fill.</summary>
        internal GeoHatchStyle? HatchStyle { get; set; }
        internal GeoColor HatchColor { get; set; }
    }

    [Serializable]
    public class LineStyle : Style
    {
        public LineStyle() : this(new GeoPen(GeoColor.StandardColors.Transparent)) { }

        /// <summary>The pen is the outer pen; the inner pen starts transparent.</summary>
        public LineStyle(GeoPen outerPen)
        {
            OuterPen = outerPen;
            InnerPen = new GeoPen(GeoColor.StandardColors.Transparent);
        }

        public GeoPen OuterPen { get; set; }
        public GeoPen InnerPen { get; set; }
    }

    [Serializable]
    public class PointStyle : Style
    {
        internal GeoSolidBrush FillBrush { get; set; } = new GeoSolidBrush(GeoColor.StandardColors.Transparent);
        internal GeoPen OutlinePen { get; set; } = new GeoPen(GeoColor.StandardColors.Transparent);
        internal float Size { get; set; }
    }

    /// <summary>Labels a feature with the value of one of its columns.</summary>
    [Serializable]
    public class TextStyle : Style
    {
        internal string TextColumnName { get; set; } = string.Empty;
        internal GeoFont Font { get; set; } = new GeoFont("Arial", 9);
        public GeoSolidBrush TextSolidBrush { get; set; } = new GeoSolidBrush(GeoColor.StandardColors.Transparent);
        internal GeoPen HaloPen { get; set; }
        internal AreaStyle Mask { get; set; }
        internal float XOffsetInPixel { get; set; }
        public float YOffsetInPixel { get; set; }
        public PointPlacement PointPlacement { get; set; }
        public LabelOverlappingRule OverlappingRule { get; set; }
        public bool LabelAllLineParts { get; set; }
    }

    /// <summary>Draws each feature with the styles of the item whose value equals the feature's ColumnName value.</summary>
    [Serializable]
    public class ValueStyle : Style
    {
        public string ColumnName { get; set; }
        public Collection<ValueItem> ValueItems { get; } = new Collection<ValueItem>();
    }

    [Serializable]
    public class ValueItem
    {
        public ValueItem(string value, Collection<Style> customStyles)
        {
            Value = value;
            CustomStyles = customStyles;
        }

        internal string Value { get; }
        internal Collection<Style> CustomStyles { get; }
    }

    public static class AreaStyles
    {
        public static AreaStyle CreateSimpleAreaStyle(GeoColor fillColor, GeoColor outlineColor) => CreateSimpleAreaStyle(fillColor, outlineColor, 1);

        public static AreaStyle CreateSimpleAreaStyle(GeoColor fillColor, GeoColor outlineColor, float outlineWidth) =>
            new AreaStyle(new GeoPen(outlineColor, outlineWidth), new GeoSolidBrush(fillColor));

        /// <summary>
        /// The map engine fills a hatched area with a hatch brush. This stub fills with a solid
        /// brush of the background colour and only records the pattern and foreground colour in
        /// HatchStyle and HatchColor.
        /// </summary>
        public static AreaStyle CreateHatchStyle(GeoHatchStyle hatchStyle, GeoColor foregroundColor, GeoColor backgroundColor, GeoColor outlineColor) =>
            new AreaStyle(new GeoPen(outlineColor), new GeoSolidBrush(backgroundColor)) { HatchStyle = hatchStyle, HatchColor = foregroundColor };
    }

    public static class PointStyles
    {
        public static PointStyle CreateSimpleCircleStyle(GeoColor fillColor, float size, GeoColor outlineColor, float outlineWidth) =>
            new PointStyle { FillBrush = new GeoSolidBrush(fillColor), OutlinePen = new GeoPen(outlineColor, outlineWidth), Size = size };
    }

    public static class TextStyles
    {
        public static TextStyle CreateSimpleTextStyle(string textColumnName, string fontFamilyName, float fontSize, DrawingFontStyles drawingFontStyle,
            GeoColor fontColor, float xPixelOffset, float yPixelOffset) =>
            new TextStyle
            {
                TextColumnName = textColumnName,
                Font = new GeoFont(fontFamilyName, fontSize, drawingFontStyle),
                TextSolidBrush = new GeoSolidBrush(fontColor),
                XOffsetInPixel = xPixelOffset,
                YOffsetInPixel = yPixelOffset
            };

        public static TextStyle CreateSimpleTextStyle(string textColumnName, string fontFamilyName, float fontSize, DrawingFontStyles drawingFontStyle,
            GeoColor fontColor, GeoColor haloPenColor, float haloPenWidth, float xPixelOffset, float yPixelOffset)
        {
            var style = CreateSimpleTextStyle(textColumnName, fontFamilyName, fontSize, drawingFontStyle, fontColor, xPixelOffset, yPixelOffset);
            style.HaloPen = new GeoPen(haloPenColor, haloPenWidth);
            return style;
        }

        /// <summary>A label drawn on a box painted with the mask style.</summary>
        public static TextStyle CreateMaskTextStyle(string textColumnName, GeoFont textFont, GeoSolidBrush textSolidBrush, AreaStyle maskStyle,
            float xPixelOffset, float yPixelOffset) =>
            new TextStyle
            {
                TextColumnName = textColumnName,
                Font = textFont,
                TextSolidBrush = textSolidBrush,
                Mask = maskStyle,
                XOffsetInPixel = xPixelOffset,
                YOffsetInPixel = yPixelOffset
            };
    }
}
