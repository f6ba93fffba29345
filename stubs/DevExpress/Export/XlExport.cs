// Stand-in for DevExpress spreadsheet export (DevExpress.Export.Xl): writes rows, cells and their formatting in order and
// hands the workbook on to ClosedXML, which writes the .xlsx file.
using System;
using System.IO;
using ClosedXML.Excel;
using DevExpress.Export.Xl;

namespace DevExpress.Export
{
    public static class XlExport
    {
        public static IXlExporter CreateExporter(XlDocumentFormat documentFormat)
        {
            // Only Xlsx is accepted here: Xls and Csv throw NotSupportedException in this stub,
            // unlike DevExpress, whose XlExport.CreateExporter also returns exporters for the Xls
            // and Csv formats.
            if (documentFormat != XlDocumentFormat.Xlsx)
                throw new NotSupportedException("Only the Xlsx format is written.");
            return new ClosedXmlExporter();
        }

        private class ClosedXmlExporter : IXlExporter
        {
            public IXlDocument CreateDocument(Stream stream) { return new Document(stream); }
        }

        /// <summary>The workbook: written to the stream when the document is disposed.</summary>
        private class Document : IXlDocument
        {
            private readonly Stream stream;
            private readonly XLWorkbook workbook = new XLWorkbook();
            public Document(Stream stream) { this.stream = stream; }
            public IXlSheet CreateSheet() { return new Sheet(workbook.Worksheets.Add("Sheet" + (workbook.Worksheets.Count + 1))); }
            public void Dispose()
            {
                workbook.SaveAs(stream);
                stream.Flush();
                workbook.Dispose();
            }
        }

        private class Sheet : IXlSheet
        {
            private readonly IXLWorksheet worksheet;
            private int rowCount, columnCount;
            public Sheet(IXLWorksheet worksheet) { this.worksheet = worksheet; }
            public string Name { get { return worksheet.Name; } set { worksheet.Name = value; } }
            public IXlRow CreateRow() { return new Row(worksheet.Row(++rowCount)); }
            public IXlColumn CreateColumn() { return new Column(worksheet.Column(++columnCount)); }
            public void Dispose() { }
        }

        private class Column : IXlColumn
        {
            private readonly IXLColumn column;
            private int widthInPixels;
            public Column(IXLColumn column) { this.column = column; }
            /// <summary>Excel widths count characters of the default font, about 7 pixels each plus 5 of padding.</summary>
            public int WidthInPixels
            {
                get { return widthInPixels; }
                set { widthInPixels = value; column.Width = Math.Max(0, value - 5) / 7.0; }
            }
            public void Dispose() { }
        }

        private class Row : IXlRow
        {
            private readonly IXLRow row;
            private int cellCount;
            public Row(IXLRow row) { this.row = row; }
            public IXlCell CreateCell() { return new Cell(row.Cell(++cellCount)); }
            public void Dispose() { }
        }

        private class Cell : IXlCell
        {
            private readonly IXLCell cell;
            private XlVariantValue value;
            private XlCellFormatting formatting;
            public Cell(IXLCell cell) { this.cell = cell; }

            public XlVariantValue Value
            {
                get { return value; }
                set
                {
                    this.value = value;
                    if (value.Object == null) cell.Clear(XLClearOptions.Contents);
                    else cell.SetValue(value.Object);
                }
            }

            public XlCellFormatting Formatting
            {
                get { return formatting; }
                set
                {
                    formatting = null;
                    cell.Style = XLWorkbook.DefaultStyle;
                    ApplyFormatting(value);
                }
            }

            /// <summary>Lays the given formatting over the cell's own: only the parts it sets change.</summary>
            public void ApplyFormatting(XlCellFormatting value)
            {
                if (value == null) return;
                if (formatting == null) formatting = new XlCellFormatting();
                formatting.MergeFrom(value);
                var style = cell.Style;
                if (value.Font != null)
                {
                    if (value.Font.Name != null) style.Font.FontName = value.Font.Name;
                    if (value.Font.Size > 0) style.Font.FontSize = value.Font.Size;
                    style.Font.Bold = value.Font.Bold;
                }
                if (value.Fill != null)
                    style.Fill.BackgroundColor = ToColor(value.Fill.BackColor);
                if (value.Alignment != null)
                {
                    style.Alignment.Horizontal = (XLAlignmentHorizontalValues)Enum.Parse(typeof(XLAlignmentHorizontalValues), value.Alignment.HorizontalAlignment.ToString());
                    style.Alignment.Vertical = (XLAlignmentVerticalValues)Enum.Parse(typeof(XLAlignmentVerticalValues), value.Alignment.VerticalAlignment.ToString());
                }
                if (value.Border != null)
                {
                    var b = value.Border;
                    if (b.TopLineStyle != XlBorderLineStyle.None) { style.Border.TopBorder = ToLine(b.TopLineStyle); style.Border.TopBorderColor = ToColor(b.TopColor); }
                    if (b.BottomLineStyle != XlBorderLineStyle.None) { style.Border.BottomBorder = ToLine(b.BottomLineStyle); style.Border.BottomBorderColor = ToColor(b.BottomColor); }
                    if (b.LeftLineStyle != XlBorderLineStyle.None) { style.Border.LeftBorder = ToLine(b.LeftLineStyle); style.Border.LeftBorderColor = ToColor(b.LeftColor); }
                    if (b.RightLineStyle != XlBorderLineStyle.None) { style.Border.RightBorder = ToLine(b.RightLineStyle); style.Border.RightBorderColor = ToColor(b.RightColor); }
                }
                if (value.NumberFormat != null)
                    style.NumberFormat.Format = value.NumberFormat.FormatCode;
            }

            private static XLColor ToColor(XlColor color) { return color == null ? XLColor.NoColor : XLColor.FromArgb(color.Argb); }
            private static XLBorderStyleValues ToLine(XlBorderLineStyle style) { return (XLBorderStyleValues)Enum.Parse(typeof(XLBorderStyleValues), style.ToString()); }

            public void Dispose() { }
        }
    }
}

namespace DevExpress.Export.Xl
{
    public enum XlDocumentFormat { Xlsx, Xls, Csv }
    public enum XlBorderLineStyle { None, Thin, Medium, Dashed, Dotted, Thick, Double, Hair }
    public enum XlFontSchemeStyles { None, Major, Minor }
    public enum XlHorizontalAlignment { General, Left, Center, Right, Fill, Justify }
    public enum XlVerticalAlignment { Top, Center, Bottom, Justify }

    public interface IXlExporter { IXlDocument CreateDocument(Stream stream); }
    public interface IXlDocument : IDisposable { IXlSheet CreateSheet(); }
    public interface IXlSheet : IDisposable
    {
        string Name { get; set; }
        IXlRow CreateRow();
        IXlColumn CreateColumn();
    }
    public interface IXlColumn : IDisposable { int WidthInPixels { get; set; } }
    public interface IXlRow : IDisposable { IXlCell CreateCell(); }
    public interface IXlCell : IDisposable
    {
        XlVariantValue Value { get; set; }
        XlCellFormatting Formatting { get; set; }
        void ApplyFormatting(XlCellFormatting formatting);
    }

    /// <summary>A cell value: text, number or date; null leaves the cell empty.</summary>
    public struct XlVariantValue
    {
        private XlVariantValue(object value) { Object = value; }
        public object Object { get; private set; }
        public static implicit operator XlVariantValue(string value) { return new XlVariantValue(value); }
        public static implicit operator XlVariantValue(double value) { return new XlVariantValue(value); }
        public static implicit operator XlVariantValue(int value) { return new XlVariantValue(value); }
        public static implicit operator XlVariantValue(DateTime value) { return new XlVariantValue(value); }
    }

    public class XlColor
    {
        private XlColor(int argb) { Argb = argb; }
        public int Argb { get; private set; }
        public static XlColor FromArgb(int red, int green, int blue) { return new XlColor(unchecked((int)0xFF000000) | (red << 16) | (green << 8) | blue); }
    }

    public class XlFont
    {
        public string Name { get; set; }
        public double Size { get; set; }
        public bool Bold { get; set; }
        public XlFontSchemeStyles SchemeStyle { get; set; }
        internal XlFont Clone() { return (XlFont)MemberwiseClone(); }
    }

    public class XlFill
    {
        public XlColor BackColor { get; private set; }
        public static XlFill SolidFill(XlColor color) { return new XlFill { BackColor = color }; }
    }

    public class XlCellAlignment
    {
        public XlHorizontalAlignment HorizontalAlignment { get; set; }
        public XlVerticalAlignment VerticalAlignment { get; set; }
        internal XlCellAlignment Clone() { return (XlCellAlignment)MemberwiseClone(); }
    }

    public class XlNumberFormat
    {
        private XlNumberFormat(string formatCode) { FormatCode = formatCode; }
        public string FormatCode { get; private set; }
        public static XlNumberFormat Number { get { return new XlNumberFormat("0"); } }
        public static XlNumberFormat Number2 { get { return new XlNumberFormat("0.00"); } }
        public static explicit operator XlNumberFormat(string formatCode) { return new XlNumberFormat(formatCode); }
    }

    public class XlBorder
    {
        public XlColor TopColor { get; set; }
        public XlColor BottomColor { get; set; }
        public XlColor LeftColor { get; set; }
        public XlColor RightColor { get; set; }
        public XlBorderLineStyle TopLineStyle { get; set; }
        public XlBorderLineStyle BottomLineStyle { get; set; }
        public XlBorderLineStyle LeftLineStyle { get; set; }
        public XlBorderLineStyle RightLineStyle { get; set; }

        public static XlBorder OutlineBorders(XlColor color, XlBorderLineStyle lineStyle)
        {
            return new XlBorder
            {
                TopColor = color, BottomColor = color, LeftColor = color, RightColor = color,
                TopLineStyle = lineStyle, BottomLineStyle = lineStyle, LeftLineStyle = lineStyle, RightLineStyle = lineStyle
            };
        }
        internal XlBorder Clone() { return (XlBorder)MemberwiseClone(); }
    }

    /// <summary>Font, fill, alignment, border and number format of a cell; a part left null is not changed.</summary>
    public class XlCellFormatting
    {
        public XlFont Font { get; set; }
        public XlFill Fill { get; set; }
        public XlCellAlignment Alignment { get; set; }
        public XlBorder Border { get; set; }
        public XlNumberFormat NumberFormat { get; set; }

        /// <summary>Copies every part, so later changes to this formatting leave the source alone.</summary>
        public void CopyFrom(XlCellFormatting source)
        {
            Font = source.Font == null ? null : source.Font.Clone();
            Fill = source.Fill;
            Alignment = source.Alignment == null ? null : source.Alignment.Clone();
            Border = source.Border == null ? null : source.Border.Clone();
            NumberFormat = source.NumberFormat;
        }

        internal void MergeFrom(XlCellFormatting source)
        {
            if (source.Font != null) Font = source.Font.Clone();
            if (source.Fill != null) Fill = source.Fill;
            if (source.Alignment != null) Alignment = source.Alignment.Clone();
            if (source.Border != null) Border = source.Border.Clone();
            if (source.NumberFormat != null) NumberFormat = source.NumberFormat;
        }

        public static implicit operator XlCellFormatting(XlNumberFormat numberFormat) { return new XlCellFormatting { NumberFormat = numberFormat }; }
        public static implicit operator XlCellFormatting(XlBorder border) { return new XlCellFormatting { Border = border }; }
    }
}
