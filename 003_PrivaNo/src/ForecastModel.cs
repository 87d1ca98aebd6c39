/*
 * Runs forecast reporting and bulk object calls against the Mesa API. FindLinkedOpportunities
 * reads the opportunities tied to a forecast, filters them by sale date in memory and uploads the
 * kept ids as a new result set. That set's Guid is then passed to GetOpportunityData, which
 * fetches the chosen fields and clears the set. GetDataColumn turns a reporting field id into a
 * typed DataColumn, and DeleteItems and LinkItems send id lists in comma-joined batches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using MesaUtilities;
using Domain;
using MesaApi;

namespace PrivaNo
{
	public class ForecastModel : ItemsModel
	{
		#region [ ----- Private Variables ----- ]
		private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
		#endregion [ ----- End of Private Variables ----- ]

		#region [ ----- Constructors ----- ]
		public ForecastModel()
		{
		}
		#endregion [ ----- End of Constructors ----- ]

		#region [ ----- Private Methods ----- ]
		#endregion [ ----- End of Private Methods ----- ]

		#region [ ----- Public Methods ----- ]
		public DataSet GetOpportunityData(Guid resultsId, string fieldList)
		{
			int recordCount = 0;
			DataSet ds = _mesaApi.ReportingGetRecordset(resultsId, (int)ObjectTypes.Opportunity, fieldList, 0, 0, out recordCount);
			// The result set is cleared right after its rows are read.
			_mesaApi.FindClearResults(resultsId);
			return ds;
		}

		/// <summary>
		/// Puts the opportunities linked to the forecast into a new result set for GetOpportunityData:
		/// those closing by maxDate (all when it is not set), the inactive ones only when showInactive.
		/// Returns Guid.Empty when none is linked.
		/// </summary>
		public Guid FindLinkedOpportunities(Guid forecastId, DateTime maxDate, bool showInactive)
		{
			Guid linkedId = Guid.Empty;
			DataSet ds = null;
			int recordCount = 0;
			string fieldList = string.Format("{0},-1,{1};", (int)ObjectTypes.Opportunity, OpportunityFields.SaleDate);
			// Passing forecastId narrows the query to that forecast's opportunities, and
			// showInactive widens it from active ones to both; a non-empty error string becomes an
			// exception before anything is cleared.
			string error = _mesaApi.ReportingGetRecordset(ref linkedId, Guid.Empty, (int)ObjectTypes.Opportunity, fieldList, 0, 0, ref ds, ref recordCount, forecastId, string.Empty, string.Empty,
				Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MinValue, showInactive ? ActiveObjects.Both : ActiveObjects.Active, string.Empty, string.Empty, -1);
			if (!string.IsNullOrEmpty(error))
				throw new Exception(error);
			// The temporary set is cleared as soon as its rows are in ds, because the filtered ids
			// go into a fresh set below.
			_mesaApi.FindClearResults(linkedId);
			List<Guid> opportunities = new List<Guid>();
			if (MesaUtilsBase.DSHasTableAndRowCount(ds, 0, 0))
			{
				// The sale date is the one field asked for, so it is the table's last column.
				DataTable table = ds.Tables[0];
				foreach (DataRow row in table.Rows)
				{
					DateTime saleDate = MesaUtilsBase.ParseDate(row[table.Columns.Count - 1]);
					// MinValue means no cut-off; otherwise a sale date one day past maxDate is
					// dropped while one equal to it is kept.
					if (maxDate == DateTime.MinValue || saleDate <= maxDate)
						opportunities.Add(MesaUtilsBase.ParseGuid(row["objectid"]));
				}
			}
			return _mesaApi.ReportingUploadResults(opportunities);
		}

		public DataColumn GetDataColumn(string fieldId)
		{
			int objectType = 0;
			string parentItemType = null;
			int itemType = 0;
			DataColumn col = null;
			if (_requestManager.ParseReportingField(fieldId, out objectType, out itemType, out parentItemType))
			{
				SchemaItem item = _requestManager.ItemGet(objectType, itemType);
				FieldType fType = _requestManager.FieldTypeGet(objectType, itemType);
				if (item != null)
				{
					// Numeric fields become Double and Date or DateTime fields DateTime; every
					// other field type stays a string.
					Type cType = typeof(string);
					if (fType == FieldType.Numeric)
					{
						cType = typeof(Double);
					}
					else if (fType == FieldType.Date || fType == FieldType.DateTime)
					{
						cType = typeof(DateTime);
					}
					col = new DataColumn(fieldId, cType);
					col.Caption = item.Label;
				}
			}
			return col;
		}
		public void DeleteItems(List<Guid> itemsToDelete)
		{
			if (itemsToDelete != null && itemsToDelete.Count > 0)
			{
				StringBuilder idList = new StringBuilder();
				for (int i = 0; i < itemsToDelete.Count; i++)
				{
					if (idList.Length > 0)
					{
						idList.Append(",");
					}
					idList.Append(itemsToDelete[i].ToString());
					// Each Guid string is 36 characters plus a comma, so the list reaches 7900
					// after 214 ids (37 × 214 − 1 = 7917) and is sent as one batch; resetting the
					// length keeps the next batch from starting with a comma.
					if (idList.Length >= 7900)
					{
						_mesaApi.MesaObjectDeleteMultiple(idList.ToString());
						idList.Length = 0;
					}
				}
				if (idList.Length > 0)
				{
					_mesaApi.MesaObjectDeleteMultiple(idList.ToString());
				}
			}
		}
		public void LinkItems(Guid itemToLinkTo, List<Guid> itemsToLink, bool link)
		{
			if (itemsToLink != null && itemsToLink.Count > 0)
			{
				string idReturning = itemToLinkTo.ToString();
				StringBuilder idList = new StringBuilder();
				for (int i = 0; i < itemsToLink.Count; i++)
				{
					if (idList.Length > 0)
					{
						idList.Append(",");
					}
					idList.Append(itemsToLink[i].ToString());
					// Batches exactly as DeleteItems does, passing the same target id and link
					// flag with every batch.
					if (idList.Length >= 7900)
					{
						_mesaApi.MesaObjectRelateManyToMany(idReturning, idList.ToString(), link);
						idList.Length = 0;
					}
				}
				// If there are any left, relate them
				if (idList.Length > 0)
				{
					_mesaApi.MesaObjectRelateManyToMany(idReturning, idList.ToString(), link);
				}
			}
		}

		public bool IsAuthorized(Guid objectId, int objectType, SecurityRights rights)
		{
			return (_mesaApi.IsAuthorized(objectId, objectType, new SecurityRights[] {rights}));
		}
		#endregion [ ----- End of Public Methods ----- ]
	}
}
