using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using MesaUtilities;
using Microsoft.Win32;

namespace Mesa
{
	#region class EntityData
	/// <summary>
	/// One object to import: its type number, its Guid, and a list of FieldData values added
	/// through ArrayFieldData.
	/// </summary>
	[Serializable]
	public class EntityData
	{
		#region Member Variables

		/// <summary>
		/// int containing the object's type
		/// </summary>
		private int _objectType;

		/// <summary>
		/// Object's ID
		/// </summary>
		private Guid _objectID;

		/// <summary>
		/// ArrayList of FieldDatas to import
		/// </summary>
		private ArrayList _arrayFieldData = new ArrayList();

		#endregion Member Variables

		/// <summary>
		/// Constructor to use for import_sheet objects--pass in the object's ObjectType.
		/// </summary>
		/// <param name="objectType">
		/// integer value that represents the object's type
		/// </param>
		/// <param name="objectID">
		/// Guid representing the object's ID
		/// </param>
		public EntityData(int objectType, Guid objectID)
		{
			this._objectType = objectType;
			this._objectID = objectID;
		}
		#region Properties

		/// <summary>
		/// Read-only property exposing the object's type
		/// </summary>
		public int ObjectType
		{
			get
			{
				return this._objectType;
			}
		}

		/// <summary>
		/// Read-only property exposing the object's ID
		/// </summary>
		public Guid ObjectID
		{
			get
			{
				return this._objectID;
			}
		}

		/// <summary>
		/// Read-only property exposing the ArrayList of FieldDatas for this entity
		/// </summary>
		public ArrayList ArrayFieldData
		{
			get
			{
				return this._arrayFieldData;
			}
		}
		#endregion Properties
	}
	#endregion class EntityData

	#region struct FieldData
	/// <summary>
	/// A value type, so copies taken from ArrayFieldData are separate from the stored entry; both
	/// fields are set only by the constructor.
	/// </summary>
	[Serializable]
	public struct FieldData
	{
		#region Member Variables

		/// <summary>
		/// String with an arbitrary ID that uniquely identifies this FieldData for
		/// this EntityData object (db fieldname works fine, if it is unique).
		/// </summary>
		private string _fieldID;

		/// <summary>
		/// Various data types.
		/// </summary>
		private object _value;

		#endregion Member Variables


		public FieldData(string fieldID, object value)
		{
			this._fieldID = fieldID;
			this._value = value;
		}
		#region Properties

		/// <summary>
		/// Read-only property exposing this._fieldID
		/// </summary>
		public string FieldID
		{
			get
			{
				return this._fieldID;
			}
		}

		/// <summary>
		/// Read-only property exposing this._value
		/// </summary>
		public object Value
		{
			get
			{
				return this._value;
			}
		}

		#endregion Properties
	}
	#endregion struct FieldData

	/// <summary>
	/// Serializable description of an import source. It maps source table names to container
	/// tables, says which tables link to which and which tables are main tables.
	/// </summary>
	[Serializable]
	public class ImportTables
	{
		/// <summary>
		/// File name of the table definitions for this import type.
		/// </summary>
		public const string ACT7TABLEFILE = "Act7Tables.xml";

		List<ImportDataTable> _dataTables = new List<ImportDataTable>();
		List<ImportLinkingTable> _linkingTables = new List<ImportLinkingTable>();
		/// <summary>
		/// The set of primary tables that the merge dialog will honor so we can build a form for any region
		/// with the user being allowed to select the primary column from the set of possible TableName.ColumnName
		/// strings that we can provide.
		/// </summary>
		List<ImportLinkingTable> _primaryTables = new List<ImportLinkingTable>();
		/// <summary>
		/// A List of integers where each one is the id of an ImportDataTable that is a main table.
		/// </summary>
		List<int> _mainTables = new List<int>();
		ImportUserTable _userTable = null;

		/// <summary>
		/// _dbVersion is parsed from _versionString on first read; VersionString is the serialized
		/// form and DbVersion is XmlIgnore'd.
		/// </summary>
		System.Version _dbVersion = null;
		string _versionString = string.Empty;

		MesaUtilities.UploadFileType _typeOfImport = MesaUtilities.UploadFileType.Invalid;

		public ImportTables()
		{ }

		/// <summary>
		/// Database table (torlaro container table/view)
		/// </summary>
		/// <param name="database"></param>
		/// <param name="table"></param>
		/// <returns></returns>
		public string GetTableName(string database, string table)
		{
			string tableExpr = string.Empty;
			if (!string.IsNullOrEmpty(table))
			{
				// The name is mapped to its CBTable before quoting, so callers pass the source
				// name and get back the container table.
				table = GetCbTable(table);
				tableExpr = GetFullTableName(database, table);
			}
			return tableExpr;
		}

		public static string GetFullTableName(string database, string table)
		{
			string tableExpr = string.Empty;
			if (!string.IsNullOrEmpty(table))
			{
				if (!string.IsNullOrEmpty(database))
				{
					// With a database, "Db" and "T" give the quoted database, then ".[dbo].", then
					// the quoted table. An empty table always gives an empty string.
					tableExpr = string.Format("{0}.[dbo].{1}", MesaUtilsBase.QuoteName(database), MesaUtilsBase.QuoteName(table));
				}
				else
				{
					tableExpr = MesaUtilsBase.QuoteName(table);
				}
			}
			return tableExpr;
		}

		/// <summary>
		/// This function will return tableExpr.columnExpr
		/// </summary>
		/// <param name="database"></param>
		/// <param name="sourceField"></param>
		/// <returns></returns>
		public string GetColumnName(string database, FieldExpression sourceField)
		{
			string name = string.Empty;
			if (sourceField != null)
			{
				if (sourceField.IsStaticString)
					name = string.Format("'{0}'", MesaUtilsBase.PrepareSqlString(sourceField.Field));
				else
					name = GetColumnName(database, sourceField.TableName, sourceField.Field);
			}
			return name;
		}

		public string GetColumnName(string database, string table, string column)
		{
			string name = string.Empty;
			if (!string.IsNullOrEmpty(column))
			{
				string tableExpr = GetTableName(database, table);
				// An empty column, or a table that resolves to nothing, gives an empty string, so
				// callers must check for it before building SQL.
				if (!string.IsNullOrEmpty(tableExpr))
					name = string.Format("{0}.{1}", tableExpr, MesaUtilsBase.QuoteName(column));
			}
			return name;
		}

		public static string GetFullColumnName(string database, string table, string column)
		{
			string name = string.Empty;
			string tableExpr = GetFullTableName(database, table);
			if (!string.IsNullOrEmpty(tableExpr))
				name = string.Format("{0}.{1}", tableExpr, MesaUtilsBase.QuoteName(column));
			return name;
		}

		/// <summary>
		/// Looks up and finds the table.  Similar to GetTableName except that it doesnt quote the table name.  Will find
		/// the DataTable that represents the name provided
		/// </summary>
		/// <param name="actTable">Table name to search for.</param>
		public string GetCbTable(string actTable)
		{
			// Falls back to the name passed in when no mapping exists or its CBTable is empty, so
			// the result is never empty for a non-empty input.
			string tableName = string.Empty;
			ImportDataTable table = FindByTableName(actTable);
			if (table != null)
				tableName = table.CBTable;
			if (string.IsNullOrEmpty(tableName))
				tableName = actTable;
			return tableName;
		}

		/// <summary>
		/// May be a CB View or CB Container table
		/// </summary>
		/// <param name="actTable">Table name to search for.</param>
		public string GetTableName(string actTable)
		{
			string tableName = string.Empty;
			ImportDataTable table = FindByTableName(actTable);
			// Uses the table's own CBTable, view and table priority from
			// ImportDataTable.GetTableName.
			if (table != null)
				tableName = table.GetTableName();
			if (string.IsNullOrEmpty(tableName))
				tableName = actTable;
			return tableName;
		}

		public ImportDataTable FindByTableName(string tableName)
		{
			ImportDataTable importTable = null;
			if (!string.IsNullOrEmpty(tableName) && _dataTables != null)
			{
				ImportDataTable table = null;
				for (int i = 0; i < _dataTables.Count; i++)
				{
					table = _dataTables[i];
					if (table != null)
					{
						// The first match in list order wins, so duplicate table names shadow the
						// later entries.
						if (MesaUtilsBase.StringsAreEqual(tableName, table.TableName))
						{
							importTable = table;
							break;
						}
					}
				}
				// The user table is searched only after the data tables, and only when
				// HasUserTable is true, meaning it has linked columns.
				if (importTable == null)
				{
					if (HasUserTable && MesaUtilsBase.StringsAreEqual(_userTable.TableName, tableName))
					{
						importTable = _userTable;
					}
				}
			}
			return importTable;
		}

		/// <summary>
		/// Looks up whether the parent and child table have a link between them by virtue of a similar linking table.
		/// The parent and child can be reversed in the linking table, its just important that both tables are attached
		/// to the linking table (e.g. it doesnt matter which table the linking table has as Table1 or Table2).
		/// </summary>
		/// <param name="parentTable"></param>
		/// <param name="childTable"></param>
		public ImportLink GetLink(string parentTable, string childTable)
		{
			ImportLink importLink = null;
			// A direct match and a reversed match count equally. The first linking table of either
			// kind in list order is used.
			if (!string.IsNullOrEmpty(parentTable) && !string.IsNullOrEmpty(childTable) && _linkingTables != null)
			{
				ImportDataTable parent = FindByTableName(parentTable);
				ImportDataTable child = FindByTableName(childTable);
				if (parent != null && child != null)
				{
					ImportLinkingTable link = null;
					ImportLinkingTable otherLink = null;
					bool isReversed = false;
					for (int i = 0; i < _linkingTables.Count; i++)
					{
						otherLink = _linkingTables[i];
						if (otherLink != null)
						{
							if (MesaUtilsBase.StringsAreEqual(otherLink.Table1, parentTable) && MesaUtilsBase.StringsAreEqual(otherLink.Table2, childTable))
							{
								link = otherLink;
							}
							else if (MesaUtilsBase.StringsAreEqual(otherLink.Table2, parentTable) && MesaUtilsBase.StringsAreEqual(otherLink.Table1, childTable))
							{
								isReversed = true;
								link = otherLink;
							}
							if (link != null)
							{
								break;
							}
						}
					}
					if (link != null)
					{
						importLink = new ImportLink();
						importLink.Name = link.Name;
						// CB links must be done off the CBTable field, not the table
						if (!string.IsNullOrEmpty(link.CBTable))
						{
							importLink.IsTorlaroTable = true;
							importLink.LinkingTable = link.CBTable;
						}
						else
						{
							importLink.LinkingTable = link.TableName;
						}

						importLink.ParentTable = parent;
						importLink.ChildTable = child;
						if (isReversed)
						{
							importLink.ParentColumn = link.PrimaryColumn2;
							importLink.ChildColumn = link.PrimaryColumn1;
						}
						else
						{
							importLink.ParentColumn = link.PrimaryColumn1;
							importLink.ChildColumn = link.PrimaryColumn2;
						}
						// Looked up in both directions because _primaryTables entries match only
						// one way, Table1 as parent and Table2 as child. Either result may be
						// null.
						importLink.PrimaryLinkParentToChild = GetPrimaryTable(importLink.ParentTable.TableName, importLink.ChildTable.TableName);
						importLink.PrimaryLinkChildToParent = GetPrimaryTable(importLink.ChildTable.TableName, importLink.ParentTable.TableName);
					}
				}
			}
			return importLink;
		}

		/// <summary>
		/// Retrieves the link that defines the primary column for this parent table, given a child table link
		/// </summary>
		private ImportLinkingTable GetPrimaryTable(string parentTable, string childTable)
		{
			ImportLinkingTable primaryTable = null;
			if (!string.IsNullOrEmpty(parentTable) && !string.IsNullOrEmpty(childTable) && _primaryTables != null && _primaryTables.Count > 0)
			{
				ImportLinkingTable linkingTable = null;
				for (int i = 0; i < _primaryTables.Count; i++)
				{
					linkingTable = _primaryTables[i];
					if (linkingTable != null)
					{
						// Unlike GetLink, the direction matters here and a reversed entry is not
						// found.
						if (MesaUtilsBase.StringsAreEqual(linkingTable.Table1, parentTable)
							&& MesaUtilsBase.StringsAreEqual(linkingTable.Table2, childTable))
						{
							primaryTable = linkingTable;
							break;
						}
					}
				}
			}
			return primaryTable;
		}

		/// <summary>
		/// Links from the parent to itself and to every table that is not a main table. Returns
		/// null, not an empty list, when nothing links or the parent is unknown.
		/// </summary>
		public List<ImportLink> GetSecondaryLinks(string parentTable)
		{
			List<ImportLink> links = null;
			ImportDataTable parent = FindByTableName(parentTable);
			if (parent != null)
			{
				ImportDataTable curTable;
				ImportLink link = null;
				for (int i = 0; i < _dataTables.Count; i++)
				{
					curTable = _dataTables[i];
					// The parent's own id passes even if it is a main table, so a self link is
					// included.
					if (curTable.Id == parent.Id || !_mainTables.Contains(curTable.Id))
					{
						link = this.GetLink(parentTable, curTable.TableName);
						if (link != null)
						{
							if (links == null)
								links = new List<ImportLink>();
							links.Add(link);
						}
					}
				}
			}
			return links;
		}

		public bool IsMainTable(ImportDataTable table)
		{
			if (table == null)
				return false;
			return IsMainTable(table.Id);
		}

		private bool IsMainTable(int tableId)
		{
			return (_mainTables != null && _mainTables.Contains(tableId));
		}

		/// <summary>
		/// This method will return a list of main tables that are linked to the table being searched.
		/// It will not return the input table if it is a main table.
		/// </summary>
		/// <param name="tableName">Table name to search for.</param>
		/// <returns></returns>
		public List<ImportDataTable> GetLinkedList(string tableName)
		{
			List<ImportDataTable> tables = null;
			ImportDataTable parent = FindByTableName(tableName);
			if (parent != null)
			{
				ImportDataTable curTable;
				ImportLink link = null;
				for (int i = 0; i < _dataTables.Count; i++)
				{
					curTable = _dataTables[i];
					// Only other main tables are returned; non-main tables are skipped even when
					// linked.
					if (curTable.Id != parent.Id && IsMainTable(curTable.Id))
					{
						link = this.GetLink(tableName, curTable.TableName);
						if (link != null)
						{
							if (tables == null)
								tables = new List<ImportDataTable>();
							tables.Add(curTable);
						}
					}
				}
			}
			return tables;
		}

		/// <summary>
		/// Keeps the order of _dataTables and returns null when there are no main tables.
		/// </summary>
		public List<ImportDataTable> GetMainTables()
		{
			List<ImportDataTable> mainTables = null;
			if (_dataTables != null)
			{
				ImportDataTable datatable = null;
				for (int i = 0; i < _dataTables.Count; i++)
				{
					datatable = _dataTables[i];
					if (this.IsMainTable(datatable))
					{
						if (mainTables == null)
							mainTables = new List<ImportDataTable>();
						mainTables.Add(datatable);
					}
				}
			}
			return mainTables;
		}

		/// <summary>
		/// This will return the first main table matching the Default CB Type, or just the first
		/// main table if no matching table can be found.  Null is returned only if there are no main tables.
		/// </summary>
		/// <returns></returns>
		public ImportDataTable GetDataTable(int objectType, bool defaultOnly)
		{
			ImportDataTable importTable = null;
			List<ImportDataTable> mainTables = this.GetMainTables();
			ImportDataTable table = null;
			for (int i = 0; mainTables != null && i < mainTables.Count; i++)
			{
				table = mainTables[i];
				// An objectType of 0 matches main tables with no ImportObject, because their
				// DefaultTorlaroType is 0.
				if (table.DefaultTorlaroType == objectType)
				{
					importTable = table;
					break;
				}
			}
			// Sometimes there is not a main table that has a DefaultCBType specified, eg.
			// tbl_product -- therefore, if no matching CBType is found, just use the first main table
			if (importTable == null && mainTables != null && mainTables.Count > 0)
			{
				importTable = mainTables[0];
			}
			return importTable;
		}

		[XmlIgnore]
		public System.Version DbVersion
		{
			get
			{
				if (_dbVersion == null)
				{
					if (string.IsNullOrEmpty(_versionString))
						_dbVersion = new System.Version();
					else
						_dbVersion = new System.Version(_versionString);
				}
				return _dbVersion;
			}
			set
			{
				_dbVersion = value;
				if (_dbVersion == null)
					_versionString = string.Empty;
				else
					_versionString = _dbVersion.ToString();
			}
		}

		public string VersionString
		{
			get
			{
				// A value set through DbVersion is written back in Version.ToString form.
				if (_dbVersion == null)
					return _versionString;
				return _dbVersion.ToString();
			}
			set
			{
				_versionString = value;
				// The parsed version is dropped so the next DbVersion read parses the new string.
				_dbVersion = null;
			}
		}

		public List<ImportDataTable> DataTables
		{
			get { return _dataTables; }
			set { _dataTables = value; }
		}

		public List<ImportLinkingTable> LinkingTables
		{
			get { return _linkingTables; }
			set { _linkingTables = value; }
		}

		public List<ImportLinkingTable> PrimaryTables
		{
			get { return _primaryTables; }
			set { _primaryTables = value; }
		}

		public List<int> MainTables
		{
			get { return _mainTables; }
			set { _mainTables = value; }
		}

		public ImportUserTable UserTable
		{
			get { return _userTable; }
			set { _userTable = value; }
		}

		/// <summary>
		/// Enum value that defines what type of import this is
		/// </summary>
		public MesaUtilities.UploadFileType TypeOfImport
		{
			get
			{
				return this._typeOfImport;
			}
			set
			{
				_typeOfImport = value;
			}
		}

		public bool HasUserTable
		{
			get
			{
				// A user table with no linked columns counts as absent, and FindByTableName will
				// not return it.
				return (_userTable != null && _userTable.LinkedTables != null && _userTable.LinkedTables.Count > 0);
			}
		}
	}

	/// <summary>
	/// A join table between Table1 and Table2. PrimaryColumn1 belongs to the Table1 side and
	/// PrimaryColumn2 to the Table2 side.
	/// </summary>
	[Serializable]
	public class ImportLinkingTable
	{
		string name = string.Empty;
		string cbTable = string.Empty;
		string tableName = string.Empty;
		string primaryColumn1 = string.Empty;
		string primaryColumn2 = string.Empty;
		string table1 = string.Empty;
		string table2 = string.Empty;

		public ImportLinkingTable()
		{ }

		public override string ToString()
		{
			return string.Format("{0} - {1}", table1, table2);
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// CB views not used for linking tables, so a CB view table attached is allowed
		/// </summary>
		public string CBTable
		{
			get { return cbTable; }
			set { cbTable = value; }
		}

		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		public string PrimaryColumn1
		{
			get { return primaryColumn1; }
			set { primaryColumn1 = value; }
		}

		public string PrimaryColumn2
		{
			get { return primaryColumn2; }
			set { primaryColumn2 = value; }
		}

		public string Table1
		{
			get { return table1; }
			set { table1 = value; }
		}

		public string Table2
		{
			get { return table2; }
			set { table2 = value; }
		}

		public string GetPrimaryColumn(string tableName)
		{
			string column = string.Empty;
			if (MesaUtilsBase.StringsAreEqual(table1, tableName))
				column = primaryColumn1;
			else if (MesaUtilsBase.StringsAreEqual(table2, tableName))
				column = primaryColumn2;
			return column;
		}

		public string GetChildColumn(ImportDataTable parentTable)
		{
			string column = string.Empty;
			if (parentTable != null)
			{
				// For a self link the table name cannot tell the two sides apart, so the parent's
				// primary column decides which one is the child's.
				if (MesaUtilsBase.StringsAreEqual(table1, table2))
				{
					if (MesaUtilsBase.StringsAreEqual(parentTable.PrimaryColumn, primaryColumn1))
						column = primaryColumn2;
					else
						column = primaryColumn1;
				}
				else
				{
					// Returns empty when the parent is neither Table1 nor Table2.
					if (MesaUtilsBase.StringsAreEqual(parentTable.TableName, table1))
						column = primaryColumn2;
					else if (MesaUtilsBase.StringsAreEqual(parentTable.TableName, table2))
						column = primaryColumn1;
				}
			}
			return column;
		}
	}

	/// <summary>
	/// A resolved link built by ImportTables.GetLink. ParentColumn and ChildColumn are already
	/// ordered for ParentTable and ChildTable.
	/// </summary>
	[Serializable]
	public class ImportLink
	{
		string name = string.Empty;
		ImportLinkingTable primaryLinkParentToChild = null;
		ImportLinkingTable primaryLinkChildToParent = null;
		string linkingTable = string.Empty;
		ImportDataTable parentTable = null;
		ImportDataTable childTable = null;
		string parentColumn = string.Empty;
		string childColumn = string.Empty;

		bool isTorlaroTable = false;

		public ImportLink()
		{ }

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(name))
				return name;
			else if (parentTable != null && childTable != null)
				return string.Format("{0} - {1}", parentTable.TableName, childTable.TableName);
			else
				return linkingTable;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Primary key from linking table joining the parent to the child
		/// </summary>
		public ImportLinkingTable PrimaryLinkParentToChild
		{
			get { return primaryLinkParentToChild; }
			set { primaryLinkParentToChild = value; }
		}

		public ImportLinkingTable PrimaryLinkChildToParent
		{
			get { return primaryLinkChildToParent; }
			set { primaryLinkChildToParent = value; }
		}

		/// <summary>
		/// Name of the linking table
		/// </summary>
		public string LinkingTable
		{
			get { return linkingTable; }
			set { linkingTable = value; }
		}

		public ImportDataTable ParentTable
		{
			get { return parentTable; }
			set { parentTable = value; }
		}

		public ImportDataTable ChildTable
		{
			get { return childTable; }
			set { childTable = value; }
		}

		/// <summary>
		/// This is the primary key from the linking table joining the parent to the child
		/// </summary>
		public string ParentColumn
		{
			get { return parentColumn; }
			set { parentColumn = value; }
		}

		public string ChildColumn
		{
			get { return childColumn; }
			set { childColumn = value; }
		}

		public bool IsTorlaroTable
		{
			get { return isTorlaroTable; }
			set { isTorlaroTable = value; }
		}
	}

	/// <summary>
	/// Definition of one source table. Equality compares only Id, and the Id defaults to -1 until
	/// it is set.
	/// </summary>
	[Serializable]
	public class ImportDataTable : IEquatable<ImportDataTable>
	{
		#region fields

		protected int id = -1;
		protected string namePlural = string.Empty;
		protected string nameSingular = string.Empty;
		protected string namePossessive = string.Empty;
		protected string tableName = string.Empty;
		protected string viewName = string.Empty;
		protected string cbTable = string.Empty;
		protected string primaryColumn = string.Empty;
		/// <summary>
		/// Defaults to the SQL Server Guid column type unless the definition gives another type.
		/// </summary>
		protected string primaryDataType = "uniqueidentifier";
		protected string groupByColumn = string.Empty;
		protected List<string> sortColumns = new List<string>();
		protected List<string> addedColumns = new List<string>();
		protected List<string> hiddenColumns = new List<string>();
		protected ImportObjectNew importObject = null;

		#endregion fields

		public ImportDataTable()
		{ }

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(this.namePlural))
				return namePlural;
			else
				return tableName;
		}

		/// <summary>
		/// Equals is compared only by id, and GetHashCode is not overridden, so hash based
		/// collections will not use this equality.
		/// </summary>
		public bool Equals(ImportDataTable importTable)
		{
			return (importTable != null && importTable.id == id);
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public string NamePlural
		{
			get { return namePlural; }
			set { namePlural = value; }
		}

		public string NameSingular
		{
			get { return nameSingular; }
			set { nameSingular = value; }
		}

		public string NamePossessive
		{
			get { return namePossessive; }
			set { namePossessive = value; }
		}

		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		public string ViewName
		{
			get { return viewName; }
			set { viewName = value; }
		}

		/// <summary>
		/// This returns the 'overarching' name of this table -- ie. for Products the ViewName (tbl_view_products)
		/// is returned instead of the TableName (tbl_products).  
		/// </summary>
		/// <returns></returns>
		public string GetTableName()
		{
			// The priority is CBTable, then ViewName, then TableName, and the first non-empty name
			// is used.
			if (!string.IsNullOrEmpty(cbTable))
				return cbTable;
			else if (!string.IsNullOrEmpty(viewName))
				return viewName;
			else
				return tableName;
		}

		/// <summary>
		/// This returns the 'overarching' name of this table -- ie. for Products the ViewName (tbl_view_products)
		/// is returned instead of the TableName (tbl_products), quoted and using the specified database.  
		/// </summary>
		/// <returns></returns>
		public string GetTableName(string database)
		{
			return ImportTables.GetFullTableName(database, this.GetTableName());
		}

		public string CBTable
		{
			get { return cbTable; }
			set { cbTable = value; }
		}

		public string PrimaryColumn
		{
			get { return primaryColumn; }
			set { primaryColumn = value; }
		}

		public string PrimaryDataType
		{
			get { return primaryDataType; }
			set { primaryDataType = value; }
		}

		public string GetPrimaryColumnName(string database)
		{
			return this.GetColumnName(database, primaryColumn);
		}

		public string GetColumnName(string database, string columnName)
		{
			// Column names are built on the overarching table name, not the raw TableName.
			string tableExpr = this.GetTableName();
			return ImportTables.GetFullColumnName(database, tableExpr, columnName);
		}

		public string GroupByColumn
		{
			get { return groupByColumn; }
			set { groupByColumn = value; }
		}

		public List<string> SortColumns
		{
			get { return sortColumns; }
			set { sortColumns = value; }
		}

		public List<string> AddedColumns
		{
			get { return addedColumns; }
			set { addedColumns = value; }
		}

		public List<string> HiddenColumns
		{
			get { return hiddenColumns; }
			set { hiddenColumns = value; }
		}

		public ImportObjectNew ImportObject
		{
			get { return importObject; }
			set { importObject = value; }
		}

		/// <summary>
		/// DefaultTorlaroType is derived from ImportObject and is not serialized. It is 0 when
		/// there is no ImportObject.
		/// </summary>
		[XmlIgnore]
		public int DefaultTorlaroType
		{
			get
			{
				if (importObject != null)
					return importObject.ObjectType;
				return 0;
			}
		}

		/// <summary>
		/// Null sorts before any table. Names compare case-insensitively.
		/// </summary>
		public static int CompareTableName(ImportDataTable x, ImportDataTable y)
		{
			if (x == null)
			{
				if (y == null)
					return 0;
				else
					return -1;
			}
			else
			{
				if (y == null)
					return 1;
				else
					return string.Compare(x.tableName, y.tableName, true);
			}
		}

		public static int CompareName(ImportDataTable x, ImportDataTable y)
		{
			if (x == null)
			{
				if (y == null)
					return 0;
				else
					return -1;
			}
			else
			{
				if (y == null)
					return 1;
				else
					return string.Compare(x.namePlural, y.namePlural, true);
			}
		}
	}

	/// <summary>
	/// A table that maps source user columns to id columns. It counts in ImportTables only when
	/// LinkedTables is non-empty.
	/// </summary>
	[Serializable]
	public class ImportUserTable : ImportDataTable
	{
		List<ImportUserColumn> linkedTables = new List<ImportUserColumn>();

		public ImportUserTable()
		{ }

		public List<ImportUserColumn> LinkedTables
		{
			get { return linkedTables; }
			set { linkedTables = value; }
		}

		public string GetUserIdColumn(FieldMap fieldMap)
		{
			if (fieldMap != null)
				return GetUserIdColumn(fieldMap.SourceField);

			return string.Empty;
		}

		public string GetUserIdColumn(FieldExpression sourceField)
		{
			if (sourceField != null && !sourceField.IsStaticString)
				return GetUserIdColumn(sourceField.TableName, sourceField.Field);

			return string.Empty;
		}

		public string GetUserIdColumn(string tableName, string columnName)
		{
			if (!string.IsNullOrEmpty(tableName) && !string.IsNullOrEmpty(columnName) && linkedTables != null && linkedTables.Count > 0)
			{
				ImportUserColumn userColumn = null;
				for (int i = 0; i < linkedTables.Count; i++)
				{
					userColumn = linkedTables[i];
					// An entry with no LinkedTableName applies to every table, and the first
					// matching entry in list order wins.
					if (string.IsNullOrEmpty(userColumn.LinkedTableName) || MesaUtilsBase.StringsAreEqual(userColumn.LinkedTableName, tableName))
					{
						// The column matches as either the name or the id, and the id column is
						// always what is returned.
						if (MesaUtilsBase.StringsAreEqual(userColumn.NameColumn, columnName) || MesaUtilsBase.StringsAreEqual(userColumn.IdColumn, columnName))
						{
							return userColumn.IdColumn;
						}
					}
				}
			}
			return string.Empty;
		}
	}

	[Serializable]
	public class ImportUserColumn
	{
		string linkedTableName = string.Empty;
		string nameColumn = string.Empty;
		string idColumn = string.Empty;

		public ImportUserColumn()
		{ }

		public string LinkedTableName
		{
			get { return linkedTableName; }
			set { linkedTableName = value; }
		}

		public string NameColumn
		{
			get { return nameColumn; }
			set { nameColumn = value; }
		}

		public string IdColumn
		{
			get { return idColumn; }
			set { idColumn = value; }
		}
	}

	/// <summary>
	/// Holds the duplicate checking and merge settings used when importing objects.
	/// </summary>
	[Serializable]
	public class DuplicateChecking
	{
		private int objectType = 0;
		private Guid resultSetId = Guid.Empty;
		private Guid importId = Guid.Empty;
		private bool allowBlankFields = false;
		private ImportMergeSettings importMergeSettings = ImportMergeSettings.None;
		private MergeSettings mergeExistingSettings = MergeSettings.MergeToOldestCreateDate;
		private List<string> duplicateFields = new List<string>();
		private List<int> importFields = new List<int>();
		private List<string> fieldList = new List<string>();

		/// <summary>
		/// Parameterless constructor used for serialization; it keeps the field defaults, which are
		/// the same as after Clear.
		/// </summary>
		public DuplicateChecking()
		{ }

		/// <summary>
		/// Constructor overload for creating a copy of another duplicate checking struct.
		/// </summary>
		/// <param name="copyObject">Object to create copy of (if null then values are reset)</param>
		public DuplicateChecking(DuplicateChecking copyObject)
		{
			CopyFrom(copyObject);
		}

		public DuplicateChecking(DataRow dr)
		{
			// Every setting stays at its default unless FindExisting is present and true.
			if (dr != null && dr.Table.Columns.Contains("FindExisting") && MesaUtilsBase.ParseBoolean(dr["FindExisting"], false))
			{
				// a missing CreateIfNotFound column probably means old data, so default to create if not found
				bool createIfNotFound = true;
				if (dr.Table.Columns.Contains("CreateIfNotFound"))
					createIfNotFound = MesaUtilsBase.ParseBoolean(dr["CreateIfNotFound"], false);
				if (dr.Table.Columns.Contains("OverwriteExistingItems"))
				{
					if (MesaUtilsBase.ParseBoolean(dr["OverwriteExistingItems"], false))
					{
						if (createIfNotFound)
							importMergeSettings = ImportMergeSettings.ModifyExisting;
						else
							importMergeSettings = ImportMergeSettings.OnlyImportExisting;
					}
					else
					{
						importMergeSettings = ImportMergeSettings.SkipExisting;
					}
				}
			}
		}

		/// <summary>
		/// used to create a copy of another duplicate checking object.
		/// </summary>
		/// <param name="copyObject">Object to create copy of (if null then values are reset)</param>
		public void CopyFrom(DuplicateChecking copyObject)
		{
			if (copyObject != null)
			{
				this.allowBlankFields = copyObject.allowBlankFields;
				this.importMergeSettings = copyObject.importMergeSettings;
				this.mergeExistingSettings = copyObject.mergeExistingSettings;
				this.objectType = copyObject.objectType;
				this.resultSetId = copyObject.resultSetId;
				this.importId = copyObject.importId;
				// The lists are copied so changes to the copy do not reach the source. A null list
				// in the source makes this throw.
				this.duplicateFields = new List<string>(copyObject.duplicateFields);
				this.importFields = new List<int>(copyObject.importFields);
				this.fieldList = new List<string>(copyObject.fieldList);
			}
			else
			{
				this.Clear();
			}
		}

		/// <summary>
		/// used to reinitialize all of the member variables in this class
		/// </summary>
		public void Clear()
		{
			this.allowBlankFields = false;
			this.importMergeSettings = ImportMergeSettings.None;
			this.mergeExistingSettings = MergeSettings.MergeToOldestCreateDate;
			this.objectType = 0;
			this.resultSetId = Guid.Empty;
			this.importId = Guid.Empty;
			// New lists are created, not cleared, so lists handed out earlier keep their contents.
			this.duplicateFields = new List<string>();			
			this.importFields = new List<int>();
			this.fieldList = new List<string>();
		}

		public int ObjectType
		{
			get
			{
				return objectType;
			}
			set
			{
				objectType = value;
			}
		}

		public Guid ResultSetId
		{
			get
			{
				return resultSetId;
			}
			set
			{
				resultSetId = value;
			}
		}

		public Guid ImportId
		{
			get
			{
				return importId;
			}
			set
			{
				importId = value;
			}
		}

		public bool AllowBlankFields
		{
			get
			{
				return allowBlankFields;
			}
			set
			{
				allowBlankFields = value;
			}
		}

		public ImportMergeSettings ImportMergeSettings
		{
			get
			{
				return importMergeSettings;
			}
			set
			{
				importMergeSettings = value;
			}
		}

		public MergeSettings MergeExistingSettings
		{
			get
			{
				return mergeExistingSettings;
			}
			set
			{
				mergeExistingSettings = value;
			}
		}
		
		public List<string> DuplicateFields
		{
			get
			{
				return duplicateFields;
			}
			set
			{
				duplicateFields = value;
			}
		}

		[XmlIgnore]
		public string DuplicateFieldArgs
		{
			get
			{
				StringBuilder sqlArgs = new StringBuilder();
				if (duplicateFields != null)
				{
					for (int i = 0; i < duplicateFields.Count; i++)
						sqlArgs.AppendFormat("{0};", duplicateFields[i]);
				}
				return sqlArgs.ToString();
			}
		}

		public List<int> ImportFields
		{
			get
			{
				return importFields;
			}
			set
			{
				importFields = value;
			}
		}

		[XmlIgnore]
		public string ImportFieldArgs
		{
			get
			{
				StringBuilder sqlArgs = new StringBuilder();
				if (importFields != null)
				{
					for (int i = 0; i < importFields.Count; i++)
					{
						// Commas go only between entries, so [3,7,9] gives "3,7,9".
						if (sqlArgs.Length > 0)
							sqlArgs.Append(",");

						sqlArgs.Append(importFields[i]);
					}
				}
				return sqlArgs.ToString();
			}
		}

		public List<string> FieldList
		{
			get
			{
				return fieldList;
			}
			set
			{
				fieldList = value;
			}
		}
	}

	/// <summary>
	/// The results of an upload: the target database name, the field list and the errors per
	/// column. All three start out null.
	/// </summary>
	[Serializable]
	public class ImportUploadResults
	{
		public string DatabaseName { get; set; }
		public List<FieldExpression> FieldList { get; set; }
		public List<ImportColumnError> ColumnErrors { get; set; }
	}
}
