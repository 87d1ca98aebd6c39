/*
 * Holds the settings of one saved tabular view (name, description, sort, filter, visibility flags
 * and stored query) and builds them from a data row by reading named columns one by one.
 * ReadTabularViewInfo first fills the caller's field list through LoadFields, then asks the API
 * for the view row of an object type and view type. If no row exists, it writes a blank view with
 * TabularViewUpdate and reads again, so the first row can then be wrapped. Activity objects get a
 * fixed field list from LoadActivityFields, while other types take the fields FindObject reports.
 * ViewSizeEventArgs carries a view size to event handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace SolvoTro
{
	/// <summary>
	/// Integer IDs and types default to -1 when nothing is stored; the parameterless constructor
	/// also sets the name, sort and filter strings to empty so callers need not check them for
	/// null.
	/// </summary>
	public class TabularViewInfo
	{
		int _ID;
		int _queryID;
		Guid _searchID;
		bool _public;
		bool _protected;
		bool _isdefault;
		string _name;
		string _description;
		int _viewType;
		int _objectType;
		string _sortBy;
		string _sortOrder;
		string _filterOptions;
		bool _showFromLinked;
		bool _isReadOnly;
		/// <summary>
		/// Keeps the row the instance was built from; only the row constructor assigns it.
		/// </summary>
		DataRow _dataRow;

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		public int StoredQueryID
		{
			get { return _queryID; }
			set { _queryID = value; }
		}
		public bool Public
		{
			get { return _public; }
			set { _public = value; }
		}
		public bool Protected
		{
			get { return _protected; }
			set { _protected = value; }
		}
		public bool Default
		{
			get { return _isdefault; }
			set { _isdefault = value; }
		}
		public int ViewType
		{
			get { return _viewType; }
			set { _viewType = value; }
		}
		public string SortBy
		{
			get { return _sortBy; }
			set { _sortBy = value; }
		}
		public string SortOrder
		{
			get { return _sortOrder; }
			set { _sortOrder = value; }
		}
		public int ObjectType
		{
			get { return _objectType; }
			set { _objectType = value; }
		}
		public string FilterOptions
		{
			get { return _filterOptions; }
			set { _filterOptions = value; }
		}

		/// <summary>
		/// Has no setter, so its value can come only from a data row or from Copy.
		/// </summary>
		public bool ShowFromLinked
		{
			get { return _showFromLinked; }
		}

		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set { _isReadOnly = value; }
		}

		public Guid SearchID
		{
			get { return _searchID; }
			set { _searchID = value; }
		}
        
        public TabularViewInfo()
		{
			_ID = -1;
			_viewType = -1;
			_objectType = -1;
			_name = string.Empty;
			_queryID = -1;
			_showFromLinked = false;
			_public = false;
			_protected = false;
			_isdefault = false;
			_isReadOnly = false;
			_sortBy = string.Empty;
			_sortOrder = string.Empty;
			_filterOptions = string.Empty;
		}

		/// <summary>
		/// Each column is parsed with a fallback (-1 for integers, false for booleans), so null or
		/// unparsable values give the same defaults as the parameterless constructor. A missing
		/// column makes the DataRow indexer throw. The handler then reports it, fields parsed
		/// before the failure keep their values, and the rest stay at type defaults (0, false,
		/// null).
		/// </summary>
		public TabularViewInfo( DataRow row )
		{
			_dataRow = row;

			try
			{
				this._ID = MesaUtilities.MesaUtilsBase.ParseInteger( row[ "id" ], -1 );
				this._viewType = MesaUtilities.MesaUtilsBase.ParseInteger( row[ "viewtype" ], -1 );
				this._objectType = MesaUtilities.MesaUtilsBase.ParseInteger( row[ "objecttype" ], -1 );
				this._name = MesaUtilities.MesaUtilsBase.ParseString( row[ "name" ] );
				this._description = MesaUtilities.MesaUtilsBase.ParseString( row[ "description" ] );
				this._queryID = MesaUtilities.MesaUtilsBase.ParseInteger( row[ "queryid" ], -1 );
				this._public = MesaUtilities.MesaUtilsBase.ParseBoolean( row[ "public" ], false );
				this._protected = MesaUtilities.MesaUtilsBase.ParseBoolean( row[ "protected" ], false );
				this._isdefault = MesaUtilities.MesaUtilsBase.ParseBoolean( row[ "default" ], false );
				this._sortBy = MesaUtilities.MesaUtilsBase.ParseString( row[ "sortby" ] );
				this._sortOrder = MesaUtilities.MesaUtilsBase.ParseString( row[ "sortorder" ] );
				this._filterOptions = MesaUtilities.MesaUtilsBase.ParseString( row[ "filteroptions" ] );
				this._showFromLinked = MesaUtilities.MesaUtilsBase.ParseBoolean( row[ "showfromlinked" ], false );
				this._isReadOnly = MesaUtilities.MesaUtilsBase.ParseBoolean( row[ "readonly" ], false );
			}
			catch( Exception ex )
			{
				Mesa.CustomExceptionHandler.HandleException( ex );
			}
		}

		/// <summary>
		/// Copies through Copy, so _dataRow and SearchID stay at their defaults in the new
		/// instance.
		/// </summary>
		public TabularViewInfo( TabularViewInfo tabularViewInfo )
		{
			Copy( tabularViewInfo );
		}

		/// <summary>
		/// Reads the source through its public properties and overwrites this instance's values; a
		/// null source throws NullReferenceException.
		/// </summary>
		public void Copy( TabularViewInfo tabularViewInfo )
		{
			this._ID = tabularViewInfo.ID;
			this._viewType = tabularViewInfo.ViewType;
			this._objectType = tabularViewInfo.ObjectType;
			this._name = tabularViewInfo.Name;
			this._description = tabularViewInfo.Description;
			this._queryID = tabularViewInfo.StoredQueryID;
			this._public = tabularViewInfo.Public;
			this._protected = tabularViewInfo.Protected;
			this._isdefault = tabularViewInfo.Default;
			this._sortBy = tabularViewInfo.SortBy;
			this._sortOrder = tabularViewInfo.SortOrder;
			this._filterOptions = tabularViewInfo.FilterOptions;
			this._showFromLinked = tabularViewInfo.ShowFromLinked;
			this._isReadOnly = tabularViewInfo.IsReadOnly;
		}

		/// <summary>
		/// Sets only the ID, types, name and query ID; the flags stay false and the description,
		/// sort and filter strings stay null.
		/// </summary>
		public TabularViewInfo( MesaUtilities.TabularViewType viewType, int objectType )
		{
			this._ID = -1;
			this._viewType = ( int )viewType;
			this._objectType = objectType;
			this._name = string.Empty;
			this._queryID = -1;
		}

		/// <summary>
		/// The fields list is cleared and refilled before the view is fetched, so it matches the
		/// object type even if the view lookup then fails. tabularViewInfo stays null if any step
		/// throws; the exception goes to the shared handler and the method still returns true on
		/// every path.
		/// </summary>
		public static bool ReadTabularViewInfo( Mesa.MesaApiUi mesaApiUi, int objectType, MesaUtilities.TabularViewType viewType, Mesa.MesaApi.TabularViewSize viewSize, out TabularViewInfo tabularViewInfo, List<GartaTec.ReportField> fields )
		{
			tabularViewInfo = null;
			DataSet ds;
			bool bEmpty;

			try
			{
				LoadFields( mesaApiUi, objectType, fields );

				ds = new DataSet();
				mesaApiUi.TabularViewGet( objectType, viewType, false, false, ref ds );

				// When no row comes back, a view is written with ID -1 and blank, -1 or false
				// values and then fetched again, so that Rows[0] below can be read. If the second
				// fetch is still empty, indexing throws and is handled below.
				bEmpty = ds.Tables[ 0 ].Rows.Count == 0;
				if( bEmpty )
				{
					int viewTabId = -1;
					mesaApiUi.TabularViewUpdate( ref viewTabId, ( int )viewType, objectType, string.Empty, string.Empty, -1, false, false, false, false, false, string.Empty, string.Empty, string.Empty, -1, string.Empty );
					mesaApiUi.TabularViewGet( objectType, viewType, false, false, ref ds );
				}

				tabularViewInfo = new TabularViewInfo( ds.Tables[ 0 ].Rows[ 0 ] );
			}
			catch( Exception ex )
			{
				Mesa.CustomExceptionHandler.HandleException( ex );
			}

			return true;
		}

		/// <summary>
		/// Activities use the fixed list; for any other type, only fields whose Chain is empty are
		/// wrapped as ReportField, and fields with a non-empty Chain are left out.
		/// </summary>
		static void LoadFields( Mesa.MesaApiUi mesaApiUi, int objectType, List<GartaTec.ReportField> fields )
		{
			fields.Clear();

			FindObject.FindObject foFind = new FindObject.FindObject( objectType, mesaApiUi );

			fields.Clear();

			if( objectType == ( int )Mesa.MesaApi.ObjectType.Activity )
			{
				LoadActivityFields( fields );
			}
			else
			{
				foreach( FindObject.Field fieldFromQuery in foFind.Fields )
				{
					if( fieldFromQuery.Chain == string.Empty )
					{
						GartaTec.ReportField field = new GartaTec.ReportField( fieldFromQuery );
						fields.Add( field );
					}
				}
			}
		}

		/// <summary>
		/// Adds sixteen fields in this order; each pairs an item type, a caption and the column
		/// name stored in ActivityColumnName.
		/// </summary>
		internal static void LoadActivityFields( List<GartaTec.ReportField> fields )
		{
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_Subject, "Subject", "subject", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity, "Class", "subtypecode", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_StartDate, "Start Date", "startdate", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_EndDate, "End Date", "enddate", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_CompletionDate, "Completion Date", "completiondate", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_AllDayEvent, "All Day Event", "alldayevent", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_OwnerId, "Owner", "ownerid", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_Description, "Description", "description", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_ScheduledBy, "Scheduled by", "scheduledby", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_Type, "Type", "type", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_TimeZone, "Time Zone", "timezone", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_ContactName, "Contact Name", "contactname", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_PhoneNumber, "Phone Nbr", "phonenbr", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_CompanyName, "Company Name", "companyname", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_CompanyPhone, "Company Phone", "companyphone", fields );
			AddActivityField( ( int )Mesa.MesaApi.ObjectType.Activity_Priority, "Priority", "priority", fields );
		}

		/// <summary>
		/// Contains relies on ReportField's equality, so whether a repeat call adds duplicates
		/// depends on how ReportField defines Equals. Returns false only when building or adding
		/// the field throws.
		/// </summary>
		static bool AddActivityField( int itemtype, string fieldname, string columnName, List<GartaTec.ReportField> fields )
		{
			try
			{
				GartaTec.ReportField field = new GartaTec.ReportField( fieldname, typeof( string ), 2, -1, itemtype, null );
				field.ActivityColumnName = columnName;
				if( !fields.Contains( field ) )
				{
					fields.Add( field );
				}
			}
			catch( Exception ex )
			{
				Mesa.CustomExceptionHandler.HandleException( ex );
				return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike the overload above, passes different constructor numbers with no item type
		/// argument and adds without a Contains check.
		/// </summary>
		static bool AddActivityField( string fieldname, string columnName, List<GartaTec.ReportField> fields )
		{
			try
			{
				GartaTec.ReportField field = new GartaTec.ReportField( fieldname, typeof( string ), 2, 2, -1, null );
				field.ActivityColumnName = columnName;
				fields.Add( field );
			}
			catch( Exception ex )
			{
				Mesa.CustomExceptionHandler.HandleException( ex );
				return false;
			}

			return true;
		}
	}

    /// <summary>
    /// The size is set once in the constructor and is read-only afterward.
    /// </summary>
    public class ViewSizeEventArgs : EventArgs
    {
        Mesa.MesaApi.TabularViewSize _viewSize;
        public ViewSizeEventArgs( Mesa.MesaApi.TabularViewSize viewSize )
        {
            _viewSize = viewSize;
        }

        public Mesa.MesaApi.TabularViewSize ViewSize
        {
            get { return _viewSize; }
        }
    }
    
}
