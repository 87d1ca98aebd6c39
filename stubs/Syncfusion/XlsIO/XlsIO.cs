// Stand-in for Syncfusion XlsIO, written from the callers (006 ExportHelper): the interfaces and enums they use.
// The work is handed on to ClosedXML (see Workbook.cs), which writes the real xlsx; csv is written directly.
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace Syncfusion.XlsIO
{
	public enum ExcelVersion { Excel2010 }

	public enum ExcelHAlign { HAlignGeneral, HAlignLeft, HAlignCenter, HAlignRight }

	public enum ExcelBordersIndex { EdgeLeft, EdgeTop, EdgeBottom, EdgeRight }

	public enum ExcelLineStyle { None, Thin, Medium, Double }

	public interface IApplication
	{
		ExcelVersion DefaultVersion { get; set; }
		IWorkbooks Workbooks { get; }
	}

	public interface IWorkbooks
	{
		IWorkbook Create();
		IWorkbook Create(string[] names);
	}

	public interface IWorkbook
	{
		IWorksheets Worksheets { get; }
		IFont CreateFont();
		void SaveAs(Stream stream);
		void Close();
	}

	public interface IWorksheets
	{
		IWorksheet this[int index] { get; }
	}

	public interface IWorksheet
	{
		string Name { get; set; }
		/// <summary>The whole sheet; index it as Range[row, column] or Range[row, column, lastRow, lastColumn] (1-based).</summary>
		IRange Range { get; }
		IRange UsedRange { get; }
		/// <summary>Rows 1..UsedRange.LastRow (index 0 is row 1), each up to its last used column.</summary>
		IRange[] Rows { get; }
		void SetColumnWidth(int column, double width);
		void SaveAs(Stream stream, string separator);
		void SaveAs(Stream stream, string separator, Encoding encoding);
	}

	public interface IRange
	{
		IRange this[int row, int column] { get; }
		IRange this[int row, int column, int lastRow, int lastColumn] { get; }
		string Text { get; set; }
		double Number { get; set; }
		DateTime DateTime { get; set; }
		string HtmlString { set; }
		string NumberFormat { get; set; }
		ExcelHAlign HorizontalAlignment { get; set; }
		int IndentLevel { get; set; }
		IStyle CellStyle { get; }
		int LastRow { get; }
		IRange[] Columns { get; }
		void Merge();
		void AutofitColumns();
		void AutofitRows();
	}

	public interface IStyle
	{
		IFont Font { get; }
		Color Color { get; set; }
		ExcelHAlign HorizontalAlignment { get; set; }
		IBorders Borders { get; }
	}

	public interface IBorders
	{
		IBorder this[ExcelBordersIndex index] { get; }
	}

	public interface IBorder
	{
		ExcelLineStyle LineStyle { get; set; }
	}

	public interface IFont
	{
		bool Bold { get; set; }
		double Size { get; set; }
	}
}
