using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

namespace MesaUtilities
{
	/// <summary>
	/// Holds the count and message of an error or warning collection           
	/// </summary>
	public class MultiResultMessage
	{
		/// <summary>
		/// A null reader leaves Message and HasWarnings unchanged. Rows with a count of zero or
		/// less, or with no message, are ignored.
		/// </summary>
		public void FromDataReader(SqlDataReader reader)
		{
			if (reader != null)
			{
				List<string> errorMessages = new List<string>();
				this.HasWarnings = false;

				while (reader.Read())
				{
					int errorCnt = MesaUtilsBase.ParseInteger(reader["cnt"], 0);
					string msg = MesaUtilsBase.ParseString(reader["msg"]);
					if ((errorCnt > 0) && !string.IsNullOrEmpty(msg))
					{
						// Each kept row becomes "count message", for example "3 invoices failed".
						// The rows are joined with newlines, so no kept rows gives an empty
						// Message.
						errorMessages.Add(string.Format("{0} {1}", errorCnt, msg));

						// If this is not a complete row, it is a warning
						if (!MesaUtilsBase.ParseBoolean(reader["iscompleterow"], false))
						{
							// One incomplete row is enough to mark the whole result as a warning.
							this.HasWarnings = true;
						}
					}
				}
				this.Message = string.Join(Environment.NewLine, errorMessages);
			}
		}

		public string Message { get; set; }
		public bool HasWarnings { get; set; }
	}
}
