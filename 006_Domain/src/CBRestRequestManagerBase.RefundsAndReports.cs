/*
 * Exposes remote API operations for refunds, invoice and payment allocations, reports, file
 * explorer paths, system health, and billing and system settings as methods of the request
 * manager. Apart from one overload that only delegates, each method follows the same sequence:
 * GetRequest builds a CBAPIRequest from a method name starting with Get_ or Set_, Add appends
 * parameters in the order the remote method expects, Request sends it, and HandleResponse is
 * called on the reply before any value is read. Results are then read back by slot index and
 * converted with helpers such as ParseBoolean, ParseInteger, ParseDecimal and ParseString, or cast
 * with as. Because parameters are positional, the order of the Add calls is part of the contract:
 * reordering or inserting one shifts every later argument. Many array results are copied into a
 * new list, so those callers get an empty list instead of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using Mesa;
using Models;
using System.Data;
using System.IO;
using System.Configuration;
using BillingSettings = MesaUtilities.BillingSettings;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Refunds

        /// <summary>
        /// Sends the lookup object id as the only parameter and casts slot 0 to Refund. The as-cast
        /// gives null instead of throwing when slot 0 is not a Refund.
        /// </summary>
        public Refund GetNewRefund(Guid lookupObjectId)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetNewRefund" });
            requestParameters.Add(lookupObjectId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0) as Refund;
        }
        /// <summary>
        /// refundId is added even when it is null, so the request always carries two positional
        /// parameters. billableObjectField is sent as 0 when the caller leaves it out.
        /// </summary>
        public Refund GetRefund(Guid? refundId, int billableObjectField = 0)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetRefund" });
            requestParameters.Add(refundId);
            requestParameters.Add(billableObjectField);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0) as Refund;
        }
        #endregion

        public List<InvoiceEntryAggregate> GetInvoiceEntryAggregates(Guid invoiceId)
        {
            // This request sets RequestType.Get on the RequestMethod, while the refund calls above
            // leave RequestType unset.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetInvoiceEntryAggregates", RequestType = RequestType.Get });
            requestParameters.Add(invoiceId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // Slot 0 is read as an array. A null or empty array leaves the new list empty, so
            // callers can enumerate the result without a null check.
            InvoiceEntryAggregate[] results = responseObject.GetArray<InvoiceEntryAggregate>(0);
            List<InvoiceEntryAggregate> listOfInvoiceEntries = new List<InvoiceEntryAggregate>();
            if (results != null && results.Any()) listOfInvoiceEntries.AddRange(results);
            return listOfInvoiceEntries;
        }

        /// <summary>
        /// Gets the tax percentage of the invoice total.
        /// Example: If the tax is $5.00 and the invoice is $50.00, this returns 0.1
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        public decimal GetTaxPercentageOfInvoiceTotal(Guid invoiceId)
        {
            CBAPIRequest requestParameters = GetRequest("Get_GetTaxPercentageOfInvoiceTotal");
            requestParameters.Add(invoiceId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // ParseDecimal is called here without a fallback value, unlike the amount parsing in
            // GetTotalAllocatedByBillingCodeAndUser, which passes 0.0.
            return responseObject.Get(0).ParseDecimal();
        }

        /// <summary>
        /// Get total allocated amount under given billableId.
        /// </summary>
        public Dictionary<Guid, decimal> GetTotalAllocatedByBillingCodeAndUser(Guid billableId)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetTotalAllocatedByBillingCodeAndUser", RequestType = RequestType.Get });
            requestParameters.Add(billableId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // Each row in slot 0 is a NameGuidType whose Name holds the amount as text and whose
            // GuidId becomes the dictionary key.
            NameGuidType[] results = responseObject.GetArray<NameGuidType>(0);
            // When there are no rows, this method returns null, not an empty dictionary. That
            // differs from the list-returning methods in this file, so callers must check for
            // null.
            if (results != null && results.Any())
            {
                Dictionary<Guid, decimal> listOfTotalAllocatedByEmployee = new Dictionary<Guid, decimal>();
                for (int i = 0; i < results.Length; i++)
                {
                    // A Name that does not parse becomes 0.0. For example, "12.50" gives 12.50m,
                    // and unparseable text gives 0m instead of throwing.
                    decimal amount = results[i].Name.ParseDecimal(0.0M);
                    // Dictionary.Add throws ArgumentException if two rows share a GuidId, so each
                    // key may appear only once in the response.
                    listOfTotalAllocatedByEmployee.Add(results[i].GuidId, amount);
                }
                return listOfTotalAllocatedByEmployee;
            }
            else
                return null;
        }

        public List<PaymentDistributionAllocation> AutoAllocate(decimal paymentAmount, decimal creditAmount, Guid invoiceId, List<Guid> distributionids = null)
        {
            // The remote parameter order is payment amount, credit amount, distribution ids, then
            // invoice id. This is not the order of the C# signature.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetAutoAllocations" });
            requestParameters.Add(paymentAmount);
            requestParameters.Add(creditAmount);
            // The distribution ids are flattened into one comma-separated string. Null gives an
            // empty string, and two ids give "id1,id2". The string is added in every case, so the
            // third slot is always present.
            string distribids = "";
            if (distributionids != null) distribids = string.Join(",", distributionids);
            requestParameters.Add(distribids);
            // invoiceId is added last, even though it is the third method parameter. Moving it up
            // would shift the distribution ids into the wrong slot.
            requestParameters.Add(invoiceId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            PaymentDistributionAllocation[] allocations = responseObject.GetArray<PaymentDistributionAllocation>(0);
            // A null array becomes an empty list. A non-null array is copied by ToList, so an
            // empty array also yields an empty list.
            if (allocations != null)
                return allocations.ToList();
            else
                return new List<PaymentDistributionAllocation>();
        }

        /// <summary>
        /// Saves a PaymentDistribution on a PaymentCredit
        /// </summary>
        /// <param name="distribution">PaymentCreditDistribution</param>
        public void SavePaymentDistributionAllocations(PaymentCreditDistribution distribution)
        {
            // Sends the single distribution object as one parameter. Nothing is read back after
            // HandleResponse.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_SavePaymentDistributionAllocations", RequestType = RequestType.Set });
            requestParameters.Add(distribution);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
        }

        /// <summary>
        /// Saves PaymentDistribution on a PaymentCredit
        /// </summary>
        /// <param name="paymentDistributions"></param>
        public void SavePaymentDistributionAllocations(PaymentCreditDistribution[] paymentDistributions)
        {
            // The array overload calls a separate bulk remote method and adds the whole array as
            // one parameter. It does not loop over the single-item overload.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_SavePaymentDistributionAllocationsInBulk", RequestType = RequestType.Set });
            requestParameters.Add(paymentDistributions);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
        }

        public List<PaymentHistoryByInvoice> GetPaymentHistoryByInvoice(Guid invoiceId)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetPaymentHistoryByInvoice" });
            requestParameters.Add(invoiceId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // The list is created before the array is read, so a null or zero-length slot 0 still
            // returns an empty list.
            List<PaymentHistoryByInvoice> paymentHistoryByInvoice = new List<PaymentHistoryByInvoice>();
            PaymentHistoryByInvoice[] pciresults = responseObject.GetArray<PaymentHistoryByInvoice>(0);
            if (pciresults != null && pciresults.Length > 0) paymentHistoryByInvoice.AddRange(pciresults);
            return paymentHistoryByInvoice;
        }
        /// <summary>
        /// Gets the payment invoice.
        /// </summary>
        public PaymentInvoice GetPaymentInvoice(Guid invoiceId)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetPaymentInvoice" });
            requestParameters.Add(invoiceId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // Returns null when slot 0 is not a PaymentInvoice.
            return responseObject.Get(0) as PaymentInvoice;
        }

        public bool Memorize(Guid objectid, string objectname, int recurrencenum, string recurrencetype, string nextgenerate, int remindernum, string reminderunit, bool reminderactive, Guid[] reminderlist)
        {
            // A null reminder list is replaced by an empty array. This lets the ToList call below
            // succeed and sends an empty list instead of failing.
            if (reminderlist is null) reminderlist = new Guid[0];
            // Nine parameters are sent in signature order. nextgenerate travels as a string and is
            // not parsed here, so its format is whatever the caller supplies.
            CBAPIRequest requestParameters = GetRequest("Set_MemorizeItemDetail", RequestType.Set);
            requestParameters.Add(objectid);
            requestParameters.Add(objectname);
            requestParameters.Add(recurrencenum);
            requestParameters.Add(recurrencetype);
            requestParameters.Add(nextgenerate);
            requestParameters.Add(remindernum);
            requestParameters.Add(reminderunit);
            requestParameters.Add(reminderactive);
            // The reminder ids are sent as a List<Guid>, not as the array.
            requestParameters.Add(reminderlist.ToList());
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // Slot 0 is parsed as the boolean result of the memorize call.
            return responseObject.Get(0).ParseBoolean();
        }

        #region Payment Auto Allocation

        public List<MesaUtilities.VendorModels.PaymentVendorBill> GetPaymentVendorBills(Guid? vendorId = null, Guid? billPaymentId = null)
        {
            CBAPIRequest requestParameters = GetRequest("Get_GetPaymentVendorBills");
            // Both ids are added even when null, so the request always carries exactly two
            // positional parameters whichever filter the caller gives.
            requestParameters.Add(vendorId);
            requestParameters.Add(billPaymentId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            MesaUtilities.VendorModels.PaymentVendorBill[] allocations = responseObject.GetArray<MesaUtilities.VendorModels.PaymentVendorBill>(0);
            // A null array from slot 0 becomes an empty list, so callers never get null back.
            if (allocations != null)
                return (allocations).ToList();
            else
                return new List<MesaUtilities.VendorModels.PaymentVendorBill>();
        }
        public void EnsurePaymentCreditsInBalance(List<Guid> pcObjectIds, string billableFieldIds = null)
        {
            // pcObjectIds must not be null, because string.Join throws ArgumentNullException on a
            // null collection. An empty list yields an empty string, which is still sent. For
            // example, two ids give "id1,id2".
            string delim = string.Join(",", pcObjectIds);
            CBAPIRequest requestParameters = GetRequest("Set_EnsurePaymentCreditsInBalance", RequestType.Set);
            requestParameters.Add(delim);
            // billableFieldIds is added only when it is neither null nor empty. Depending on the
            // caller, the request therefore carries one parameter or two.
            if (billableFieldIds != "" && billableFieldIds != null) requestParameters.Add(billableFieldIds);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
        }
        /// <summary>
        /// Verifies that allocation results balanced, out-of-balance, or undefined.
        /// </summary>
        /// <param name="distributions"></param>
        /// <returns></returns>
        public bool ValidateAutoAllocations(params PaymentCreditDistribution[] distributions)
        {
            // The params array is added as one parameter, so callers may pass distributions one by
            // one or as an array. The verdict comes back as a single boolean in slot 0.
            CBAPIRequest requestParameters = GetRequest("Get_ValidateAutoAllocations");
            requestParameters.Add(distributions);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0).ParseBoolean();
        }
        public bool ValidateVendorBillAutoAllocations(params MesaUtilities.VendorBillPaymentDistribution[] distributions)
        {
            // Follows the same flow as ValidateAutoAllocations, but takes vendor bill
            // distributions and calls its own remote method.
            CBAPIRequest requestParameters = GetRequest("Get_ValidateVendorBillAutoAllocations");
            requestParameters.Add(distributions);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0).ParseBoolean();
        }

        #endregion

        #region Reports

        public ReportsList GetReportsHomeView(bool? IsActive = null)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetReportsHomeView" });
            // IsActive is added only when it has a value, so a null argument sends no parameter at
            // all rather than a null one. GetRefund, by contrast, always adds its nullable id.
            if (IsActive != null)
                requestParameters.Add(IsActive);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0) as ReportsList;
        }

        public List<ReportTabPermissions> GetReportsTabAuthorization(Guid UserId, int? ReportId = null)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetReportsTabAuthorization" });
            requestParameters.Add(UserId);
            // ReportId is optional in the same way: with null, only UserId is sent and the request
            // has a single parameter.
            if (ReportId != null)
                requestParameters.Add(ReportId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            ReportTabPermissions[] results = responseObject.GetArray<ReportTabPermissions>(0);
            List<ReportTabPermissions> list = new List<ReportTabPermissions>();
            // A null or empty permissions array gives an empty list.
            if (results != null && results.Any()) list.AddRange(results);
            return list;
        }

        public List<ReportTabPermissions> GetUsersAndGroupsForTabs()
        {
            // No parameters are sent. The remote method returns the full set of users and groups
            // for report tabs.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetUsersAndGroupsForTabs" });
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            ReportTabPermissions[] results = responseObject.GetArray<ReportTabPermissions>(0);
            List<ReportTabPermissions> list = new List<ReportTabPermissions>();
            // A null or empty slot 0 gives an empty list rather than null.
            if (results != null && results.Any()) list.AddRange(results);
            return list;
        }

        public Report GetReportById(int reportId)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetReportById" });
            requestParameters.Add(reportId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // The as-cast yields null when slot 0 is not a Report.
            return responseObject.Get(0) as Report;
        }

        public int GetReportIdByActionKey(string actionKey)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetReportIdByActionKey" });
            requestParameters.Add(actionKey);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // When slot 0 does not parse as an integer, the method returns -1. For example, an
            // empty slot gives -1, and callers receive that in place of a report id.
            return responseObject.Get(0).ParseInteger(-1);
        }

        public ReportInfo GetReportData(int reportId, ReportFilter[] filters)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetReportData" });
            requestParameters.Add(reportId);
            // The filter array is added as one parameter after the report id. The returned
            // ReportInfo is cast from slot 0 and may be null.
            requestParameters.Add(filters);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0) as ReportInfo;
        }

        public ReportDataTable GetReportDataPage(int reportId, ReportFilter[] filters, Guid resultsId, int minRow, int maxRow)
        {
            // Parameters go in the order report id, filters, result set id, first row, last row.
            // The row window is passed through unchanged.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetReportDataPage" });
            requestParameters.Add(reportId);
            requestParameters.Add(filters);
            requestParameters.Add(resultsId);
            requestParameters.Add(minRow);
            requestParameters.Add(maxRow);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0) as ReportDataTable;
        }

        public ReportFooter GetReportFooter(int reportId, ReportFilter[] filters, Guid resultsId, int rowCount)
        {
            // The footer request has the same first three parameters as the page request, followed
            // by the total row count instead of a row window.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetReportFooter" });
            requestParameters.Add(reportId);
            requestParameters.Add(filters);
            requestParameters.Add(resultsId);
            requestParameters.Add(rowCount);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0) as ReportFooter;
        }

        public bool SaveReport(Report report, ref string errMessage, ref int reportId)
        {
            // The response has three slots: 0 is the success flag, 1 is the error message, and 2
            // is the saved report's id.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_SaveReport", RequestType = RequestType.Set  });
            requestParameters.Add(report);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // Both ref parameters are assigned before the flag is returned, whatever its value, so
            // callers' variables are overwritten on success and failure alike.
            errMessage = responseObject.Get(1).ParseString();
            // The report id falls back to 0 when slot 2 does not parse.
            reportId = responseObject.Get(2).ParseInteger(0);
            return responseObject.Get(0).ParseBoolean();
        }

        public bool DeleteReport(int reportId, ref string errMessage)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_DeleteReport", RequestType = RequestType.Set });
            requestParameters.Add(reportId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // Delete reads only two slots: the message from slot 1 and the success flag from slot
            // 0.
            errMessage = responseObject.Get(1).ParseString();
            return responseObject.Get(0).ParseBoolean();

        }

        public bool CopyReport(int reportId, string reportname, ref string errMessage, ref int newReportId)
        {
            // The report id and the copy's name are sent. The new id is read from slot 2 and falls
            // back to 0, and the message comes from slot 1.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_CopyReport", RequestType = RequestType.Set  });
            requestParameters.Add(reportId);
            requestParameters.Add(reportname);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            errMessage = responseObject.Get(1).ParseString();
            newReportId = responseObject.Get(2).ParseInteger(0);
            // As in SaveReport, the ref values are set before the flag is returned, regardless of
            // whether it is true.
            return responseObject.Get(0).ParseBoolean();
        }

        public bool ReportNameExists(string reportName)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_ReportNameExists" });
            // The name is sent as given, with no trimming or case change here. Slot 0 is parsed as
            // the boolean answer.
            requestParameters.Add(reportName);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0).ParseBoolean();
        }

        public bool SaveReportTabs(List<ReportTab> tabs, List<ReportSaveTabPermissions> tabPermissions, ref string errMessage)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_SaveReportTabs", RequestType = RequestType.Set  });
            // ToArray is called on both lists, so tabs and tabPermissions must both be non-null.
            // Each array travels as one positional parameter: tabs first, then permissions.
            requestParameters.Add(tabs.ToArray());
            requestParameters.Add(tabPermissions.ToArray());
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // Only the error message in slot 1 and the flag in slot 0 are read back.
            errMessage = responseObject.Get(1).ParseString();
            return responseObject.Get(0).ParseBoolean();
        }

        public BasicObject[] ReportQueryTest()
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_ReportQueryTest" });
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // The array from slot 0 is returned as is, not copied into a list, so callers may
            // receive null.
            return responseObject.GetArray<BasicObject>(0);
        }

        public int GetResultSetObjectType(System.Guid resultsId)
        {
            CBAPIRequest requestParameters = GetRequest("Get_GetResultSetObjectType");
            requestParameters.Add(resultsId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // ParseInteger is called with no fallback here, unlike GetReportIdByActionKey, which
            // falls back to -1.
            return responseObject.Get(0).ParseInteger();
        }
        #endregion


        #region File Explorer 

        public bool FileExplorer_UsesWebDav()
        {
            // No parameters are sent. The answer is the boolean in slot 0.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_FileExplorer_UsesWebDav" });
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0).ParseBoolean();
        }

        public bool FileExplorer_UsesWebDavByObjectType(int objectType)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_FileExplorer_UsesWebDavByObjectType" });
            // Same as FileExplorer_UsesWebDav, but scoped to the given object type, which is sent
            // as one integer parameter.
            requestParameters.Add(objectType);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.Get(0).ParseBoolean();
        }

        /// <summary>
        /// The incoming value of usesWebDav is never sent; the ref parameter is only overwritten
        /// from slot 1. The folder path is returned from slot 0.
        /// </summary>
        public string FileExplorer_FolderPath(int objectType, Guid objectId, ref bool usesWebDav)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_FileExplorer_FolderPath" });
            requestParameters.Add(objectType);
            requestParameters.Add(objectId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            usesWebDav = responseObject.Get(1).ParseBoolean();
            return responseObject.Get(0).ParseString();
        }

        #endregion

        #region System Health

        public SystemHealthModel GetSystemHealth(SystemHealthQuery query)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_SystemHealth" });
            requestParameters.Add(query);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // The result is read through the response indexer and cast with as, so a slot 0 of
            // another type gives null.
            return responseObject[0] as SystemHealthModel;
        }

        #endregion

        public TAccountsHealthModel GetTAccountsHealth(DataTableRequestModel requestModel, string startDate, string endDate, bool listErrorsFirst)
        {
            CBAPIRequest requestParameters = GetRequest("Get_GetTAccountsHealth");
            requestParameters.Add(requestModel);
            // startDate and endDate are passed as strings without parsing, so their format must be
            // one the remote method accepts.
            requestParameters.Add(startDate);
            requestParameters.Add(endDate);
            requestParameters.Add(listErrorsFirst);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // The health model comes from slot 0 via an as-cast and is null if the slot holds
            // another type.
            return responseObject[0] as TAccountsHealthModel;
        }

        public CBKeyValuePair[] GetBillableObject(bool plural = false)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetBillableObject" });
            // The plural flag is sent even when it keeps its default of false. The key/value array
            // from slot 0 is returned unwrapped.
            requestParameters.Add(plural);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.GetArray<CBKeyValuePair>(0);
        }

        public CBKeyValuePair[] GetFieldsLabel(int objectType, int[] fieldTypes)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetFieldsLabel" });
            requestParameters.Add(objectType);
            // The field type ids go as one int array parameter after the object type.
            requestParameters.Add(fieldTypes);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// BillingSettings here resolves to MesaUtilities.BillingSettings through the using alias
        /// at the top of the file.
        /// </summary>
        public BillingSettings GetBillingSettings(int settingId)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetBillingSettings" });
            requestParameters.Add(settingId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject[0] as BillingSettings;
        }

        public PaymentSettings GetPaymentSettings(Guid? billableId = null)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetPaymentSettings" });
            // billableId is added even when null, so the request always has one parameter.
            requestParameters.Add(billableId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject[0] as PaymentSettings;
        }

        public CBSettingsGroup GetSystemSettingsForNonDefinedGroup(string groupName)
        {
            CBAPIRequest requestParameters = GetRequest("Get_GetSystemSettingsForNonDefinedGroup");
            // The group name is passed through as text, and the result is cast from slot 0 to a
            // single CBSettingsGroup.
            requestParameters.Add(groupName);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject[0] as CBSettingsGroup;
        }

        public int GetResultSetCount(Guid resultSetId)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetResultSetCount" });
            requestParameters.Add(resultSetId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // The count is parsed from slot 0 with no explicit fallback.
            return responseObject[0].ParseInteger();
        }

        public BillingNames[] GetSettingNames()
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetSettingNames" });
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // The array from slot 0 is returned directly and may be null.
            return responseObject.GetArray<BillingNames>(0);
        }

        public List<int> SaveBillingSettings(BillingSettingsList settings)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_SaveBillingSettings", RequestType = RequestType.Set  });
            // The whole settings list is sent as one parameter.
            requestParameters.Add(settings);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            List<int> listOfIntResults = new List<int>();
            // The integer array in slot 0 is copied into a list, and null or empty gives an empty
            // list.
            int[] results = responseObject.GetArray<int>(0);
            if (results != null && results.Any()) listOfIntResults.AddRange(results);
            return listOfIntResults;
        }

        public void SaveBillingSettingsDefault(int settingsId)
        {
            // Only the setting id is sent. Nothing is read back after HandleResponse.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_SaveBillingSettingsDefault", RequestType = RequestType.Set  });
            requestParameters.Add(settingsId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
        }

        public void DeleteBillingSetting(int settingId)
        {
            // Deletes by id through a Set request, with no value read back.
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_DeleteBillingSettings", RequestType = RequestType.Set  });
            requestParameters.Add(settingId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
        }
        public List<BillingSettings> GetAllBillingSettings()
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetAllBillingSettings" });
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // A null or empty settings array yields an empty list.
            BillingSettings[] billingSettings = responseObject.GetArray<BillingSettings>(0);
            List<BillingSettings> lBillingSettings = new List<BillingSettings>();
            if (billingSettings != null && billingSettings.Any())
                lBillingSettings.AddRange(billingSettings);
            return lBillingSettings;
        }
        
        public List<VariableInterestRates> GetAllVariableInterestRates()
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetAllVariableInterestRates" });
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // A null or empty array yields an empty list rather than null.
            VariableInterestRates[] results = responseObject.GetArray<VariableInterestRates>(0);
            List<VariableInterestRates> lVariableInterestRates = new List<VariableInterestRates>();
            if (results != null && results.Any())
                lVariableInterestRates.AddRange(results);
            return lVariableInterestRates;
        }

        public MesaUtilities.FilterResult FilterBillableObjects(BillingSettings settings)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_FilterBillableObjects" });
            // The settings object is sent as the filter definition, and the FilterResult is cast
            // from slot 0.
            requestParameters.Add(settings);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject[0] as MesaUtilities.FilterResult;
        }

        public List<BillableObject> GetPageOfBillableObjects(BillingSettings settings, Guid resultsId, int startIndex, int pageSize, List<GridColumn> moreColumns)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetPageOfBillableObjects" });
            requestParameters.Add(settings);
            requestParameters.Add(resultsId);
            requestParameters.Add(startIndex);
            requestParameters.Add(pageSize);
            // moreColumns becomes an array only when CollectionIsNullOrEmpty reports false.
            // Otherwise null is added, so the fifth parameter is always present.
            object ForValueUpdater = null;
            if (!moreColumns.CollectionIsNullOrEmpty()) ForValueUpdater = moreColumns.ToArray();
            requestParameters.Add(ForValueUpdater);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // A null or empty page gives an empty list.
            BillableObject[] bos = responseObject.GetArray<BillableObject>(0);
            List<BillableObject> lBillableObjects = new List<BillableObject>();
            if (bos != null && bos.Any()) lBillableObjects.AddRange(bos);
            return lBillableObjects;
        }
        public InvoicesSummary GetInvoicesSummary(Guid resultsId, BillingHomePageViewMode viewMode)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetInvoicesSummary" });
            requestParameters.Add(resultsId);
            // The view mode enum is sent after the result set id.
            requestParameters.Add(viewMode);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            return responseObject[0] as InvoicesSummary;
        }

        public Models.CBChartFindResultsResponse GetBillsResultResponse(StoredQuery storedQuery, MesaUtilities.ConsolidatedBillFilter filter)
        {
            // The response object is created before the request and filled from two slots.
            Models.CBChartFindResultsResponse r = new Models.CBChartFindResultsResponse();
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetBillsResultResponse" });
            requestParameters.Add(storedQuery);
            requestParameters.Add(filter);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // Slot 0 is turned into text and parsed by the Guid constructor, which throws
            // FormatException when the text is not a Guid.
            r.resultSetId = new Guid(responseObject.Get(0).ToString());
            // The count falls back to -1 when slot 1 does not parse as an integer.
            r.resultsCount = responseObject.Get(1).ParseInteger(-1);
            return r;
        }

        public void GetTrustTransactionAccounts(Guid transactionId, out int bankAccountId, out int liabilityAccountId)
        {
            CBAPIRequest requestParameters = GetRequest("Get_GetTrustTransactionAccounts");
            requestParameters.Add(transactionId);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // Each out value falls back to -999 when its slot does not parse. For example, an
            // empty slot 0 gives a bankAccountId of -999.
            bankAccountId = responseObject.Get(0).ParseInteger(-999);
            liabilityAccountId = responseObject.Get(1).ParseInteger(-999);
        }

        public string[] GetSystemSettingGroups()
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetSystemSettingGroups" });
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // The group names array is returned as read and may be null.
            string[] results = responseObject.GetArray<string>(0);
            return results;
        }
        public CBSettingsGroup[] GetCBSettings(string uigroup)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Get_GetCBSettings" });
            requestParameters.Add(uigroup);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            // The settings groups array is returned as read, without copying or a null check.
            var results = responseObject.GetArray<CBSettingsGroup>(0);
            return results;
        }

        public Setting[] GetSystemSettingsWithDetails(List<MesaSysSettingsKeys> settingKeys)
        {
            // A null or empty key list returns an empty array and makes no remote call. Otherwise
            // each enum key is converted with ToString, and the call goes to the string-array
            // overload.
            if (settingKeys != null && settingKeys.Count > 0)
            {
                string[] stringList = settingKeys.Select(x => x.ToString()).ToArray();
                return GetSystemSettingsWithDetails(stringList);
            }
            else
            {
                return new Setting[] { };
            }
        }

        public Setting[] GetSystemSettingsWithDetails(string[] settingKeys)
        {
            CBAPIRequest requestParameters = GetRequest("Get_GetSystemSettingsWithDetails");
            // All keys are sent as one string array parameter. The Setting array from slot 0 is
            // returned as is and may be null.
            requestParameters.Add(settingKeys);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
            Setting[] results = responseObject.GetArray<Setting>(0);
            return results;
        }

        public void SaveSystemSettings(CBKeyValuePairCollection settingsToSave)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_SaveSystemSettings", RequestType = RequestType.Set  });
            // The collection is sent as one parameter, and nothing is read back.
            requestParameters.Add(settingsToSave);
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
        }
        public void SaveVariableInterestRates(List<VariableInterestRates> variableInterestRates)
        {
            CBAPIRequest requestParameters = GetRequest(new RequestMethod { MethodName = "Set_SaveVariableInterestRates", RequestType = RequestType.Set  });
            // ToArray is called on the list, so variableInterestRates must be non-null. The
            // resulting array is sent as one parameter.
            requestParameters.Add(variableInterestRates.ToArray());
            CBAPIResponse responseObject = Request(requestParameters);
            HandleResponse(responseObject);
        }

    }
}
