/*
 * Drives a dialog that builds a roll-up field: an aggregate taken over a numeric field of a linked
 * object type, optionally filtered by a stored query. OnLoad fills the view in a fixed order:
 * parent type, linkable types, aggregate, linked type, fields, chosen field, then stored queries.
 * Changing LinkedObjectType reloads the fields and queries. The view can report whether aggregates
 * other than Count are usable. The chosen field is kept as a chain id whose last segment names the
 * linked object type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

using Domain;
using MesaApi;
using MesaUtilities;
using FindObject;

namespace Mesa
{
	public class FormulaRollupPresenter
	{
		/// <summary>
		/// Codes for the aggregate choices. Elsewhere only COUNT is compared, to disable the field
		/// choice and to fix the field id.
		/// </summary>
		public static int AVERAGE = 0;
		public static int COUNT = 1;
		public static int MIN = 2;
		public static int MAX = 3;
		public static int SUM = 4;

		int _aggregate;
		int _objectType;
		int _itemType;
		string _aggregateFieldId;

		int _linkedObjectType;

		MesaApiUi _mesaApiUi;
		CBRestRequestManager _requestManager = global::MesaApi.OutlookRequestManager.Instance;
		List<LinkedTypeInfo> _objectTypes = new List<LinkedTypeInfo>();

		public int ObjectType
		{
			get
			{
				return _objectType;
			}
		}

		public int ItemType
		{
			get
			{
				return _itemType;
			}
		}

		public int LinkedObjectType
		{
			get
			{
				return _linkedObjectType;
			}
			set
			{
				// Only a real change resets the chosen field and reloads the lists. This stops the
				// view from being refilled when the same type is picked again.
				if (value != _linkedObjectType)
				{
					_linkedObjectType = value;
					_aggregateFieldId = string.Empty;
					LoadFields();
					LoadStoredQueries();
					SetAggregateField();
				}
			}
		}

		public string FieldName
		{
			get
			{
				return GetFieldName();
			}
		}

		public int StoredQueryId
		{
			get;
			set;
		}

		public int Aggregate
		{
			get
			{
				return _aggregate;
			}
			set
			{
				_aggregate = value;
				if (View != null)
				{
					// A count needs no source field, so the view disables field selection for
					// COUNT.
					View.EnableAggregateFields(_aggregate != COUNT);
				}
			}
		}

		public string AggregateFieldId
		{
			get
			{
				// Under COUNT the stored id is overwritten with "<linked>:1" each time it is read.
				// With linked type 9 this gives "9:1", whatever field was picked before.
				if (_aggregate == COUNT)
				{
					_aggregateFieldId = string.Format("{0}:{1}", _linkedObjectType, 1);
				}
				return _aggregateFieldId;
			}
			set
			{
				// Takes the linked type from the first part of the last segment, so "4:12,9:3"
				// sets _linkedObjectType to 9. LinkedObjectType's setter is bypassed here, so
				// nothing is reloaded.
				_aggregateFieldId = value;
				string[] segments = _aggregateFieldId.Split(new char[] { ',' });
				if (segments.Length > 0)
				{
					string[] values = segments[segments.Length-1].Split(new char[] { ':' });
					if (values.Length > 0)
					{
						_linkedObjectType = MesaUtilsBase.ParseInteger(values[0], -1);
					}
				}
			}
		}

		public string AggregateFieldName
		{
			get;
			set;
		}

		public IFormulaRollupView View
		{
			get;
			set;
		}

		public MesaApiUi MesaApiUi
		{
			get
			{
				return _mesaApiUi;
			}
		}

		public FormulaRollupPresenter(int objectType, int itemType, MesaApiUi mesaApiUi)
		{
			_objectType = objectType;
			_itemType = itemType;
			_mesaApiUi = mesaApiUi;

			// Goes through the property, but View is normally still null here, so no view call is
			// made.
			Aggregate = SUM;
			_linkedObjectType = 4;
			StoredQueryId = -1;
		}

		public QueryObject StoredQueryObject
		{
			get
			{
				// Reads the current choice from View, so View must be set before this is used.
				// QueryID -1 is the "<None>" entry and leaves the query unfiltered.
				QueryObject query = new QueryObject(_mesaApiUi, _linkedObjectType);
				StoredQueryInfo stored = View.GetStoredQueryInfo();

				if (stored != null && stored.QueryID != -1)
				{
					query.StoredQueryID = stored.QueryID;
					query.Description = stored.ToString();
				}
				return query;
			}
		}

		public void OnLoad()
		{
			// The linked type's fields must be loaded before SetAggregateField selects one of
			// them, and LoadFields may force the view back to Count.
			SetParentObjectType();
			LoadLinkedItems();
			SetAggregate();
			SetLinkedObjectType();
			LoadFields();
			SetAggregateField();
			LoadStoredQueries();
			SetStoredQuery();
		}

		void SetParentObjectType()
		{
			SchemaObject[] curObject = _requestManager.GetObjectTypeList(true, _objectType);
			// Uses the first entry returned for the parent type, for its singular name.
			string name = curObject[0].SingularName;
			Image image = _mesaApiUi.ImageManager.GetImage(_objectType, ImageSize.ThirtyTwo);
			View.SetParentObjectType(name, image);
		}

		string GetFieldName()
		{
			return FormulaEditorPresenter.GetRollupFieldName(_mesaApiUi, _linkedObjectType, AggregateFieldName, Aggregate, null);
		}

		void SetAggregate()
		{
			View.SetAggregate(_aggregate);
		}

		void SetAggregateField()
		{
			View.SetAggregateField(AggregateFieldId);
		}

		void SetStoredQuery()
		{
			View.SetStoredQuery(StoredQueryId);
		}

		void SetLinkedObjectType()
		{
			View.SetLinkedObjectType(_linkedObjectType);
		}

		void LoadLinkedItems()
		{
			// Rebuilt on every call, listing every type except the parent's own.
			_objectTypes.Clear();
			// Items of any other type can be linked to an item of this type.
			foreach (SchemaObject type in _requestManager.GetObjectTypeList(true))
			{
				if (type.Id != _objectType)
					_objectTypes.Add(new LinkedTypeInfo { ObjectType = type.Id, Name = type.Name, Image = _mesaApiUi.ImageManager.GetImage(type.Id, ImageSize.Sixteen) });
			}
			View.LoadLinkedObjects(_objectTypes);
		}

		void LoadFields()
		{
			List<Field> fieldList = new List<Field>();
			// Keeps only the fields of the linked type that pass IsFieldAllowed.
			FindObject.FindObject findObject = new FindObject.FindObject(_linkedObjectType, _mesaApiUi);
			for (int i = 0; i < findObject.Fields.Count; ++i)
			{
				Field field = findObject.Fields[i];
				if (!IsFieldAllowed(field))
				{
					continue;
				}
				fieldList.Add(field);
			}
			View.LoadFields(fieldList);
			EnableAggregateTypes(fieldList);
		}

		private void EnableAggregateTypes(List<Field> fields)
		{
			FormulaAggregate[] aggregates = new FormulaAggregate[] {
				FormulaAggregate.Average, FormulaAggregate.Maximum, FormulaAggregate.Minimum, FormulaAggregate.Sum 
			};
			// With no usable numeric field, the four value-based aggregates are disabled and the
			// view is switched to Count. Count itself stays enabled. This calls the view only, so
			// _aggregate keeps its old value until the view reports back.
			bool enable = fields != null ? fields.Count > 0 : false ;
			for(int i=0; i < aggregates.Length; ++i)
			{
				View.EnableAggregateType(aggregates[i], enable);
			}

			if (!enable)
			{
				View.SetAggregate(COUNT);
			}
		}

		public void LoadStoredQueries()
		{
			List<StoredQueryInfo> items = new List<StoredQueryInfo>();

			// When not logged in, or when no linked type is chosen, the view gets an empty list
			// with no "<None>" entry.
			if (_mesaApiUi != null && _mesaApiUi.LoggedIn && _linkedObjectType > 0)
			{
				DataSet dsResult = new DataSet();
				_mesaApiUi.DataViewQueryList(_linkedObjectType, true, ref dsResult);
				// The -1 entry is listed first, so "no filter" is always the first choice when
				// queries load.
				items.Add(new StoredQueryInfo(-1, "<None>"));

				if (dsResult.Tables.Count > 0)
				{
					DataRow row = null;
					DataTable table = dsResult.Tables[0];
					for (int i = 0; i < table.Rows.Count; ++i)
					{
						row = table.Rows[i];
						items.Add(new StoredQueryInfo(row));
					}
				}
			}
			View.LoadStoredQueries(items);
		}

		/// <summary>
		/// A field is rejected if it has one of five excluded item types, is not numeric, or is the
		/// very field being edited (same object and item type). It is also rejected if any chain
		/// segment starts with "[". A field with no chain is accepted.
		/// </summary>
		bool IsFieldAllowed(Field field)
		{
			// Exclude disallowed field types...
			if (field.ItemType == 1 ||
				field.ItemType == 2 ||
				field.ItemType == 5 ||
				field.ItemType == 6 ||
				field.ItemType == 4)
			{
				return false;
			}
			
			// Check for number field types...
			if (!field.IsNumeric())
			{
				return false;
			}

			// Exclude current item field...
			if (field.ObjectType == ObjectType && field.ItemType == ItemType)
			{
				return false;
			}

			// Check for allowed lookup format...
			if (field.Chain.Length == 0)
			{
				return true;
			}
			string[] tokens = field.Chain.Split(new char[] { ',' });
			foreach (string segment in tokens)
			{
				if (segment.StartsWith("["))
				{
					return false;
				}
			}
			return true;
		}
	}
}
