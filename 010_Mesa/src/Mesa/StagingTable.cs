/*
 * Maps each staging-table kind to a Torlaro table name, derives the staging name by adding an
 * "Import_" prefix, and lists the staging columns for some kinds. Quoting goes through
 * MesaUtilsBase.QuoteName and happens only on the final name.
 */
using System.Collections.Generic;
using System.Text;
using MesaUtilities;

namespace Mesa
{
	public class StagingTable
	{
		public static string GetTorlaroTable(ImportStagingTables tableType)
		{
			return StagingTable.GetTorlaroTable(tableType, true);
		}

		/// <summary>
		/// A kind not handled in the switch gives an empty string, which is returned unquoted.
		/// </summary>
		public static string GetTorlaroTable(ImportStagingTables tableType, bool quoteName)
		{
			string retVal = string.Empty;

			switch (tableType)
			{
				case ImportStagingTables.BulkFieldsTable:
					retVal = "ItemsBulk";
					break;

				case ImportStagingTables.ContactsTable:
					retVal = "ImportContacts";
					break;

				case ImportStagingTables.DefaultSettingsTable:
					retVal = "ImportDefaultSettings";
					break;

				case ImportStagingTables.ExistingObjectsTable:
					retVal = "ImportExistingObjects";
					break;

				case ImportStagingTables.FieldsTable:
					retVal = "ObjectItemXRef";
					break;

				case ImportStagingTables.LinksTable:
					retVal = "ObjectXRef";
					break;

				case ImportStagingTables.ObjectsTable:
					retVal = "Objects";
					break;

				case ImportStagingTables.SecurityTable:
					retVal = "Permission";
					break;

				case ImportStagingTables.UsersTable:
					retVal = "ImportUsers";
					break;

				case ImportStagingTables.LookupsTable:
					retVal = "ObjectLookups";
					break;
			}

			if (quoteName && !string.IsNullOrEmpty(retVal))
				retVal = MesaUtilsBase.QuoteName(retVal);

			return retVal;
		}

		public static string GetStagingTable(ImportStagingTables tableType)
		{
			return StagingTable.GetStagingTable(tableType, true);
		}

		public static string GetStagingTable(ImportStagingTables tableType, bool quoteName)
		{
			// Fetches the name unquoted so the prefix is added before any quoting. ContactsTable
			// gives "ImportContacts", then "Import_ImportContacts", and only then is quoted.
			string torlaroTable = StagingTable.GetTorlaroTable(tableType, false);

			return StagingTable.GetStagingTable(torlaroTable, quoteName);
		}

		public static string GetStagingTable(string torlaroTable, bool quoteName)
		{
			string retVal = string.Empty;

			// An empty Torlaro name gives an empty staging name, with no prefix and no quoting.
			if (!string.IsNullOrEmpty(torlaroTable))
			{
				retVal = string.Format("Import_{0}", torlaroTable);

				if (quoteName)
					retVal = MesaUtilsBase.QuoteName(retVal);
			}

			return retVal;
		}

		/// <summary>
		/// Joins the column list with ", ". LinksTable gives "objectid1, objectid2, type1, type2",
		/// and a kind with no columns gives an empty string.
		/// </summary>
		public static string GetCommaDelimitedColumns(ImportStagingTables tableType)
		{
			StringBuilder retVal = new StringBuilder();

			List<string> columns = StagingTable.GetColumnList(tableType);
			for (int i = 0; i < columns.Count; i++)
			{
				if (retVal.Length > 0) retVal.Append(", ");

				retVal.Append(columns[i]);
			}

			return retVal.ToString();
		}

		/// <summary>
		/// Only six kinds have columns here. Others, such as ContactsTable or UsersTable, get an
		/// empty list, never null.
		/// </summary>
		public static List<string> GetColumnList(ImportStagingTables tableType)
		{
			List<string> retVal = new List<string>();


			switch (tableType)
			{
				case ImportStagingTables.ObjectsTable:
					retVal.Add("objectid");
					retVal.Add("importid");
					retVal.Add("lastimportid");
					retVal.Add("access");
					retVal.Add("type");
					retVal.Add("ownerid");
					retVal.Add("ownersqlid");
					retVal.Add("creatorid");
					retVal.Add("name");
					retVal.Add("created");
					retVal.Add("modified");
					retVal.Add("subtype");
					retVal.Add("priority");
					retVal.Add("inactive");
					break;

				case ImportStagingTables.FieldsTable:
					retVal.Add("objectid");
					retVal.Add("type");
					retVal.Add("val");
					break;
				case ImportStagingTables.BulkFieldsTable:
					retVal.Add("objectid");
					retVal.Add("type");
					retVal.Add("valtext");
					break;

				case ImportStagingTables.LinksTable:
					retVal.Add("objectid1");
					retVal.Add("objectid2");
					retVal.Add("type1");
					retVal.Add("type2");
					break;

				case ImportStagingTables.SecurityTable:
					retVal.Add("objectid");
					retVal.Add("roleid");
					retVal.Add("rolerights");
					break;

				case ImportStagingTables.LookupsTable:
					retVal.Add("parentid");
					retVal.Add("objectid");
					retVal.Add("itemtype");
					break;
			}

			return retVal;
		}
	}
}
