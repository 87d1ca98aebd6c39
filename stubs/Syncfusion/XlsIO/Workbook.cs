// Stand-in for Syncfusion XlsIO, written from the callers (006 ExportHelper): ExcelEngine and the workbook,
// sheet, range and style objects, handing the work on to ClosedXML (cells, styles, merges, xlsx saving).
// A sheet saved as csv is written here from the cells' text, formatted through ExcelNumberFormat.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using ExcelNumberFormat;

namespace Syncfusion.XlsIO
{
	public class ExcelEngine : IDisposable
	{
		private readonly Application _application = new Application();

		public IApplication Excel => _application;

		public void Dispose()
		{
			foreach (var workbook in _application.Opened)
				workbook.Close();
			_application.Opened.Clear();
		}

		private class Application : IApplication, IWorkbooks
		{
			internal readonly List<Workbook> Opened = new List<Workbook>();

			/// <summary>
			/// DefaultVersion is stored but never read, so saving always writes .xlsx. XlsIO uses
			/// it to choose the file format, for example the binary .xls for Excel97to2003.
			/// </summary>
			public ExcelVersion DefaultVersion { get; set; }
			public IWorkbooks Workbooks => this;

			public IWorkbook Create() => Create(new[] { "Sheet1" });

			public IWorkbook Create(string[] names)
			{
				var workbook = new Workbook(names);
				Opened.Add(workbook);
				return workbook;
			}
		}
	}

	internal class Workbook : IWorkbook, IWorksheets
	{
		private XLWorkbook _book = new XLWorkbook();

		public Workbook(string[] names)
		{
			foreach (var name in names)
				_book.Worksheets.Add(Worksheet.Fit(name));
		}

		public IWorksheets Worksheets => this;
		public IWorksheet this[int index] => new Worksheet(_book.Worksheet(index + 1));

		public IFont CreateFont() => new Font(_book.Style.Font.Bold, _book.Style.Font.FontSize);

		public void SaveAs(Stream stream) => _book.SaveAs(stream);

		public void Close()
		{
			_book?.Dispose();
			_book = null;
		}
	}

	internal class Worksheet : IWorksheet
	{
		private readonly IXLWorksheet _sheet;

		public Worksheet(IXLWorksheet sheet) { _sheet = sheet; }

		public string Name { get => _sheet.Name; set => _sheet.Name = Fit(value); }

		/// <summary>A sheet name cut to the 31 characters a workbook allows.</summary>
		internal static string Fit(string name) => name != null && name.Length > 31 ? name.Substring(0, 31) : name;

		public IRange Range => new Range(_sheet);
		public IRange UsedRange => new Range(_sheet.RangeUsed() ?? _sheet.Range(1, 1, 1, 1));

		public IRange[] Rows => Enumerable.Range(1, UsedRange.LastRow)
			.Select(r => (IRange)new Range(_sheet.Range(r, 1, r, _sheet.Row(r).LastCellUsed()?.Address.ColumnNumber ?? 1)))
			.ToArray();

		public void SetColumnWidth(int column, double width) => _sheet.Column(column).Width = width;

		public void SaveAs(Stream stream, string separator) => SaveAs(stream, separator, new UTF8Encoding(false));

		public void SaveAs(Stream stream, string separator, Encoding encoding)
		{
			var used = _sheet.RangeUsed();
			using (var writer = new StreamWriter(stream, encoding, 4096, true))
			{
				if (used == null)
					return;
				int lastColumn = used.RangeAddress.LastAddress.ColumnNumber;
				for (int row = 1; row <= used.RangeAddress.LastAddress.RowNumber; row++)
				{
					var fields = Enumerable.Range(1, lastColumn).Select(col => CsvField(XlsIO.Range.Display(_sheet.Cell(row, col)), separator));
					writer.Write(string.Join(separator, fields) + "\r\n");
				}
			}
		}

		private static string CsvField(string value, string separator)
		{
			if (value.Contains(separator) || value.Contains("\"") || value.Contains("\n") || value.Contains("\r"))
				return "\"" + value.Replace("\"", "\"\"") + "\"";
			return value;
		}
	}

	internal class Range : IRange, IStyle, IBorders
	{
		private readonly IXLWorksheet _sheet;
		private IXLRange _whole;

		public Range(IXLRange range) { _whole = range; _sheet = range.Worksheet; }

		/// <summary>The whole sheet, made into a ClosedXML range only when used as one.</summary>
		public Range(IXLWorksheet sheet) { _sheet = sheet; }

		private IXLRange XL => _whole ?? (_whole = _sheet.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber));

		private IXLCell First => XL.FirstCell();

		/// <summary>The text a cell shows: its number format applied through ExcelNumberFormat.</summary>
		internal static string Display(IXLCell cell)
		{
			if (cell.HasRichText)
				return cell.RichText.Text;
			var format = cell.Style.NumberFormat.Format;
			if ((cell.DataType == XLDataType.Number || cell.DataType == XLDataType.DateTime) && !string.IsNullOrEmpty(format))
				return new NumberFormat(format).Format(cell.Value, CultureInfo.CurrentCulture, false);
			return cell.GetFormattedString();
		}

		public IRange this[int row, int column] => this[row, column, row, column];

		public IRange this[int row, int column, int lastRow, int lastColumn] =>
			new Range(_sheet.Range(row, column, lastRow, lastColumn));

		public string Text
		{
			get => Display(First);
			set { foreach (var cell in XL.Cells(false)) cell.SetValue(value ?? string.Empty); }
		}

		public double Number
		{
			get => First.GetDouble();
			set { foreach (var cell in XL.Cells(false)) cell.SetValue(value); }
		}

		public DateTime DateTime
		{
			get => First.GetDateTime();
			set { foreach (var cell in XL.Cells(false)) cell.SetValue(value); }
		}

		/// <summary>Rich text from simple HTML: b/strong, i/em, u and br/p/div line breaks; other tags are dropped.</summary>
		public string HtmlString
		{
			set
			{
				var richText = First.RichText;
				richText.ClearText();
				bool bold = false, italic = false, underline = false;
				foreach (Match m in Regex.Matches(value ?? string.Empty, @"<(/?)([a-zA-Z]+)[^>]*>|[^<]+|<"))
				{
					if (!m.Groups[2].Success)
					{
						var piece = richText.AddText(WebUtility.HtmlDecode(m.Value));
						piece.SetBold(bold).SetItalic(italic).SetUnderline(underline ? XLFontUnderlineValues.Single : XLFontUnderlineValues.None);
						continue;
					}
					bool open = m.Groups[1].Value.Length == 0;
					switch (m.Groups[2].Value.ToLowerInvariant())
					{
						case "b": case "strong": bold = open; break;
						case "i": case "em": italic = open; break;
						case "u": underline = open; break;
						case "br": richText.AddText(Environment.NewLine); break;
						case "p": case "div": if (!open) richText.AddText(Environment.NewLine); break;
					}
				}
			}
		}

		public string NumberFormat
		{
			get => XL.Style.NumberFormat.Format;
			set => XL.Style.NumberFormat.Format = value;
		}

		public ExcelHAlign HorizontalAlignment
		{
			get
			{
				switch (XL.Style.Alignment.Horizontal)
				{
					case XLAlignmentHorizontalValues.Left: return ExcelHAlign.HAlignLeft;
					case XLAlignmentHorizontalValues.Center: return ExcelHAlign.HAlignCenter;
					case XLAlignmentHorizontalValues.Right: return ExcelHAlign.HAlignRight;
					default: return ExcelHAlign.HAlignGeneral;
				}
			}
			set
			{
				XL.Style.Alignment.Horizontal =
					value == ExcelHAlign.HAlignLeft ? XLAlignmentHorizontalValues.Left :
					value == ExcelHAlign.HAlignCenter ? XLAlignmentHorizontalValues.Center :
					value == ExcelHAlign.HAlignRight ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.General;
			}
		}

		public int IndentLevel
		{
			get => XL.Style.Alignment.Indent;
			set => XL.Style.Alignment.Indent = value;
		}

		public IStyle CellStyle => this;
		public IFont Font => new Font(XL.Style.Font);

		public Color Color
		{
			get => XL.Style.Fill.BackgroundColor.Color;
			set => XL.Style.Fill.BackgroundColor = XLColor.FromColor(value);
		}

		public IBorders Borders => this;
		public IBorder this[ExcelBordersIndex index] => new Border(XL.Style.Border, index);

		public int LastRow => XL.RangeAddress.LastAddress.RowNumber;

		public IRange[] Columns => XL.Columns().Select(c => (IRange)new Range(c.AsRange())).ToArray();

		public void Merge() => XL.Merge();

		public void AutofitColumns() => _sheet
			.Columns(XL.RangeAddress.FirstAddress.ColumnNumber, XL.RangeAddress.LastAddress.ColumnNumber).AdjustToContents();

		public void AutofitRows() => _sheet
			.Rows(XL.RangeAddress.FirstAddress.RowNumber, XL.RangeAddress.LastAddress.RowNumber).AdjustToContents();
	}

	internal class Border : IBorder
	{
		/// <summary>
		/// Only None, Thin, Medium and Double are mapped. Reading any other ClosedXML style gives
		/// None, and setting any other ExcelLineStyle, such as Thick or Dashed, makes IndexOf give
		/// -1 and the array lookup throw. XlsIO supports those styles.
		/// </summary>
		private static readonly ExcelLineStyle[] Styles = { ExcelLineStyle.None, ExcelLineStyle.Thin, ExcelLineStyle.Medium, ExcelLineStyle.Double };
		private static readonly XLBorderStyleValues[] XLStyles = { XLBorderStyleValues.None, XLBorderStyleValues.Thin, XLBorderStyleValues.Medium, XLBorderStyleValues.Double };
		private readonly IXLBorder _border;
		private readonly ExcelBordersIndex _index;

		public Border(IXLBorder border, ExcelBordersIndex index) { _border = border; _index = index; }

		public ExcelLineStyle LineStyle
		{
			get
			{
				var style = _index == ExcelBordersIndex.EdgeLeft ? _border.LeftBorder : _index == ExcelBordersIndex.EdgeTop ? _border.TopBorder
					: _index == ExcelBordersIndex.EdgeBottom ? _border.BottomBorder : _border.RightBorder;
				int i = Array.IndexOf(XLStyles, style);
				return i < 0 ? ExcelLineStyle.None : Styles[i];
			}
			set
			{
				var style = XLStyles[Array.IndexOf(Styles, value)];
				// Every index other than left, top and bottom falls to the right edge. So XlsIO's
				// DiagonalUp and DiagonalDown, which draw diagonal lines there, set the right
				// border here.
				switch (_index)
				{
					case ExcelBordersIndex.EdgeLeft: _border.LeftBorder = style; break;
					case ExcelBordersIndex.EdgeTop: _border.TopBorder = style; break;
					case ExcelBordersIndex.EdgeBottom: _border.BottomBorder = style; break;
					default: _border.RightBorder = style; break;
				}
			}
		}
	}

	/// <summary>A cell's font (handed on to ClosedXML), or a free-standing one from IWorkbook.CreateFont.</summary>
	internal class Font : IFont
	{
		private readonly IXLFont _font;
		private bool _bold;
		private double _size;

		public Font(IXLFont font) { _font = font; }
		public Font(bool bold, double size) { _bold = bold; _size = size; }

		public bool Bold
		{
			get => _font?.Bold ?? _bold;
			set { if (_font != null) _font.Bold = value; else _bold = value; }
		}

		public double Size
		{
			get => _font?.FontSize ?? _size;
			set { if (_font != null) _font.FontSize = value; else _size = value; }
		}
	}
}
