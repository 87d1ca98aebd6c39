/*
 * Builds accounts-receivable aging rows and invoice statement headers by sending object-list
 * requests through the request manager and copying the returned values into report and invoice
 * models. GetARReportData fetches one page of raw AR rows, fetches the grid's extra columns for
 * the view-by result set, and joins the two by object id. ProcessARReportRows then groups those
 * rows and sums their balances into aging buckets. GetFieldsForStatement chooses grid columns for
 * the statement type, loads the matter's additional fields, and fills bill-to details from
 * GetBillToFieldsSettings, which borrows blank names, address or phone from the matter's linked
 * client.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BillingSettings = MesaUtilities.BillingSettings;
using StatementType = MesaUtilities.InvoiceModels.StatementType;
namespace Domain.GalreTec
{
    public partial class BillingHelper
    {
        /// <summary>
        /// Sends two separate requests and joins them on UniqueId == ObjectId. The first is the AR
        /// page selected by startIndex and pageSize. The second is the view-by object list carrying
        /// the grid's extra columns. A raw row with no matching object is still returned, but its
        /// AdditionalFields, Name and UniqueType stay unset.
        /// </summary>
        private List<ARReportData> GetARReportData(string invoicePaymentResultSetId, string viewByResultSetId, int viewByRowCount, int startIndex, int pageSize, int paymentClientType, int viewByObjectType, string viewMode, bool showDetails, string endDate, ARReportGridSettings gridSettings)
        {
            // A null or empty viewMode becomes "Matter" before it is passed to the AR data
            // request.
            if (string.IsNullOrEmpty(viewMode))
                viewMode = "Matter";

            List<ARReportData> results = new List<ARReportData>();

            ARReportPartialData rawData = _requestManager.GetARReportData(invoicePaymentResultSetId, startIndex, pageSize, paymentClientType, viewMode, endDate);

            ObjectListRequest request = new ObjectListRequest();
            {
                request.ResultsId = MesaUtilsBase.ParseGuid(viewByResultSetId);
                // The view-by request always starts at row 1 and asks for viewByRowCount rows, no
                // matter which AR page is being read, so rows on later AR pages can still find
                // their objects.
                request.StartIndex = 1;
                request.PageSize = viewByRowCount;
                request.ObjectType = viewByObjectType;
                request.IncludeFieldInformation = true;
                request.Fields = new List<int>();
                request.FieldIds = new List<string>();
            }
            // Only Columns is null-checked, so gridSettings itself must not be null.
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(gridSettings.Columns))
            {
                for (int i = 0; i < gridSettings.Columns.Count; i++)
                {
                    GridColumn column = gridSettings.Columns[i];
                    // A column with a positive ItemType is requested as a numeric field. Otherwise
                    // its string FieldId is requested. Columns that have neither are left out of
                    // the request.
                    if (column.ItemType > 0)
                    {
                        request.Fields.Add(column.ItemType);
                    }
                    else if (!string.IsNullOrEmpty(column.FieldId))
                    {
                        request.FieldIds.Add(column.FieldId);
                    }
                }
            }
            // The response may be null or have null Objects; the join below treats either case as
            // no match for every row.
            ObjectListResult response = _requestManager.ObjectListRequest(request);
            if (rawData != null && rawData.Rows != null)
            {

                foreach (ARReportPartialRow row in rawData.Rows)
                {
                    ARReportData item = new ARReportData();
                    item.UniqueId = row.UniqueId;
                    item.InvoicePaymentId = row.InvoicePaymentId;
                    item.InvoicePaymentType = row.InvoicePaymentType;
                    item.Originators  = row.Originators;
                    item.Balance = row.Balance;
                    item.RelatedDate = row.RelatedDate;
                    item.DaysDiff = row.DaysDiff;
                    item.IsPayment = row.IsPayment;
                    item.InvoicePaymentName = row.Name;
                    item.TimekeeperRowGuid = row.TimekeeperRowGuid;
                    // Runs a linear search for each row, so the cost is rows × objects; if two
                    // objects share an id, the first one wins.
                    BasicObject ob = (response != null && response.Objects != null) ? response.Objects.Where(x => x.ObjectId == row.UniqueId).FirstOrDefault() : null;
                    if (ob != null)
                    {
                        // Uses the same Columns list as the request, so the additional fields come
                        // out in grid column order.
                        item.AdditionalFields = ParseAdditionalFields(ob, gridSettings.Columns);
                        item.Name = ob.Name;
                        item.UniqueType = ob.ObjectType;
                    }
                    results.Add(item);
                }
            }
            return results;
        }
        /// <summary>
        /// Returns one BasicField per grid column, in column order, and an empty list when there
        /// are no columns. DataValue holds the column Label and DisplayValue holds the object's
        /// value. A column with a FieldId is looked up by that string. Any other column is looked
        /// up by its ItemType, whose number is also written as the FieldId text; for example,
        /// ItemType 42 gives FieldId "42".
        /// </summary>
        public List<BasicField> ParseAdditionalFields(BasicObject data, List<GridColumn> additionalFields = null)
        {
            List<BasicField> parsedFields = new List<BasicField>();
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(additionalFields))
            {
                for (int i = 0; i < additionalFields.Count; i++)
                {
                    GridColumn field = additionalFields[i];

                    BasicField tempField;
                    if (!string.IsNullOrEmpty(field.FieldId))
                    {
                        tempField = new BasicField
                        {
                            DataValue = field.Label,
                            DisplayValue = data.GetDisplayValue(field.FieldId),
                            FieldId = field.FieldId.ToString()
                        };
                    }
                    else
                    {
                        tempField = new BasicField
                        {
                            DataValue = field.Label,
                            DisplayValue = data.GetDisplayValue(field.ItemType),
                            ItemType = field.ItemType,
                            FieldId = field.ItemType.ToString()
                        };
                    }
                    parsedFields.Add(tempField);
                }
            }
            return parsedFields;
        }
        /// <summary>
        /// Groups rows by GetRowId(showDetails, viewMode) and gives each group one bucket per
        /// configured tag. A row's Balance is added to every bucket whose inclusive range [MinTime,
        /// MaxTime] contains its DaysDiff, and a payment's Balance is subtracted instead. Example:
        /// tags 0–30 and 31–open, with a 100 invoice at 45 days and a 40 payment at 10 days in one
        /// group, give buckets -40 and 100. The output order follows dictionary enumeration, not a
        /// sort.
        /// </summary>
        private List<ARColumns> ProcessARReportRows(List<ARReportData> reportData, bool showDetails, List<ARReportsConfig.ConfigValue> listOfTags, string viewMode)
        {
            Dictionary<Guid, ARColumns> results = new Dictionary<Guid, ARColumns>();
            foreach (var row in reportData)
            {
                // Null rows are skipped and create no group.
                if (row != null)
                {
                    ARColumns item;
                    // A group's ARColumns is built from the first row seen with that id; later
                    // rows with the same id only change its bucket values.
                    if (!results.TryGetValue(row.GetRowId(showDetails, viewMode), out item))
                    {
                        List<ARReportAdditionalColumn> aging = new List<ARReportAdditionalColumn>();
                        foreach (var tag in listOfTags)
                        {
                            aging.Add(new ARReportAdditionalColumn
                            {
                                Label = tag.Label,
                                Value = 0,
                                MinTime = tag.MinValue,
                                MaxTime = tag.MaxValue ?? int.MaxValue
                            });
                        }
                        item = new ARColumns(row, aging);
                        results.Add(row.GetRowId(showDetails, viewMode), item);
                    }

                    // Buckets are not exclusive: if tag ranges overlap, a row whose DaysDiff falls
                    // in both is counted in each.
                    foreach (var tag in item.AdditionalFields)
                    {
                        if (row.DaysDiff >= tag.MinTime
                            && row.DaysDiff <= tag.MaxTime)
                        {
                            // Invoices raise a bucket and payments lower it, so each bucket holds
                            // the net amount outstanding for that age range.
                            if (!row.IsPayment)
                            {
                                tag.Value += row.Balance;
                            }
                            else
                            {
                                tag.Value -= row.Balance;
                            }
                        }
                    }
                }
            }
            return results.Values.ToList();
        }

        /// <summary>
        /// Fills the statement header of an invoice model: grid columns, matter name and additional
        /// fields, and bill-to contact, company, address and phone. model.InvoiceGridSettings must
        /// not be null. If the grid settings for the chosen type are null, or the type matches none
        /// of the four branches, the existing columns are kept.
        /// </summary>
        public void GetFieldsForStatement(ref InvoiceModel model, StatementType statementType)
        {
            model.CaseLabel = _settings.MainSettings.InvoiceSettings.CaseLabel;
            if (statementType == StatementType.TransactionHistory && _settings.TransactioHistoryGridSettings != null)
            {
                model.InvoiceGridSettings.Columns = _settings.TransactioHistoryGridSettings.Columns;
            }
            else if (statementType == StatementType.OpenItemsWithPayment && _settings.OpenItemsGridSettings != null)
            {
                model.InvoiceGridSettings.Columns = _settings.OpenItemsGridSettings.Columns;
            }
            else if (statementType == StatementType.StatementOfAccount && _settings.StatementOfAccountGridSettings != null)
            {
                model.InvoiceGridSettings.Columns = _settings.StatementOfAccountGridSettings.Columns;
            } else if (statementType == StatementType.HistoryBill && _settings.InvoiceGridSettings != null)
            {
                model.InvoiceGridSettings.Columns = _settings.InvoiceGridSettings.Columns;
            }

            // Converts the invoice-side additional field ids into matter field ids so that the
            // matter can be queried by itself.
            List<string> fieldIds = GetAdditionalMatterFieldsForInvoices();

            ObjectListRequest fieldsRequest = new ObjectListRequest
            {
                ObjectIds = new List<Guid> { model.Case },
                ObjectType = (int)ObjectType.Matter,
                FieldIds = fieldIds
            };
            ObjectListResult fieldsResponse = _requestManager.ObjectListRequest(fieldsRequest);
            if (fieldsResponse != null && !MesaUtilsBase.CollectionIsNullOrEmpty(fieldsResponse.Objects))
            {
                // Uses only the first returned object, because the request names a single matter.
                BasicObject matter = fieldsResponse.Objects[0];
                model.Casename = matter.Name;
                model.AdditionalFields = matter.Fields;
                // Must run after AdditionalFields is assigned, because it rewrites those fields'
                // ids and reads the alternate display value from them.
                AddMatterLookupToAdditionalFields(ref model);
            }

            // Passing true starts the lookup at the matter, which lets blank parts fall back to
            // its client.
            model.BillToInfo = GetBillToFieldsSettings(model.Case, true);
            model.CompanyName = model.BillToInfo.BillToCompanyName;
            model.CustomerName = model.BillToInfo.BillToContactName;
            model.CustomerAddress1 = model.BillToInfo.Address1;
            model.CustomerAddress2 = model.BillToInfo.Address2;
            model.City = model.BillToInfo.City;
            model.State = model.BillToInfo.State;
            model.Zipcode = model.BillToInfo.Zip;
            model.Phone = model.BillToInfo.BillToPhoneNumber;
        }

        /// <summary>
        /// Turns invoice field ids that pass through the invoice's billable-object lookup into
        /// matter field ids. It does this by removing the trailing lookup id plus the one separator
        /// character before it. Example: with lookup id L, "X,L" becomes "X". Ids that do not end
        /// in L are dropped. The result is empty when AdditionalFieldIds is empty or the
        /// billable-object field id is not positive.
        /// </summary>
        private List<string> GetAdditionalMatterFieldsForInvoices()
        {
            List<string> results = new List<string>();
            string addlFields = Settings.MainSettings.InvoiceSettings.AdditionalFieldIds;
            if (!string.IsNullOrEmpty(addlFields))
            {
                int matterFieldId = Settings.MainSettings.InvoiceSettings.InvoiceBillableObjectFieldId;
                if (matterFieldId > 0)
                {
                    string matterLookupId = MesaUtilsBase.GetFieldId((int)ObjectType.Invoice, matterFieldId);
                    // AdditionalFieldIds is read as a semicolon-separated list.
                    string[] ids = addlFields.Split(';');
                    foreach (string id in ids)
                    {
                        if (id.EndsWith(matterLookupId))
                        {
                            // The start index Length - L - 1 and count L + 1 also remove the
                            // single character just before the lookup id.
                            results.Add(id.Remove(id.Length - matterLookupId.Length - 1, matterLookupId.Length + 1));
                        }
                    }
                    // The alternate display field is converted the same way, so its value comes
                    // back in the matter query for AddMatterLookupToAdditionalFields to pick out.
                    string displayfieldId = Settings.MainSettings.InvoiceSettings.CaseAlternateDisplayFieldId;
                    if (!string.IsNullOrEmpty(displayfieldId) && displayfieldId.EndsWith(matterLookupId))
                    {
                        results.Add(displayfieldId.Remove(displayfieldId.Length - matterLookupId.Length - 1, matterLookupId.Length + 1));
                    }
                }
            }
            return results;
        }
        /// <summary>
        /// Undoes GetAdditionalMatterFieldsForInvoices by appending "," and the lookup id to each
        /// matter field id, which brings the ids back to the invoice-side form that the settings
        /// use. While doing so, it copies the display value of the field matching
        /// CaseAlternateDisplayFieldId into CaseAlternateDisplay. The fields are changed in place,
        /// and they are the same list that came from the matter response.
        /// </summary>
        private void AddMatterLookupToAdditionalFields(ref InvoiceModel model)
        {
            if (model != null && !MesaUtilsBase.CollectionIsNullOrEmpty(model.AdditionalFields) && Settings.MainSettings.InvoiceSettings.InvoiceBillableObjectFieldId > 0)
            {
                string matterLookupId = "," + MesaUtilsBase.GetFieldId((int)ObjectType.Invoice, Settings.MainSettings.InvoiceSettings.InvoiceBillableObjectFieldId);
                foreach (BasicField field in model.AdditionalFields)
                {
                    // The EndsWith check stops a repeated call from adding the suffix twice.
                    if (!field.FieldId.EndsWith(matterLookupId))
                    {
                        field.FieldId += matterLookupId;
                    }
                    if (MesaUtilsBase.StringsAreEqual(field.FieldId, Settings.MainSettings.InvoiceSettings.CaseAlternateDisplayFieldId))
                    {
                        model.CaseAlternateDisplay = field.DisplayValue;
                    }
                }
            }
        }
        /// <summary>
        /// Reads bill-to names, address parts and phone from a matter (isBillableObject true) or a
        /// client (false), each using its own fixed field numbers. A null or empty objectId returns
        /// an empty settings object. When any group is blank, one further lookup is made on the
        /// client id read from clientFieldId with isBillableObject false, and only the blank groups
        /// are filled from it.
        /// </summary>
        public BillToFieldsSettings GetBillToFieldsSettings(Guid? objectId, bool isBillableObject)
        {
            BillToFieldsSettings results = new BillToFieldsSettings();
            results.defaultedToMatterClientName = false;
            if (objectId.GetValueOrDefault() == Guid.Empty)
            {
                return results;
            }
            Guid valObjectId = objectId.Value;
            // Only clientFieldId gets an initial value, -1. For a client lookup it stays -1, while
            // the other four ids are set in both branches.
            int objType, contactFieldId, companyFieldId, addressFieldId, phoneFieldId, clientFieldId = -1;
            if (isBillableObject)
            {
                objType = (int)ObjectType.Matter;
                contactFieldId = 1056;
                companyFieldId = 1057;
                addressFieldId = 1058;
                phoneFieldId = 1059;
                clientFieldId = Settings.MainSettings.BillableObjectClientField;
            }
            else
            {
                objType = (int)ObjectType.Client;
                contactFieldId = 3639;
                companyFieldId = 3640;
                addressFieldId = 3641;
                phoneFieldId = 3642;
            }
            // Each address part is a nested field id that goes from the address field into the
            // Address object, so all parts can be fetched in the same request.
            string address1Id = MesaUtilsBase.GetFieldId(objType, addressFieldId, (int)ObjectType.Address, 1027);
            string address2Id = MesaUtilsBase.GetFieldId(objType, addressFieldId, (int)ObjectType.Address, 1028);
            string address3Id = MesaUtilsBase.GetFieldId(objType, addressFieldId, (int)ObjectType.Address, 1029);
            string cityId = MesaUtilsBase.GetFieldId(objType, addressFieldId, (int)ObjectType.Address, 1030);
            string stateId = MesaUtilsBase.GetFieldId(objType, addressFieldId, (int)ObjectType.Address, 1031);
            string zipId = MesaUtilsBase.GetFieldId(objType, addressFieldId, (int)ObjectType.Address, 1032);
            string countryId = MesaUtilsBase.GetFieldId(objType, addressFieldId, (int)ObjectType.Address, 1033);
            ObjectListRequest request = new ObjectListRequest
            {
                ObjectIds = new List<Guid> { valObjectId },
                ObjectType = objType,
                Fields = new List<int> { contactFieldId, companyFieldId, addressFieldId, phoneFieldId },
                FieldIds = new List<string> { address1Id, address2Id, address3Id, cityId, stateId, zipId, countryId }
            };
            // The client field is requested only for a matter with a configured positive id, so
            // the fallback below can read the linked client's id.
            if (isBillableObject && clientFieldId > 0)
            {
                request.Fields.Add(clientFieldId);
            }
            ObjectListResult response = _requestManager.ObjectListRequest(request);
            if (response != null && !MesaUtilsBase.CollectionIsNullOrEmpty(response.Objects))
            {
                BasicObject obj = response.Objects[0];
                results.BillToCompanyName = obj.GetDisplayValue(companyFieldId);
                results.BillToContactName = obj.GetDisplayValue(contactFieldId);
                results.Address1 = obj.GetDisplayValue(address1Id);
                results.Address2 = obj.GetDisplayValue(address2Id);
                results.Address3 = obj.GetDisplayValue(address3Id);
                results.City = obj.GetDisplayValue(cityId);
                results.State = obj.GetDisplayValue(stateId);
                results.Zip = obj.GetDisplayValue(zipId);
                results.Country = obj.GetDisplayValue(countryId);
                results.BillToPhoneNumber = obj.GetDisplayValue(phoneFieldId);
                // True only for a matter whose own names, address and phone are all empty. It is
                // computed before the fallback overwrites those values.
                results.UseClientSettings = (isBillableObject && results.NamesAreEmpty && results.AddressIsEmpty && string.IsNullOrEmpty(results.BillToPhoneNumber));
                // Each group is filled on its own. For example, a matter with a contact name but
                // no address keeps its name and takes only the client's address parts.
                if (results.NamesAreEmpty || results.AddressIsEmpty || string.IsNullOrEmpty(results.BillToPhoneNumber))
                {
                    Guid clientId = MesaUtilsBase.ParseGuid(obj.GetDataValue(clientFieldId));
                    BillToFieldsSettings clientSettings = GetBillToFieldsSettings(clientId, false);
                    if (results.NamesAreEmpty)
                    {
                        results.BillToCompanyName = clientSettings.BillToCompanyName;
                        results.BillToContactName = clientSettings.BillToContactName;
                    }
                    if (results.AddressIsEmpty)
                    {
                        results.Address1 = clientSettings.Address1;
                        results.Address2 = clientSettings.Address2;
                        results.Address3 = clientSettings.Address3;
                        results.Country = clientSettings.Country;
                        results.City = clientSettings.City;
                        results.State = clientSettings.State;
                        results.Zip = clientSettings.Zip;
                    }
                    if (string.IsNullOrEmpty(results.BillToPhoneNumber))
                    {
                        results.BillToPhoneNumber = clientSettings.BillToPhoneNumber;
                    }
                    // If neither the record nor the client gives a contact or company name, the
                    // display value of clientFieldId becomes the contact name, and
                    // defaultedToMatterClientName records that this happened.
                    if (string.IsNullOrEmpty(results.BillToContactName) && string.IsNullOrEmpty(results.BillToCompanyName))
                    {
                        results.BillToContactName = obj.GetDisplayValue(clientFieldId);
                        results.defaultedToMatterClientName = true;
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Loads the invoice with invoice-ledger line items and copies out its billable object id
        /// and name, date range and payment client. A date of DateTime.MinValue becomes an empty
        /// string. The client is the bill-to contact when PaymentClientType is Person and the
        /// company otherwise. A null model gives an empty result.
        /// </summary>
        public ClientAndBillableForPayment GetInvoiceBillableInformation(Guid invoiceId)
        {
            ClientAndBillableForPayment results = new ClientAndBillableForPayment();
            InvoiceViewModel viewModel = new InvoiceViewModel();
            viewModel.ParentId = invoiceId;
            viewModel.ParentType = (int)ObjectType.Invoice;
            viewModel.LineItemType = (int)ObjectType.InvoiceLedger;
            InvoiceModel invoiceModel = GetInvoiceModel(viewModel);

            if (invoiceModel != null)
            {
                results.BillableId = invoiceModel.Case;
                results.BillableName = invoiceModel.Casename;
                // In the custom format "MM/dd/yyyy", "/" is replaced by the current culture's date
                // separator.
                results.StartDate = invoiceModel.StartDate.Date == DateTime.MinValue ? "" : invoiceModel.StartDate.ToString("MM/dd/yyyy");
                results.EndDate = invoiceModel.EndDate.Date == DateTime.MinValue ? "" : invoiceModel.EndDate.ToString("MM/dd/yyyy");

                if (Settings.MainSettings.PaymentClientType == (int) PaymentClientType.Person)
                {
                    results.ClientId = invoiceModel.BillToContact;
                    results.ClientName = invoiceModel.CustomerName;
                }
                else
                {
                    results.ClientId = invoiceModel.Company;
                    results.ClientName = invoiceModel.CompanyName;
                }

            }

            return results;
        }

        public static bool IsSplitBillingEntry(ICBRequestManager requestManager, Guid entryId)
        {
            // Returns true when the value of ledger field 3232 for the entry parses to a Guid
            // other than Guid.Empty.
            return MesaUtilsBase.ParseGuid(requestManager.GetFieldValue(entryId, (int)ObjectType.Ledger, 3232)) != Guid.Empty;
        }
    }
    /// <summary>
    /// Holds grid column sets for each statement type plus the main billing settings. The
    /// constructor creates invoice, transaction history, vendor and main settings only.
    /// OpenItemsGridSettings and StatementOfAccountGridSettings stay null until they are assigned,
    /// which is why GetFieldsForStatement null-checks them.
    /// </summary>
    public class BillingHelperSettings
    {
        public CbGridSettings InvoiceGridSettings { get; set; }
        public CbGridSettings TransactioHistoryGridSettings { get; set; }
        public CbGridSettings OpenItemsGridSettings { get; set; }
        public CbGridSettings StatementOfAccountGridSettings { get; set; }
        public CbGridSettings VendorGridSettings { get; set; }
        public AllBillingSettings MainSettings { get; set; }
        public BillingHelperSettings()
        {
            InvoiceGridSettings = new CbGridSettings();
            TransactioHistoryGridSettings = new CbGridSettings();
            VendorGridSettings = new CbGridSettings();
            MainSettings = new AllBillingSettings();
        }
    }
}
