/*
 * Builds billing models from generic object-store records fetched through _requestManager: one
 * trust transaction with its account and trust-check names, the un-invoiced line items linked to
 * an object, and products. Each reader asks for a fixed list of field ids, then maps data values
 * (ids, numbers, flags) and display values (names) onto model properties, using MesaUtilsBase
 * parsers with fallback defaults. Line item lookups run in two steps: FilterItemList creates a
 * server-side result set, ObjectListRequest pages through it, and ClearResultSet releases it.
 * Timing helpers share the _totalTime field, which WritePerformance adds to and
 * ShowTotalPerformance reports and resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.InvoiceModels;

namespace Domain.GalreTec
{
    public partial class BillingHelper
    {
        /// <summary>
        /// Returns a populated model when the id is found; otherwise it returns an
        /// AccountTransaction with its default values, and the trust-account and trust-check steps
        /// below still run against those defaults.
        /// </summary>
        public AccountTransaction GetTrustTransaction(Guid transactionId)
        {
            AccountTransaction transaction = new AccountTransaction();
            // Passed by ref to each ParseGuid call below but never read afterwards, so a malformed
            // id does not stop the mapping.
            bool parseError = false;

            ObjectListRequest request = new ObjectListRequest();
            request.ObjectIds = new List<Guid> { transactionId };
            request.ObjectType = (int)CollectionType.Transactions;
            // Only these fields come back on the object, so a new property mapped below needs its
            // field id added here as well.
            request.Fields = new List<int>()
                {
                    TransactionFields.PostedDate,
                    TransactionFields.CreditAmount,
                    TransactionFields.DebitAmount,
                    TransactionFields.MethodType,
                    TransactionFields.TransactionType,
                    TransactionFields.TransactionDescription,
                    TransactionFields.PayTo,
                    TransactionFields.Matter,
                    TransactionFields.Invoice,
                    TransactionFields.Contact,
                    TransactionFields.PaymentID,
                    TransactionFields.RelatedTransaction,
                    TransactionFields.RelatedTransactionID,
                    TransactionFields.Voided,
                    TransactionFields.TrustAccount,
                    TransactionFields.PostedInvoice,
                    TransactionFields.TrustCheckGUID,
                    TransactionFields.DepositId,
                    TransactionFields.BankAccount,
                    TransactionFields.LiabilityAccount,
                    TransactionFields.InvoiceUnitId
                };

            ObjectListResult response = _requestManager.ObjectListRequest(request);
            if (response != null && !MesaUtilsBase.CollectionIsNullOrEmpty(response.Objects))
            {
                // Only the first returned object is used; the request names one id.
                BasicObject transactionObject = response.Objects[0];

                transaction.TransactionId = transactionObject.ObjectId;
                transaction.PostedDate = MesaUtilsBase.ParseDate(transactionObject.GetDataValue(TransactionFields.PostedDate));
                transaction.CreditAmount = MesaUtilsBase.ParseDecimal(transactionObject.GetDataValue(TransactionFields.CreditAmount), decimal.Zero);
                transaction.DebitAmount = MesaUtilsBase.ParseDecimal(transactionObject.GetDataValue(TransactionFields.DebitAmount), decimal.Zero);
                transaction.MethodType = MesaUtilsBase.ParseString(transactionObject.GetDataValue(TransactionFields.MethodType));
                transaction.TransactionType = MesaUtilsBase.ParseString(transactionObject.GetDataValue(TransactionFields.TransactionType));
                transaction.Description = MesaUtilsBase.ParseString(transactionObject.GetDataValue(TransactionFields.TransactionDescription));
                transaction.PayTo = MesaUtilsBase.ParseString(transactionObject.GetDataValue(TransactionFields.PayTo));
                transaction.MatterId = MesaUtilsBase.ParseGuid(transactionObject.GetDataValue(TransactionFields.Matter), ref parseError);
                // Id properties come from GetDataValue and the matching *Name properties from
                // GetDisplayValue on the same field.
                transaction.MatterName = MesaUtilsBase.ParseString(transactionObject.GetDisplayValue(TransactionFields.Matter));
                transaction.InvoiceId = MesaUtilsBase.ParseGuid(transactionObject.GetDataValue(TransactionFields.Invoice), ref parseError);
                transaction.InvoiceName = MesaUtilsBase.ParseString(transactionObject.GetDisplayValue(TransactionFields.Invoice));
                transaction.ContactId = MesaUtilsBase.ParseGuid(transactionObject.GetDataValue(TransactionFields.Contact), ref parseError);
                transaction.ContactName = MesaUtilsBase.ParseString(transactionObject.GetDisplayValue(TransactionFields.Contact));
                transaction.TrustCheckGuid = MesaUtilsBase.ParseGuid(transactionObject.GetDataValue(TransactionFields.TrustCheckGUID), ref parseError);
                transaction.PaymentId = MesaUtilsBase.ParseGuid(transactionObject.GetDataValue(TransactionFields.PaymentID), ref parseError);
                transaction.RelatedTransactionId = MesaUtilsBase.ParseGuid(transactionObject.GetDataValue(TransactionFields.RelatedTransactionID), ref parseError);
                transaction.RelatedTransactionName = MesaUtilsBase.ParseString(transactionObject.GetDisplayValue(TransactionFields.RelatedTransactionID));
                transaction.Voided = MesaUtilsBase.ParseBoolean(transactionObject.GetDisplayValue(TransactionFields.Voided), false);
                // Falls back to -1 when the value does not parse, and the trust-account lookup
                // further down treats -1 as "no trust account".
                transaction.TrustAccountId = MesaUtilsBase.ParseInteger(transactionObject.GetDisplayValue(TransactionFields.TrustAccount), -1);
                transaction.PostedInvoice = MesaUtilsBase.ParseGuid(transactionObject.GetDataValue(TransactionFields.PostedInvoice), ref parseError);
                transaction.DepositId = MesaUtilsBase.ParseGuid(transactionObject.GetDataValue(TransactionFields.DepositId));
                // Account fields read 0 when missing or unparseable, and 0 means "no account", so
                // the id and name stay unset and no name lookup is made.
                int tmpId = 0;
                tmpId = MesaUtilsBase.ParseInteger(transactionObject.GetDataValue(TransactionFields.BankAccount), 0);
                if (tmpId != 0)
                {
                    transaction.BankAccountId = tmpId;
                    // Each non-zero account id costs one extra GetAccountName call.
                    transaction.BankAccountName = _requestManager.GetAccountName(tmpId);
                }
                tmpId = MesaUtilsBase.ParseInteger(transactionObject.GetDataValue(TransactionFields.LiabilityAccount), 0);
                if (tmpId != 0)
                {
                    transaction.LiabilityAccountId = tmpId;
                    transaction.LiabilityAccountName = _requestManager.GetAccountName(tmpId);
                }
            }

            // Every path sets TrustAccountName, either to the matched account name or to an empty
            // string, so callers never see it left unset from this branch.
            if (transaction.TrustAccountId != -1)
            {
                List<TrustAccount> accountList = new List<TrustAccount>();
                // Looks the account up by its numeric trustId with Guid.Empty as the first
                // argument. Only the first match is used, and its IsRetainer flag is copied along
                // with the name.
                accountList = _requestManager.GetTrustAccounts(Guid.Empty, trustId: transaction.TrustAccountId);
                if (accountList.Count > 0)
                {
                    transaction.TrustAccountName = accountList.ElementAt(0).Name;
                    transaction.IsRetainerTrustAccount = accountList.ElementAt(0).IsRetainer;
                }
                else
                    transaction.TrustAccountName = "";
            }
            else
                transaction.TrustAccountName = "";

            // Each check field costs a separate GetFieldValue call against the trust-check
            // collection. ToBePrinted falls back to false when it cannot be parsed.
            if (transaction.TrustCheckGuid != null)
            {
                transaction.TrustCheckName = MesaUtilsBase.ParseString(_requestManager.GetFieldValue((Guid)transaction.TrustCheckGuid, (int)CollectionType.TrustChecks, (int)TrustCheckFields.PaidTo));
                transaction.TrustCheckToBePrinted = MesaUtilsBase.ParseBoolean(_requestManager.GetFieldValue((Guid)transaction.TrustCheckGuid, (int)CollectionType.TrustChecks, (int)TrustCheckFields.ToBePrinted), false);
            }

            return transaction;
        }

        // log performance 
        private void WritePerformance(string label, ref DateTime lastTimeStamp)
        {
            // set midpoint to now and calculate span
            TimeSpan span = DateTime.Now - lastTimeStamp;
            // write out performance message
            WritePerfMsg(label, span);
            // reset timestamp to now
            lastTimeStamp = DateTime.Now;
            // increment total time
            _totalTime += span;
        }

        /// <summary>
        /// Formats the span and, when a label is given, combines it as "label - span text"; with an
        /// empty label only the span text is built.
        /// </summary>
        private void WritePerfMsg(string label, TimeSpan span)
        {
            var msg = GetSpanString(span);
            if (!string.IsNullOrEmpty(label))
            {
                var perfMsg = $"{label} - {msg}";
            }
        }
        /// <summary>
        /// Call this after a run of WritePerformance calls. It reports the accumulated total and
        /// then zeroes _totalTime, so each run is measured from zero.
        /// </summary>
        private void ShowTotalPerformance()
        {
            string totalTime = "Total Time Taken";

            WritePerfMsg(totalTime, _totalTime);
            // reset total time for the next run...
            _totalTime = new TimeSpan();

        }
        /// <summary>
        /// Uses only the Minutes, Seconds and Milliseconds components, and each part appears only
        /// when it is above zero, so hours and days are not shown and a zero span gives an empty
        /// string. For example, 1 min 2.5 s gives "1 min 2 sec 500.0000 ms " with a trailing space.
        /// </summary>
        private string GetSpanString(TimeSpan span)
        {
            string performance = string.Empty;
            if (span.Minutes > 0)
            {
                performance += string.Format("{0:N0} min ", span.Minutes);
            }
            if (span.Seconds > 0)
            {
                performance += string.Format("{0:N0} sec ", span.Seconds);
            }
            if (span.Milliseconds > 0)
            {
                performance += string.Format("{0:N4} ms ", span.Milliseconds);
            }
            return performance;
        }
        /// <summary>
        /// Returns line items of the given type that are linked to ObjectId, have no assigned
        /// transaction, fall inside the optional date range and have no running timer.
        /// </summary>
        private List<LineItemModel> GetUnInvoicedLineItemsLinkedToObject(int LineItemType, Guid ObjectId, DateTime? DateRange_Start = null, DateTime? DateRange_End = null)
        {
            List<LineItemModel> results = new List<LineItemModel>();

            // Query Database of objects linked to the object
            FilterResult filterResult = _requestManager.FilterItemList(LineItemType, ObjectId);

            ObjectListRequest request = new ObjectListRequest();
            request.ResultsId = filterResult.ResultsId;
            request.ObjectType = LineItemType;
            // Start at index 1 with the page size equal to the filter's row count, so one request
            // reads the whole result set.
            request.StartIndex = 1;
            request.PageSize = filterResult.RowCount;
            // Fields needed for DataFilters:
            request.Fields = new List<int>() {
                LineItemFields.TextField,
                LineItemFields.BillingAmount,
                LineItemFields.FlatBillingAmount,
                LineItemFields.Price,
                LineItemFields.AssignedProduct,
                LineItemFields.Quantity,
                LineItemFields.AssignedTransaction,
                LineItemFields.Date,
                LineItemFields.User,
                LineItemFields.NonBillable,
                LineItemFields.StartTime,
                LineItemFields.EndTime,
                LineItemFields.HideFromInvoice,
                LineItemFields.ActualQuantity,
                _settings.MainSettings.TimeSheetSettings.BillingEntryBillableObjectItemType
            };
            // Requests the Class property along with the listed fields.
            request.PropertyFields = new List<ObjectField>{
                ObjectField.Class
            };

            // Get all line items that are not billed
            ObjectListResult result = _requestManager.ObjectListRequest(request);
            if (result != null &&
                !MesaUtilsBase.CollectionIsNullOrEmpty(result.Objects))
            {
                LineItemModel li;
                bool LineItemMatchesSearchCriteria = false;
                foreach (BasicObject ItemObject in result.Objects)
                {
                    // Reset for each item, so a rejected item never inherits the previous item's
                    // match.
                    LineItemMatchesSearchCriteria = false;
                    li = GetLineItem(ItemObject, null);
                    // GetLineItem returns null only for a null object, so in practice this check
                    // admits items whose assigned-transaction id equals Guid.Empty. Items failing
                    // it are dropped because the flag stays false.
                    if (li != null && li.InvoiceId == Guid.Empty)
                    {
                        //check date
                        if (li.Date != DateTime.MinValue && DateRange_Start.HasValue && DateRange_End.HasValue)
                        {
                            // Both ends are inclusive and compared by ticks, including the time of
                            // day. An end bound at midnight therefore excludes items dated later
                            // that same day.
                            if (li.Date.Ticks >= DateRange_Start.Value.Ticks)
                                if (li.Date.Ticks <= DateRange_End.Value.Ticks)
                                    LineItemMatchesSearchCriteria = true;
                        }
                        else
                            LineItemMatchesSearchCriteria = true;

                        //check running timer
                        bool hasActiveTimer = li.HasActiveTimer();
                        // Items with a running timer are excluded even when the date matches.
                        if (LineItemMatchesSearchCriteria && hasActiveTimer)
                            LineItemMatchesSearchCriteria = false;
                    }

                    if (LineItemMatchesSearchCriteria)
                    {
                        // Class is read from field 2 as an integer, defaulting to -1, and is set
                        // only on items that are kept.
                        li.Class = MesaUtilsBase.ParseInteger(ItemObject.GetDataValue(2), -1);
                        results.Add(li);
                    }
                }
            }
            // Releases the server-side result set from FilterItemList. It runs whether or not any
            // objects came back, but is skipped if an exception is thrown above.
            _requestManager.ClearResultSet(filterResult.ResultsId);
            return results;
        }
        /// <summary>
        /// Maps one line item object to a LineItemModel, or returns null for null input. Linked
        /// object and product fields are read only when present, and extra grid columns are copied
        /// when additionalFields has entries.
        /// </summary>
        private LineItemModel GetLineItem(BasicObject lineItemData, List<GridColumn> additionalFields)
        {
            if (lineItemData == null)
            {
                return null;
            }

            // The field id for the linked billable object comes from settings rather than
            // LineItemFields, and both its id and its display name are read from it.
            int EntryBillableLookup = _settings.MainSettings.EntryBillableLookup;
            LineItemModel li = new LineItemModel();
            li.ID = lineItemData.ObjectId.ToString();
            li.LinkedObjectId = MesaUtilsBase.ParseGuid(lineItemData.GetDataValue(EntryBillableLookup));
            li.LinkedObjectName = lineItemData.GetDisplayValue(EntryBillableLookup);
            li.Description = lineItemData.GetDisplayValue(LineItemFields.TextField);
            li.IsTaxable = MesaUtilsBase.ParseBoolean(lineItemData.GetDisplayValue(LineItemFields.BillingAmount), false);
            li.IsFlatRate = MesaUtilsBase.ParseBoolean(lineItemData.GetDisplayValue(LineItemFields.FlatBillingAmount), false);
            li.Price = MesaUtilsBase.ParseDecimal(lineItemData.GetDisplayValue(LineItemFields.Price), decimal.Zero);
            li.Quantity = MesaUtilsBase.ParseDecimal(lineItemData.GetDisplayValue(LineItemFields.Quantity), decimal.Zero);
            li.InvoiceId = MesaUtilsBase.ParseGuid(lineItemData.GetDataValue(LineItemFields.AssignedTransaction));
            li.User = MesaUtilsBase.ParseGuid(lineItemData.GetDataValue(LineItemFields.User));
            li.Username = lineItemData.GetDisplayValue(LineItemFields.User);
            li.Date = MesaUtilsBase.ParseDate(lineItemData.GetDataValue(LineItemFields.Date));
            li.IsNonBillable = MesaUtilsBase.ParseBoolean(lineItemData.GetDataValue(LineItemFields.NonBillable), false);
            li.StartTime = MesaUtilsBase.ParseDate(lineItemData.GetDataValue(LineItemFields.StartTime));
            li.EndTime = MesaUtilsBase.ParseDate(lineItemData.GetDataValue(LineItemFields.EndTime));
            li.HideFromInvoice = MesaUtilsBase.ParseBoolean(lineItemData.GetDataValue(LineItemFields.HideFromInvoice), false);
            // Numeric fields fall back to zero and flags to false when they do not parse, so a
            // missing value cannot be told apart from a real zero or false.
            li.ActualQuantity = MesaUtilsBase.ParseDecimal(lineItemData.GetDataValue(LineItemFields.ActualQuantity), decimal.Zero);

            // The product field may be absent from the object; if so, ProductId and ProductName
            // stay at their defaults.
            BasicField c = lineItemData.GetField(LineItemFields.AssignedProduct);
            if (c != null)
            {
                li.ProductId = MesaUtilsBase.ParseGuid(c.DataValue);
                li.ProductName = c.DisplayValue;
            }

            // AdditionalFields is created only when columns are requested; otherwise it keeps the
            // model's default.
            if (MesaUtilsBase.CollectionIsNullOrEmpty(additionalFields))
            {
                return li;
            }
            else
            {
                li.AdditionalFields = new List<BasicField>();
                foreach (GridColumn field in additionalFields)
                {
                    BasicField fieldValue = new BasicField();
                    // A positive ItemType takes precedence over FieldId. If a column has neither,
                    // an empty BasicField is still added, so AdditionalFields keeps one entry per
                    // requested column in the same order.
                    if (field.ItemType > 0)
                    {
                        fieldValue = new BasicField
                        {
                            DataValue = lineItemData.GetDataValue(field.ItemType),
                            DisplayValue = lineItemData.GetDisplayValue(field.ItemType),
                            FieldId = field.ItemType.ToString()
                        };
                    }
                    else if (!string.IsNullOrEmpty(field.FieldId))
                    {
                        fieldValue = new BasicField
                        {
                            DataValue = lineItemData.GetDataValue(field.FieldId),
                            DisplayValue = lineItemData.GetDisplayValue(field.FieldId),
                            FieldId = field.FieldId.ToString()
                        };
                    }
                    //format display value
                    if (field.Format != null && field.DataType != null)
                    {
                        fieldValue.DisplayValue = li.GetFieldValue(fieldValue.DisplayValue, field.DataType, field.Format);
                    }
                    li.AdditionalFields.Add(fieldValue);
                }
                return li;
            }
        }

        // get web product list
        public List<ProductModel> GetProducts(int productType = -1, int expenseType = -1, int category = -1)
        {
            return _requestManager.GetBillingProducts(productType, expenseType, category, false)
                .OrderBy(x => x.Name)
                .ToList();

        }

        /// <summary>
        /// Maps a product object to a ProductModel, or returns null for null input. ProductType
        /// defaults to -1 and Price to zero when they do not parse.
        /// </summary>
        private ProductModel GetProduct(BasicObject productData)
        {
            if (productData != null)
            {
                return new ProductModel()
                {
                    ProductType = MesaUtilsBase.ParseInteger(productData.GetDataValue(ProductFields.ProductType), -1),
                    Description = productData.GetDisplayValue(ProductFields.Description),
                    IsTaxable = MesaUtilsBase.ParseBoolean(productData.GetDisplayValue(ProductFields.Taxable), false),
                    Name = productData.Name,
                    ObjectId = productData.ObjectId,
                    Price = MesaUtilsBase.ParseDecimal(productData.GetDisplayValue(ProductFields.BillingRate), decimal.Zero),
                };
            }
            return null;
        }
    }
}
