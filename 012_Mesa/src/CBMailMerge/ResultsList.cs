/*
 * Holds the per-item outcome rows that ProgressPresenter receives while polling a merge, each read
 * from a DataRow of the status response into a ResultInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Infragistics.Win.UltraWinListView;
using Mesa;
using MesaUtilities;
using Domain;

namespace CBMailMerge
{
	public class ResultsList : List<ResultInfo>
	{
		public ResultsList()
			: base()
		{
		}
	}

	/// <summary>
	/// Column values are read once, at construction.
	/// </summary>
	public class ResultInfo
	{
		int _rownbr;
		Guid _objectid;
		bool _successful;
		string _name;
		string _address;
		string _statusmessage;
		DateTime _senttime;

		public ResultInfo(DataRow dataRow)
		{
			// A column missing from the table yields a fallback instead of an exception: -1,
			// Guid.Empty, false, an empty string or DateTime.MinValue.
			_rownbr = GetColumnValueInt(dataRow, "rownbr");
			_objectid = GetColumnValueGuid(dataRow, "objectid");
			_successful = GetColumnValueBool(dataRow, "successful");
			_name = GetColumnValueString(dataRow, "name");
			_address = GetColumnValueString(dataRow, "address");
			_statusmessage = GetColumnValueString(dataRow, "statusmessage");
			_senttime = GetColumnValueDate(dataRow, "senttime");
		}

		/// <summary>
		/// -1 is also passed to ParseInteger as its fallback when the column is present.
		/// </summary>
		int GetColumnValueInt(DataRow dataRow, string columnName)
		{
			if (dataRow.Table.Columns.Contains(columnName))
				return MesaUtilsBase.ParseInteger(dataRow[columnName], -1);

			return -1;
		}

		Guid GetColumnValueGuid(DataRow dataRow, string columnName)
		{
			if (dataRow.Table.Columns.Contains(columnName))
				return MesaUtilsBase.ParseGuid(dataRow[columnName]);

			return Guid.Empty;
		}

		string GetColumnValueString(DataRow dataRow, string columnName)
		{
			if (dataRow.Table.Columns.Contains(columnName))
				return MesaUtilsBase.ParseString(dataRow[columnName]);

			return string.Empty;
		}

		bool GetColumnValueBool(DataRow dataRow, string columnName)
		{
			if (dataRow.Table.Columns.Contains(columnName))
				return MesaUtilsBase.ParseBoolean(dataRow[columnName], false);

			return false;
		}

		DateTime GetColumnValueDate(DataRow dataRow, string columnName)
		{
			if (dataRow.Table.Columns.Contains(columnName))
				return MesaUtilsBase.ParseDate(dataRow[columnName]);

			return DateTime.MinValue;
		}

		/// <summary>
		/// ProgressPresenter stores this as the last row seen and sends it with the next status
		/// request.
		/// </summary>
		public int RowNbr
		{
			get { return _rownbr; }
		}

		public string Name
		{
			get { return _name; }
		}

		public string StatusMessage
		{
			get { return _statusmessage; }
		}

		public bool Successful
		{
			get { return _successful; }
		}

		/// <summary>
		/// Taken from the address column.
		/// </summary>
		public string EmailAddress
		{
			get { return _address; }
		}
	}
}
