/*
 * Builds invoice and vendor bill models and their line-item lists by asking the request manager
 * for server data, then filling gaps from settings. GetInvoiceModel and GetVendorBillModel each
 * fetch a base model with the columns from GetAdditionalFields, request the parent object's fields
 * in one ObjectListRequest, copy those values onto the model, attach a fixed LineItemConfig and
 * order the line items. sortLineItems and its two order helpers apply up to three
 * server-configured sort keys, and GetHistoryBillLineItems reuses them after paging through
 * history entries. The paged getters return one server page ordered by Date, with the server's
 * total row count passed back through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;

namespace Domain.GalreTec
{
    public partial class BillingHelper
    {
        /// <summary>
        /// Builds the model for an existing invoice when ParentId is set. When only ParentParentId
        /// is set, it builds a new one from that object's uninvoiced entries. When both are empty
        /// it returns the base model with settings and an empty line-item list. The base model
        /// comes from GetModelDetails before either branch, so grid columns, payment grouping and
        /// any server line items are present in all three cases.
        /// </summary>
        public InvoiceModel GetInvoiceModel(InvoiceViewModel invoiceViewModel)
        {
            // Start timestamp for the performance marks; WritePerformance takes it by ref, so each
            // mark works on the value left by the previous one.
            var showTotalPerformance = DateTime.Now;
            // Splits the invoice grid settings into default columns and additional fields; both go
            // to the server as arrays so the returned line items carry those columns.
            GetAdditionalFields(_settings.InvoiceGridSettings, out var defaultColumns, out var additionalFields);
            var invoiceModel = _requestManager.GetModelDetails(invoiceViewModel.ParentId,
                defaultColumns.ToArray(), additionalFields.ToArray(), null, _settings.MainSettings.InvoiceSettings.GroupPayments);
            // The server model keeps its own column list unless invoice grid settings exist, in
            // which case their columns replace it.
            if (_settings.InvoiceGridSettings != null)
            {
                invoiceModel.InvoiceGridSettings.Columns = _settings.InvoiceGridSettings.Columns;
            }
            var lineItems = new List<LineItemModel>();
            var invSettings = _settings.MainSettings.InvoiceSettings;
            // Field number for the case link, read from a server setting with 0 when unset; the
            // same number is requested and later read as both the Case id and the Casename, so the
            // two uses stay in step.
            var serverSettingInt = _requestManager.GetServerSettingInt(@"InvoiceBillableLookup", 0);
            if (invoiceViewModel.ParentId != Guid.Empty)
            {
                if (additionalFields.Count > 0)
                    defaultColumns.AddRange(additionalFields);

                // These calls turn the configured bill-to contact, company and company-address
                // settings into string field ids. The same variables serve both the request and
                // the reads of display values, so a change to one must be matched in the other.
                var nameFieldId = invSettings.GetContactFieldId(invSettings.BillToContactField_Name);
                var phoneFieldId = invSettings.GetContactFieldId(invSettings.BillToContactField_Phone);
                var emailFieldId = invSettings.GetContactFieldId(invSettings.BillToContactField_Email);
                var companyNameFieldId = invSettings.GetCompanyFieldId(invSettings.BillToCompanyField_Name);
                var address1Id = invSettings.GetCompanyAddressFieldId(1027);
                var address2Id = invSettings.GetCompanyAddressFieldId(1028);
                var cityId = invSettings.GetCompanyAddressFieldId(1030);
                var stateId = invSettings.GetCompanyAddressFieldId(1031);
                var zipcodeId = invSettings.GetCompanyAddressFieldId(1032);

                // Numeric fields asked for on the parent object. Each number read below with
                // GetDataValue or GetDisplayValue is listed here or added conditionally, so a new
                // read needs a matching entry.
                var fieldsToRequest = new List<int> { 3001, 3002, serverSettingInt, invSettings.BillToCompanyField,
                                                    invSettings.BillToContactField, 3005, 3006, 3095, 3076, 3075, 3078, 3077, 3067 };
                // Terms and due date are requested only when their setting is positive, and the
                // reads below use the same test, so a zero setting skips both the request and the
                // read.
                if (invSettings.TermsField > 0)
                    fieldsToRequest.Add(invSettings.TermsField);
                if (invSettings.DueDateField > 0)
                    fieldsToRequest.Add(invSettings.DueDateField);
                // String field ids for the bill-to contact, company and address; their display
                // values feed the customer fields and the bill-to fallbacks below.
                var fieldIdsToRequest = new List<string>()
                {
                   nameFieldId, phoneFieldId, emailFieldId, companyNameFieldId,
                    address1Id, address2Id, cityId, stateId, zipcodeId
                };
                // Same pairing for the alternate case display: it is requested only when the id is
                // non-empty and read under the same check.
                if (!string.IsNullOrEmpty(invSettings.CaseAlternateDisplayFieldId))
                    fieldIdsToRequest.Add(invSettings.CaseAlternateDisplayFieldId);


                // The request holds the same list objects built above, so the AddRange calls below
                // extend the lists it sends.
                var request = new ObjectListRequest
                {
                    ObjectIds = new List<Guid> { invoiceViewModel.ParentId },
                    ObjectType = invoiceViewModel.ParentType,
                    Fields = fieldsToRequest,
                    FieldIds = fieldIdsToRequest
                };

                // Declared outside the if, so the fill loop below can iterate it as an empty list
                // when the setting is empty.
                var additionalFieldsList = new List<int>();
                if (!string.IsNullOrEmpty(invSettings.AdditionalFields))
                {
                    // Comma-separated numbers, for example "12,40" gives [12, 40]. Convert.ToInt32
                    // throws FormatException on a non-numeric entry, and nothing here catches it,
                    // so one bad entry ends the whole call.
                    additionalFieldsList = invSettings.AdditionalFields.Split(',').Select(n => Convert.ToInt32(n)).ToList();
                    request.Fields.AddRange(additionalFieldsList);
                }

                // String ids are separated by semicolons rather than commas; null means none are
                // configured, which the null-aware check before the fill loop relies on.
                string[] additionalFieldsIdList = null;
                if (!string.IsNullOrEmpty(invSettings.AdditionalFieldIds))
                {
                    additionalFieldsIdList = invSettings.AdditionalFieldIds.Split(';');
                    request.FieldIds.AddRange(additionalFieldsIdList);
                }

                // One request for the single parent object; the following mark records the time
                // spent fetching it.
                var listResults = _requestManager.ObjectListRequest(request);
                WritePerformance("Getting Invoice Fields", ref showTotalPerformance);
                // Nothing is copied when the request returns null or no objects; the model keeps
                // its server values and still receives settings and line items below.
                if (listResults != null && !listResults.Objects.CollectionIsNullOrEmpty())
                {
                    // Only the first object is used, since the request named exactly one id.
                    var invoiceObject = listResults.Objects[0];
                    invoiceModel.InvoiceNumber = invoiceObject.GetDataValue(3001).ParseString();
                    invoiceModel.InvoiceName = invoiceObject.Name.ParseString();
                    // Keeps only the date part and formats it with the current culture's short
                    // date pattern, so the resulting string depends on the server's culture.
                    invoiceModel.IssueDate = invoiceObject.GetDataValue(3002).ParseDate().Date.ToShortDateString();
                    // The raw value of the case field is parsed as the case id, while its display
                    // value becomes the case name.
                    invoiceModel.Case = invoiceObject.GetDataValue(serverSettingInt).ParseGuid();
                    invoiceModel.Casename = invoiceObject.GetDisplayValue(serverSettingInt);
                    invoiceModel.EmailMessage = invoiceObject.GetDisplayValue(3095).ParseString(); // memo
                    invoiceModel.CustomerName = invoiceObject.GetDisplayValue(nameFieldId);
                    invoiceModel.CompanyName = invoiceObject.GetDisplayValue(companyNameFieldId);
                    invoiceModel.CustomerAddress1 = invoiceObject.GetDisplayValue(address1Id);
                    invoiceModel.CustomerAddress2 = invoiceObject.GetDisplayValue(address2Id);
                    invoiceModel.City = invoiceObject.GetDisplayValue(cityId);
                    invoiceModel.State = invoiceObject.GetDisplayValue(stateId);
                    invoiceModel.Zipcode = invoiceObject.GetDisplayValue(zipcodeId);
                    invoiceModel.Phone = invoiceObject.GetDisplayValue(phoneFieldId);
                    invoiceModel.CustomerEmail = invoiceObject.GetDisplayValue(emailFieldId);
                    invoiceModel.StartDate = invoiceObject.GetDataValue(3005).ParseDate();
                    invoiceModel.EndDate = invoiceObject.GetDataValue(3006).ParseDate();
                    // Company and contact ids come from the configured bill-to fields, the same
                    // numbers added to the request.
                    invoiceModel.Company = invoiceObject.GetDataValue(invSettings.BillToCompanyField).ParseGuid();
                    invoiceModel.BillToContact = invoiceObject.GetDataValue(invSettings.BillToContactField).ParseGuid();
                    invoiceModel.isFlatRate = invoiceObject.GetDisplayValue(3067).ParseBoolean();
                    invoiceModel.PostFlatRateFeeTotal = invoiceObject.GetDisplayValue(3075).ParseDecimal();
                    invoiceModel.UseFlatRateSummary = invoiceObject.GetDisplayValue(3078).ParseBoolean();
                    invoiceModel.PostFlatRateSummary = invoiceObject.GetDisplayValue(3077);
                    // Bill-to settings are loaded only after Case is set, because they are looked
                    // up from the case.
                    invoiceModel.BillToInfo = GetBillToFieldsSettings(invoiceModel.Case, true);

                    // When the bill-to settings give no names, or have defaulted to the matter
                    // client name, the contact and company names read from the invoice object
                    // replace them.
                    if (invoiceModel.BillToInfo.NamesAreEmpty || invoiceModel.BillToInfo.defaultedToMatterClientName)
                    {
                        invoiceModel.BillToInfo.BillToContactName = invoiceModel.CustomerName;
                        invoiceModel.BillToInfo.BillToCompanyName = invoiceModel.CompanyName;
                    }

                    // The five address fields are replaced together from the company address read
                    // above, and only when AddressIsEmpty reports the bill-to address as empty.
                    if (invoiceModel.BillToInfo.AddressIsEmpty)
                    {
                        invoiceModel.BillToInfo.Address1 = invoiceModel.CustomerAddress1;
                        invoiceModel.BillToInfo.Address2 = invoiceModel.CustomerAddress2;
                        invoiceModel.BillToInfo.City = invoiceModel.City;
                        invoiceModel.BillToInfo.State = invoiceModel.State;
                        invoiceModel.BillToInfo.Zip = invoiceModel.Zipcode;
                    }

                    if (invSettings.TermsField > 0)
                    {
                        invoiceModel.Terms = invoiceObject.GetDataValue(invSettings.TermsField).ParseString();
                    }

                    if (invSettings.DueDateField > 0)
                    {
                        invoiceModel.DueDate = invoiceObject.GetDataValue(invSettings.DueDateField).ParseDate().Date.ToShortDateString();
                    }
                    if (!string.IsNullOrEmpty(invSettings.CaseAlternateDisplayFieldId))
                    {
                        invoiceModel.CaseAlternateDisplay = invoiceObject.GetDataValue(invSettings.CaseAlternateDisplayFieldId);
                    }

                    // The numeric additional fields come first, in setting order, followed by the
                    // string-id fields in theirs; code that indexes this list depends on that
                    // order.
                    invoiceModel.AdditionalFields = new List<BasicField>();

                    foreach (var addField in additionalFieldsList)
                    {
                        invoiceModel.AdditionalFields.Add(invoiceObject.GetField(addField));
                    }


                    // The string list stays null when its setting is empty, hence the check before
                    // looping.
                    if (!additionalFieldsIdList.CollectionIsNullOrEmpty())
                        foreach (var addField in additionalFieldsIdList)
                        {
                            invoiceModel.AdditionalFields.Add(invoiceObject.GetField(addField));
                        }
                    WritePerformance("Filling Invoice Model", ref showTotalPerformance);
                }
            }
            else if (invoiceViewModel.ParentParentId != Guid.Empty)
            {
                // Without an invoice, line items are gathered from the object named by
                // ParentParentId: its uninvoiced entries of the requested type within the view
                // model's date range.
                var guid = invoiceViewModel.ParentParentId;
                lineItems = GetUnInvoicedLineItemsLinkedToObject(invoiceViewModel.LineItemType, guid, invoiceViewModel.LineItemDateRange_Start, invoiceViewModel.LineItemDateRange_End);
            }

            // These label and print flags are set from settings after both branches, so new and
            // existing invoices get the same values.
            invoiceModel.CaseLabel = invSettings.CaseLabel;
            invoiceModel.PrintPreviousBalance = invSettings.PrintPreviousBalance;
            invoiceModel.PrintTrustTransactions = invSettings.PrintTrustTransactions;
            invoiceModel.PrintRetainerTransactions = invSettings.PrintRetainerTransactions;
            invoiceModel.PrintCoverPage = invSettings.PrintCoverPage;
            // Field numbers the line-item code uses to find each column; only LinkedObjectId comes
            // from settings. The vendor bill config below differs, so edits here do not carry
            // over.
            invoiceModel.LineItemConfig = new LineItemConfig()
            {
                Class = 2,
                Description = 1211,
                IsTaxable = 3203,
                IsFlatRate = 3257,
                Price = 3202,
                ProductId = 3231,
                Quantity = 3201,
                ActualQuantity = 3269,
                CreditQuantity = 3295,
                Date = 3252,
                User = 3253,
                Total = 3251,
                IsNonBillable = 3255,
                HideFromInvoice = 3256,
                LinkedObjectId = _settings.MainSettings.TimeSheetSettings.BillingEntryBillableObjectItemType
            };
            // Server line items are appended after any gathered ones, and the whole list is then
            // sorted by the configured keys and stored through SetLineItems.
            if (!invoiceModel.LineItems.CollectionIsNullOrEmpty())
            {
                lineItems.AddRange(invoiceModel.LineItems);
                invoiceModel.SetLineItems(sortLineItems(lineItems), false);
            }
            // Ensures callers get a non-null list, which may be empty.
            if (invoiceModel.LineItems.CollectionIsNullOrEmpty())
            {
                invoiceModel.SetLineItems(new List<LineItemModel>(), false);

            }
            ShowTotalPerformance();
            return invoiceModel;
        }
		
		/// <summary>
		/// Applies the configured keys as successive stable sorts, least significant first: Third,
		/// Second, First, then InvoicePos, then Class. Because LINQ OrderBy keeps equal keys in
		/// their prior order, the last sort wins. Class becomes the primary key, followed by
		/// InvoicePos, then First, Second and Third. Example: (Class 1, pos 2), (Class 0, pos 5),
		/// (Class 1, pos 1) end as (0,5), (1,1), (1,2), and the configured keys only break the
		/// remaining ties.
		/// </summary>
		public List<LineItemModel> sortLineItems(List<LineItemModel> lineItems)
        {
            var sortBy = _requestManager.GetServerSetting("BillEntrySortThird");
            // An empty setting skips this level; a non-numeric value parses to field 0.
            if (sortBy != "")
            {
                var num = MesaUtilsBase.ParseInteger(sortBy, 0);
                if (_requestManager.GetServerSettingBool("ThirdDescend",false))
                {
                    lineItems = orderByDescendingLineItems(lineItems, num);
                }
                else
                {
                    lineItems = orderByLineItems(lineItems, num);
                } 
            }
            sortBy = _requestManager.GetServerSetting("BillEntrySortSecond");
            if (sortBy != "")
            {
                var num = MesaUtilsBase.ParseInteger(sortBy, 0);
                if (_requestManager.GetServerSettingBool("SecondDescend", false))
                {
                    lineItems = orderByDescendingLineItems(lineItems, num);
                }
                else
                {
                    lineItems = orderByLineItems(lineItems, num);
                }
            }
            sortBy = _requestManager.GetServerSetting("BillEntrySortFirst");
            if (sortBy != "")
            {
                var num = MesaUtilsBase.ParseInteger(sortBy, 0);
                if (_requestManager.GetServerSettingBool("FirstDescend", false))
                {
                    lineItems = orderByDescendingLineItems(lineItems, num);
                }
                else
                {
                    lineItems = orderByLineItems(lineItems, num);
                }
            }
            // These two sorts run unconditionally and last, so InvoicePos and Class always outrank
            // the configured keys.
            lineItems = lineItems.OrderBy(x => x.InvoicePos).ToList();
            lineItems = lineItems.OrderBy(x => x.Class).ToList();
            return lineItems;
        } 

        /// <summary>
        /// Ascending sort on the value of the given additional field; it returns a new list and
        /// leaves the caller's list in its original order.
        /// </summary>
        public List<LineItemModel> orderByLineItems(List<LineItemModel> lineItems, int sortby)
        {
            lineItems = lineItems.OrderBy(x => x.GetAdditionalField(sortby)).ToList();
            return lineItems;
        }

        /// <summary>
        /// Descending counterpart of orderByLineItems; it also returns a new list.
        /// </summary>
        public List<LineItemModel> orderByDescendingLineItems(List<LineItemModel> lineItems, int sortby)
        {
            lineItems = lineItems.OrderByDescending(x => x.GetAdditionalField(sortby)).ToList();
            return lineItems;
        }

        /// <summary>
        /// Returns one page of an invoice's line items. An empty id yields an empty list and a
        /// total of 0 without a server call. totalRows carries the server's count across all pages
        /// rather than the page size.
        /// </summary>
        public List<LineItemModel> GetInvoiceLineItems(Guid invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, int start, int take, out int totalRows)
        {
            totalRows = 0;
            if (invoiceId == Guid.Empty)
            {
                return new List<LineItemModel>();
            }

            GetAdditionalFields(_settings.InvoiceGridSettings, out var defaultColumns, out var additionalColumns);

            var invoiceModel = _requestManager.GetInvoiceLineItems(invoiceId, startDate, endDate, filterUser, filterMatter,
                defaultColumns.ToArray(), additionalColumns.ToArray(), start, take);
            totalRows = invoiceModel.TotalLineItemCount;
            // The Date ordering applies to this page only, so it does not reorder items across
            // pages.
            return invoiceModel.LineItems.OrderBy(x => x.Date).ToList();
        }

        /// <summary>
        /// Unlike GetInvoiceLineItems there is no empty-id shortcut; a null or empty invoiceId is
        /// passed to the server as is.
        /// </summary>
        public List<LineItemModel> GetUnbilledLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, int start, int take, out int totalRows)
        {
            GetAdditionalFields(_settings.InvoiceGridSettings, out var defaultColumns, out var additionalColumns);

            totalRows = 0;

            var unbilledModel = _requestManager.GetUnbilledLineItems(invoiceId, startDate ,endDate, filterUser, filterMatter,
                defaultColumns.ToArray(), additionalColumns.ToArray(), start, take);
            totalRows = unbilledModel.TotalLineItemCount;
            return unbilledModel.LineItems.OrderBy(x => x.Date).ToList();
        }

        /// <summary>
        /// Direct pass-through to the request manager, with no column setup.
        /// </summary>
        public InvoiceModel GetBasicInvoiceModel(Guid invoiceId)
        {
            return _requestManager.GetBasicInvoiceModel(invoiceId);
        }

        /// <summary>
        /// Vendor counterpart of GetInvoiceModel, with the same fetch, request and fill steps. It
        /// uses the vendor grid and vendor settings and three fixed fields, and has no bill-to
        /// fallback or case data.
        /// </summary>
        public VendorBillModel GetVendorBillModel(VendorBillViewModel vendorBillViewModel)
        {
            var showTotalPerformance = DateTime.Now;
            // Grid columns come from the vendor grid settings, while payment grouping still comes
            // from the invoice settings.
            GetAdditionalFields(_settings.VendorGridSettings, out var defaultColumns, out var additionalFields);
            var invoiceModel = _requestManager.GetVendorBillModelDetails(vendorBillViewModel.ParentId, defaultColumns.ToArray(), additionalFields.ToArray(), _settings.MainSettings.InvoiceSettings.GroupPayments);
            // Assigned without a null check, so the model's grid settings are null whenever the
            // vendor grid settings are.
            invoiceModel.VendorBillGridSettings = _settings.VendorGridSettings;
            var lineItems = new List<LineItemModel>();
            var invSettings = _settings.MainSettings.VendorSettings;
            if (vendorBillViewModel.ParentId != Guid.Empty)
            {
                if (additionalFields.Count > 0)
                    defaultColumns.AddRange(additionalFields);

                // These three fields are read below as bill number, issue date, and vendor id and
                // name; keep this list and those reads in step.
                var fieldsToRequest = new List<int> {
                    5601,
                    5602,
                    5655
                };
                var request = new ObjectListRequest
                {
                    ObjectIds = new List<Guid> { vendorBillViewModel.ParentId },
                    ObjectType = vendorBillViewModel.ParentType,
                    Fields = fieldsToRequest,
                    FieldIds = new List<string>()
                };

                // Same formats as the invoice path, comma-separated numbers and
                // semicolon-separated ids, but read from the vendor settings.
                var additionalFieldsList = new List<int>();
                if (!string.IsNullOrEmpty(invSettings.AdditionalFields))
                {
                    additionalFieldsList = invSettings.AdditionalFields.Split(',').Select(n => Convert.ToInt32(n)).ToList();
                    request.Fields.AddRange(additionalFieldsList);
                }

                string[] additionalFieldsIdList = null;
                if (!string.IsNullOrEmpty(invSettings.AdditionalFieldIds))
                {
                    additionalFieldsIdList = invSettings.AdditionalFieldIds.Split(';');
                    request.FieldIds.AddRange(additionalFieldsIdList);
                }

                var listResults = _requestManager.ObjectListRequest(request);
                WritePerformance("Getting Vendor Bill Fields", ref showTotalPerformance);
                if (listResults != null && !listResults.Objects.CollectionIsNullOrEmpty())
                {
                    var invoiceObject = listResults.Objects[0];
                    invoiceModel.BillNumber = invoiceObject.GetDataValue(5601).ParseString();
                    invoiceModel.IssueDate = invoiceObject.GetDataValue(5602).ParseDate().Date.ToShortDateString();
                    invoiceModel.VendorId = invoiceObject.GetDataValue(5655).ParseGuid();
                    invoiceModel.VendorName = invoiceObject.GetDisplayValue(5655);

                    invoiceModel.AdditionalFields = new List<BasicField>();

                    foreach (var addField in additionalFieldsList)
                    {
                        invoiceModel.AdditionalFields.Add(invoiceObject.GetField(addField));
                    }


                    if (!additionalFieldsIdList.CollectionIsNullOrEmpty())
                        foreach (var addField in additionalFieldsIdList)
                        {
                            invoiceModel.AdditionalFields.Add(invoiceObject.GetField(addField));
                        }
                    WritePerformance("Filling VendorBill Model", ref showTotalPerformance);
                }
            }

            // Line-item config for vendor bills; compared with the invoice config it adds
            // ActualPrice and AccountId and has no User or CreditQuantity.
            invoiceModel.LineItemConfig = new LineItemConfig()
            {
                Class = 2,
                Description = 1211,
                IsTaxable = 3203,
                IsFlatRate = 3257,
                Price = 3202,
                ActualPrice = 3270,
                ProductId = 3231,
                Quantity = 3201,
                ActualQuantity = 3269,
                Date = 3252,
                Total = 3251,
                IsNonBillable = 3255,
                HideFromInvoice = 3256,
                LinkedObjectId = _settings.MainSettings.TimeSheetSettings.BillingEntryBillableObjectItemType,
                AccountId = 3280
            };
            // Vendor bill items are ordered by Date only; the configured keys in sortLineItems are
            // not applied here.
            if (!invoiceModel.LineItems.CollectionIsNullOrEmpty())
            {
                lineItems.AddRange(invoiceModel.LineItems);
                invoiceModel.LineItems = lineItems.OrderBy(x => x.Date).ToList();
            }
            if (invoiceModel.LineItems.CollectionIsNullOrEmpty())
            {
                invoiceModel.LineItems = new List<LineItemModel>();

            }

            ShowTotalPerformance();
            return invoiceModel;
        }

        /// <summary>
        /// Get History Bill Entries
        /// </summary>
        public List<LineItemModel> GetHistoryBillLineItems(BillHistoryEntryFilter filter)
        {
            // A null filter returns an empty list without a server call.
            if (filter == null)
                return new List<LineItemModel>();

            // Paging state shared with Get_GetHistoryBillEntries through ref. The loop runs while
            // start is below take, so it ends only when the callee moves start to take or beyond,
            // and each call must advance it.
            var start = 1;
            var take = 500;
            var result = new List<LineItemModel>();
            GetAdditionalFields(_settings.InvoiceGridSettings, out var defaultColumns, out var additionalColumns);
            while (start < take)
            {
                var lineItems = _requestManager.Get_GetHistoryBillEntries(filter, defaultColumns.ToArray(), additionalColumns.ToArray(), ref start, ref take);
                result.AddRange(lineItems);
            }
            // The merged pages are sorted with the configured keys, with Class as the primary key.
            result = sortLineItems(result);
            return result;
        }

        /// <summary>
        /// Turns on each summary the filter asks for, with each flag checked independently, so any
        /// mix of staff, expense and phase summaries can be set. The staff summary is always set
        /// with false.
        /// </summary>
        public void GetHistoryBillSummary(ref InvoiceModel model, BillHistoryEntryFilter filterData)
        {
            var showTimeKeeperSummary = filterData.ShowTimeKeeperSummary;
            var showExpenseSummary = filterData.ShowExpenseSummary;
            var showPhaseSummary = filterData.ShowPhaseSummary;
            if (showTimeKeeperSummary) model.setStaffSummary(false);
            if (showExpenseSummary) model.setExpenseSummary();
            if (showPhaseSummary) model.setPhaseTableSummary();
        }

        /// <summary>
        /// Vendor counterpart of GetInvoiceLineItems. An empty id returns an empty list and a total
        /// of 0 without a call. Columns come from the vendor grid settings, and the returned page
        /// is ordered by Date.
        /// </summary>
        public List<LineItemModel> GetVendorBillLineItems(Guid invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, int start, int take, out int totalRows)
        {
            totalRows = 0;
            if (invoiceId == Guid.Empty)
            {
                return new List<LineItemModel>();
            }

            GetAdditionalFields(_settings.VendorGridSettings, out var defaultColumns, out var additionalColumns);

            var invoiceModel = _requestManager.GetVendorBillLineItems(invoiceId, startDate, endDate, filterVendor, filterMatter,
                defaultColumns.ToArray(), additionalColumns.ToArray(), start, take);
            totalRows = invoiceModel.TotalLineItemCount;
            return invoiceModel.LineItems.OrderBy(x => x.Date).ToList();
        }

        /// <summary>
        /// No empty-id shortcut here; invoiceId may be null and is passed on, and totalRows takes
        /// the server's count across all pages.
        /// </summary>
        public List<LineItemModel> GetUnbilledVendorLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, int start, int take, out int totalRows)
        {
            GetAdditionalFields(_settings.VendorGridSettings, out var defaultColumns, out var additionalColumns);

            totalRows = 0;

            var unbilledModel = _requestManager.GetUnbilledVendorLineItems(invoiceId, startDate, endDate, filterVendor, filterMatter,
                defaultColumns.ToArray(), additionalColumns.ToArray(), start, take);
            totalRows = unbilledModel.TotalLineItemCount;
            return unbilledModel.LineItems.OrderBy(x => x.Date).ToList();
        }

    }
}
