/*
 * Builds the field lists that save billing entries and account transactions to the server, moves
 * entries between invoices or vendor bills, and reads or writes per-user billing rates. Each save
 * method follows the same path: it gathers key/value pairs whose keys come from
 * MesaUtilsBase.GetFieldId(objectType, field), then passes them to _requestManager.SaveObject.
 * GetAllLineItemFields chooses fields by which ids are present. SaveExistingEntries runs removals
 * first, then unbilled attaches, then billed attaches. Saving a transaction writes the transaction
 * first, then its trust check, then writes the transaction again so it points at the new check.
 */
using System;
using System.Collections.Generic;
using Mesa;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using Models;
using ObjectListRequest = MesaUtilities.ObjectListRequest;

namespace Domain.GalreTec
{
    /// <summary>
    /// Common billing actions performed by the Mesa App.
    /// </summary>
    public partial class BillingHelper
    {
        /// <summary>
        /// Constructs a list of CBKeyValuePair variables that include all of the data
        /// in the passed LineItemModel object.
        /// </summary>
        /// <param name="invoiceId">The invoice that the item is being attached to or unbilled from.
        ///  Pass in empty Guid for null value</param>
        /// <param name="vendorBillId">The vendor bill that the item is beign attached to or unbilled from.
        ///  Pass in empty Guid for null value</param>
        /// <param name="checkGuid">The check that the item is being attached to.</param>
        /// <param name="lineItem">The line item</param>
        /// <returns>An array of CBKeyValuePair objects representing the data field of the entry object (32)
        /// in the system for the passed invoice and line item.</returns>
        public CBKeyValuePairCollection GetAllLineItemFields(Guid? invoiceId, Guid? vendorBillId, 
            Guid? checkGuid, LineItemModel lineItem)
        {
            // Copied into locals so that the link-field key in the initializer is built from the
            // current billable type and the timesheet setting's field number.
            int billableObjectType = _billableObjectType;
            int billableObjectTypeField = _settings.MainSettings.TimeSheetSettings.BillingEntryBillableObjectItemType;

            // Zero means the line item has no saved id yet; that decides below whether raw
            // quantity fields are written.
            Guid id = MesaUtilsBase.ParseGuid(lineItem.ID);

            // These ten fields are sent for every line item. A null invoiceId or checkGuid turns
            // into an empty string through Nullable ToString, so the field is still sent with an
            // empty value.
            var returnResult = new CBKeyValuePairCollection
            {                
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, (int)ObjectField.Class), Value = lineItem.Class.ToString() },
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.EntryDate), Value = lineItem.Date.ToShortDateString() },
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Description), Value = lineItem.Description },
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Invoice), Value = invoiceId.ToString() },
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Check), Value = checkGuid.ToString() },
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.IsTaxable), Value = lineItem.IsTaxable.ToString() },
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Product), Value = lineItem.ProductId.ToString() },                
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.NonBillable), Value = lineItem.IsNonBillable.ToString() },
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.HideFromInvoice), Value = lineItem.HideFromInvoice.ToString() },                
                new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(billableObjectType, billableObjectTypeField), Value = lineItem.LinkedObjectId.ToString() }
            };

            // tempResult and returnResult refer to the same collection, so adds through either
            // name end up in the returned list.
            CBKeyValuePairCollection tempResult = returnResult;
            // A null vendor bill adds the User field. A non-empty vendor bill adds VendorBill and
            // Vendor. Guid.Empty matches neither branch, so none of these three fields is added in
            // that case.
            if (vendorBillId == null) //account payment lines and vendor bills don't have users.
            {
                
                tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.User), Value = lineItem.User.ToString() });
            }
            else if (vendorBillId.Value != Guid.Empty) //is a vendor bill.
            {
                // vendorBillId.Value is safe here because the null case was handled by the branch
                // above.
                tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.VendorBill), Value = vendorBillId.Value.ToString() });
                tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Vendor), Value = lineItem.VendorId.ToString() });
            }

            // A non-null Guid.Empty still counts, so passing Guid.Empty for vendorBillId adds
            // Account while leaving out User and VendorBill. A null AccountId is sent as an empty
            // string.
            if (vendorBillId != null || checkGuid != null) //account payment lines and vendor bills need this set.
            {
                returnResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Account), Value = lineItem.AccountId == null ? string.Empty : lineItem.AccountId.Value.ToString() });
            }            

            // Items that are unsaved, or that have no invoice, also get RawQuantity. Saved items
            // on an invoice skip it and only refresh their actual and billed values.
            if ((id == Guid.Empty) || (!invoiceId.HasValue))
            {
                // Class is compared with the Expense enum's integer value through GetHashCode. An
                // expense with no invoice takes its billed Quantity and Price from its actual
                // values, and no CreditQuantity is sent.
                if (lineItem.Class == BillingEntryTypes.Expense.GetHashCode() && !invoiceId.HasValue)
                {
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.RawQuantity), Value = lineItem.ActualQuantity.ToString("#.#####") });
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.ActualQuantity), Value = lineItem.ActualQuantity.ToString() });
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.ActualPrice), Value = lineItem.ActualPrice.ToString("F8") });
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Quantity), Value = lineItem.ActualQuantity.ToString() });
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Price), Value = lineItem.ActualPrice.ToString("F8") });
                }
                else
                {
                    // "#.#####" drops trailing zeros and rounds to five places, so 2.25 gives
                    // "2.25" and 1.123456 gives "1.12346". "F8" always writes eight decimals, so
                    // 12.5 gives "12.50000000".
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.RawQuantity), Value = lineItem.Quantity.ToString("#.#####") });
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.ActualQuantity), Value = lineItem.Quantity.ToString() });
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.ActualPrice), Value = lineItem.Price.ToString("F8") });
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Quantity), Value = lineItem.Quantity.ToString() });
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.CreditQuantity), Value = lineItem.CreditQuantity.ToString() });
                    tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Price), Value = lineItem.Price.ToString("F8") });                    
                }
            }
            else
            {
                // The existing-entry case keeps actual and billed quantity as separate values,
                // with CreditQuantity alongside them.
                tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.ActualQuantity), Value = lineItem.ActualQuantity.ToString() });
                tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.ActualPrice), Value = lineItem.ActualPrice.ToString("F8") });
                tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Quantity), Value = lineItem.Quantity.ToString() });
                tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.CreditQuantity), Value = lineItem.CreditQuantity.ToString() });
                tempResult.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Price), Value = lineItem.Price.ToString("F8") });
            }

            // The list order follows the steps above. Callers that need a particular field should
            // look it up by key, not by position.
            return tempResult;
        }

        /// <summary>
        /// Unlink the billable item (time entry, expense entry, group fee etc.) from the linked object.  We need to do this
        /// because the billing flag is server side based, so if an item is linked then it's "billed".
        /// 
        /// In the future we may opt to consider removing the billing flag being stored server side and make it an item
        /// that calculates based upon linked objects, at which point we can remove this unlink.
        /// </summary>
        /// <param name="objectId">The item being attached / unattached.</param>
        /// <param name="linkedObjectId">The linked object Id.</param>
        public void UnlinkLinkedObject(Guid objectId, Guid linkedObjectId)
        {
            // Passing false to LinkObjects removes the link between the item and the one given id,
            // leaving the item's other links in place.
            _requestManager.LinkObjects(objectId, false, new[] { linkedObjectId });
        }

        /// <summary>
        /// Get the linked objects for a particular object type.
        /// </summary>
        public List<BasicObject> GetLinkedObjectsForObjectType(Guid objectId, int linkedObjectType)
        {
            // The filter call returns a results id and a row count. These are then used to page
            // through the matching objects.
            FilterResult result = _requestManager.FilterItemList(linkedObjectType, objectId);

            // Page size is the full filter row count starting at index 1, so every linked object
            // comes back in one page.
            var objListRequest = new ObjectListRequest
            {
                ResultsId = result.ResultsId,
                ObjectType = linkedObjectType,
                StartIndex = 1,
                PageSize = result.RowCount
            };

            // A null result, or a result with no objects, falls through to an empty list, so
            // callers never get null back.
            ObjectListResult data = _requestManager.ObjectListRequest(objListRequest);

            var tempResult = new List<BasicObject>();

            // Only a non-empty object list replaces the empty default. The caller receives the
            // service's own list instance.
            if (data != null && !MesaUtilsBase.CollectionIsNullOrEmpty(data.Objects))
            {
                tempResult = data.Objects;
            }

            return tempResult;
        }

        /// <summary>
        /// Checks that entries may be removed from or attached to the current invoice.
        /// </summary>
        /// <param name="invoiceId">The current invoice id.</param>
        /// <param name="attachBilledIds">The line items of billed items being attached to the invoice.</param>
        /// <returns>An error message, or null when the entries may be changed.</returns>
        public string ValidateExistingEntries(Guid invoiceId,
            LineItemModel[] attachBilledIds)
        {
            // The target invoice is checked first. If it is posted, no billed item is inspected.
            if (CheckInvoicePosted(invoiceId))
            {
                return "Cannot alter entries on a posted invoice";
            }

            if (attachBilledIds != null)
            {
                // The loop stops at the first billed item whose own invoice is posted, so only one
                // message is returned even when several items fail.
                foreach (LineItemModel lineItem in attachBilledIds)
                {
                    if (CheckInvoicePosted(lineItem.InvoiceId))
                    {
                        return "An entry you are trying to add was posted on another invoice.";
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Allow users to remove and attach entries to the current work ticket.        
        /// </summary>
        public void SaveExistingEntries(LineItemModel[] removeIds,
            LineItemModel[] attachUnbilledIds,
            LineItemModel[] attachBilledIds, Guid invoiceId,
            bool isVendorBilling, Guid linkedObjectId)
        {
            int invoiceField, objectType;
            Func<LineItemModel, Guid> populateIdFunction;
            int billableObjectTypeField;
            // The invoice field number, the target object type, how a line item's current owner is
            // read, and the link field all switch together between vendor-bill mode and invoice
            // mode.
            if (isVendorBilling) //convert to vendor bill.
            {
                invoiceField = 3275;
                objectType = 55;
                populateIdFunction = lineItem => lineItem.VendorBillId;
                billableObjectTypeField = 3276;
            }
            else //convert to invoice.
            {
                // In invoice mode the link field comes from the server setting. If it is missing
                // or does not parse, the value is -1.
                invoiceField = 3230;
                objectType = _billableObjectType;
                populateIdFunction = lineItem => lineItem.InvoiceId;
                string linkingFieldResult = _requestManager.GetServerSetting("EntryBillableLookup");
                billableObjectTypeField = MesaUtilsBase.ParseInteger(linkingFieldResult, -1);
            }

            // objInfo holds only the invoice field set to null. It is saved on removed entries to
            // detach them from the invoice.
            var objInfo = new CBKeyValuePairCollection();

            // linkObjInfo carries the link field and the invoice id. It is saved on every attached
            // entry.
            var linkObjInfo = new CBKeyValuePairCollection();

            var entriesObjectType = 32;

            // With linkedObjectId empty, no link field is written, and attached entries only
            // receive the invoice field.
            if (linkedObjectId != Guid.Empty)
            {
                linkObjInfo.Add(32, billableObjectTypeField, linkedObjectId.ToString());
            }

            // When invoiceId is empty, objInfo stays empty and removals save no field changes.
            // Their unlink still runs.
            if (invoiceId != Guid.Empty)
            {
                objInfo.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(32, invoiceField), Value = null });
                linkObjInfo.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(32, invoiceField), Value = invoiceId.ToString() });
            }            

            // Removals run before attaches, so an entry appearing in both lists ends up attached.
            if (removeIds != null)
            {
                //Unlinking is still needed because server tickets and transactions are still using server side billing flags.
                foreach (LineItemModel remove in removeIds)
                {
                    Guid id = MesaUtilsBase.ParseGuid(remove.ID);

                    //Don't unlink sub entries.
                    if (isVendorBilling || !IsSplitBillingEntry(_requestManager, id))
                    {
                        // In invoice mode, split billing entries are skipped completely, neither
                        // unlinked nor saved. In vendor mode every entry is processed.
                        UnlinkLinkedObject(id, populateIdFunction(remove));
                        var objectInfo = new CBObjectInfo
                        {
                            ObjectId = remove.ID,
                            ObjectType = entriesObjectType
                        };
                        _requestManager.SaveObject(objectInfo, objInfo);
                    }
                    //Mesa saves entries using CBKeyValuePair so not using _requestManager.SaveObject() with UID
                }
            }

            if (attachUnbilledIds != null)
            {
                foreach (LineItemModel lineItem in attachUnbilledIds)
                {
                    // Unbilled entries have no previous owner to unlink. They are only linked to
                    // the new object and then saved with the attach fields.
                    if (linkedObjectId != Guid.Empty)
                    {
                        Guid id = MesaUtilsBase.ParseGuid(lineItem.ID);
                        UpdateLinkedObject(id, linkedObjectId, objectType);
                    }

                    var objectInfo = new CBObjectInfo
                    {
                        ObjectId = lineItem.ID,
                        ObjectType = entriesObjectType
                    };
                    // All attached entries share the single linkObjInfo collection, so they all
                    // receive the same link and invoice values.
                    _requestManager.SaveObject(objectInfo, linkObjInfo);
                    //Mesa saves entries using CBKeyValuePair so not using _requestManager.SaveObject() with UID
                }
            }

            //Attach behavior, which can also be used for true up.
            if (attachBilledIds != null)
            {
                foreach (LineItemModel lineItem in attachBilledIds)
                {
                    Guid id = MesaUtilsBase.ParseGuid(lineItem.ID);

                    // The same split-entry rule as removals applies: only vendor mode or non-split
                    // entries are moved.
                    if (isVendorBilling || !IsSplitBillingEntry(_requestManager, id))
                    {
                        // The entry is unlinked from its current invoice or vendor bill before the
                        // new link is set, so it moves instead of becoming linked to both.
                        UnlinkLinkedObject(id, populateIdFunction(lineItem));
                        if (linkedObjectId != Guid.Empty)
                        {
                            UpdateLinkedObject(id, linkedObjectId, objectType);
                        }

                        var objectInfo = new CBObjectInfo
                        {
                            ObjectId = lineItem.ID,
                            ObjectType = entriesObjectType
                        };
                        _requestManager.SaveObject(objectInfo, linkObjInfo);
                        //Mesa saves entries using CBKeyValuePair so not using _requestManager.SaveObject() with UID
                    }
                }
            }
        }


        /// <summary>
        /// Turns loose arguments into an AccountTransaction. Null amounts become zero. Null or
        /// empty ids are left unset on the model. The work is then handed to the model-based
        /// overload.
        /// </summary>
        public CBObjectData SaveTransaction(Guid transactionId, string type, Guid? matter, Guid? invoice,
            DateTime date, decimal? creditAmount, decimal? debitAmount, string method, Guid? contact, string notes, string payTo = "",
            Guid? paymentId = null, Guid? relatedTransactionId = null, string trustId = "", Guid? checkGuid = null,
            int? bankAccountId = null, string plaidTransactionId = "", int? liabilityAccountId = null, bool isRetainerTrustAccount = false)
        {
            // Optional ids that are copied straight across (payment, related transaction, check,
            // bank and liability accounts) keep their null here. The overload decides whether to
            // send them.
            var accountTransaction = new AccountTransaction
            {
                TransactionId = transactionId,
                TransactionType = type,
                PostedDate = date,
                CreditAmount = creditAmount ?? 0,
                DebitAmount = debitAmount ?? 0,
                MethodType = method,
                PayTo = payTo,
                PaymentId = paymentId,
                RelatedTransactionId = relatedTransactionId,
                TrustCheckGuid = checkGuid,
                BankAccountId = bankAccountId,
                LiabilityAccountId = liabilityAccountId,
                PlaidTransactionId = plaidTransactionId,
                IsRetainerTrustAccount = isRetainerTrustAccount,
            };

            // Matter, invoice and contact are only assigned when they are non-null and non-empty.
            if (matter != null && matter.Value != Guid.Empty)
            {
                accountTransaction.MatterId = matter.Value;
            }

            if (invoice != null && invoice.Value != Guid.Empty)
            {
                accountTransaction.InvoiceId = invoice.Value;
            }

            if (contact != null && contact.Value != Guid.Empty)
            {
                accountTransaction.ContactId = contact.Value;
            }

            // A trust id that fails to parse becomes 0. The overload then leaves out the trust
            // account field.
            if (!string.IsNullOrEmpty(trustId))
            {
                accountTransaction.TrustAccountId = MesaUtilsBase.ParseInteger(trustId, 0);
            }

            // The result is the service's object data for the saved transaction, including its id
            // and name.
            return SaveTransaction(accountTransaction, notes);
        }
        
        /// <summary>
        /// Writes a transaction, creates its trust check when a check id is given, saves the
        /// transaction again to store the check link, and records a match against the chosen bank
        /// account.
        /// </summary>
        public CBObjectData SaveTransaction(AccountTransaction transaction, string notes)
        {
            var transField = new List<CBKeyValuePair>();

            // The name uses credit when it is non-zero, otherwise debit, formatted as currency in
            // the current culture. For example, type "Payment" with credit 150 gives "Payment -
            // $150.00" under a US culture.
            transField.Add(new CBKeyValuePair
            {
                Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, GenericFields.Name),
                Value = $"{transaction.TransactionType} - " +
                        $"{(transaction.CreditAmount != 0 ? transaction.CreditAmount.ToString("C") : transaction.DebitAmount.ToString("C"))}"
            });

            //Mesa doesn't allow CBKeyValuePairs with nulls or empty values.
            transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.Type), Value = transaction.TransactionType });
            // The matter field uses fixed numeric object and field ids instead of the
            // TransactionFields constants.
            if (transaction.MatterId != Guid.Empty)
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(35, 3520), Value = transaction.MatterId.ToString() });
            }
            if (transaction.InvoiceId != Guid.Empty)
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.Invoice), Value = transaction.InvoiceId.ToString() });
            }
            transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.TransactionDate), Value = transaction.PostedDate.ToShortDateString() });
            // Zero amounts are left out. A transaction with both credit and debit set sends both
            // fields, each with six decimals, so 150 becomes "150.000000".
            if (transaction.CreditAmount != 0)
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.CreditAmount), Value = transaction.CreditAmount.ToString("F6") });
            }
            if (transaction.DebitAmount != 0)
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.DebitAmount), Value = transaction.DebitAmount.ToString("F6") });
            }
            if (transaction.MethodType != "")
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.MethodType), Value = transaction.MethodType });
            }
            if (transaction.ContactId != Guid.Empty)
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.Contact), Value = transaction.ContactId.ToString() });
            }
            //Payment is the original applied transaction, related is the unapplied.
            if (transaction.PaymentId != Guid.Empty)
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.Payment), Value = transaction.PaymentId.ToString() });
            }
            // The related transaction is sent whenever it is non-null, even when it is Guid.Empty.
            // Other ids are also checked against the empty value.
            if (transaction.RelatedTransactionId != null)
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.RelatedTransaction), Value = transaction.RelatedTransactionId.ToString() });
            }
            if (transaction.TrustCheckGuid != null && transaction.TrustCheckGuid.Value != Guid.Empty)
            {
                //we can optionally set a trust check guid if this is for mass entry and there is no printing
                //needed.  First added for payment for mass entry.
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.Check), Value = transaction.TrustCheckGuid.ToString() });
            }
            // Notes and PayTo are sent without any check, whatever value they hold.
            transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.Notes), Value = notes });
            transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.PayTo), Value = transaction.PayTo });
            if (transaction.TrustAccountId != 0)
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.TrustAccount), Value = transaction.TrustAccountId.ToString() });
            }
            
            // Retainer trust transactions are marked with a fixed account type value.
            if(transaction.IsRetainerTrustAccount)
            {
                transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.AccountType), Value = "RetainerAccount" });
            }
            // A bank or liability account is only sent when it is non-null and not zero.
            if (transaction.BankAccountId != null)
            {
                if (transaction.BankAccountId.Value != 0)
                {
                    transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.BankAccount), Value = transaction.BankAccountId.ToString() });
                }
            }
            if (transaction.LiabilityAccountId != null)
            {
                if (transaction.LiabilityAccountId.Value != 0)
                {
                    transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.LiabilityAccount), Value = transaction.LiabilityAccountId.ToString() });
                }
            }

            // A zero TransactionId on the first save goes to the server as is. The id used from
            // here on is the one the server returns.
            var returnResult = _requestManager.SaveObject(transaction.TransactionId, TransactionFields.ObjectType, transField.ToArray());

            // A returned id that is empty or unparsable gives Guid.Empty, and then the check steps
            // are skipped.
            transaction.TransactionId = MesaUtilsBase.ParseGuid(returnResult.ID);

            if (transaction.TransactionId != Guid.Empty)
            {
                if (transaction.TrustCheckGuid != null && 
                    transaction.TransactionId != Guid.Empty)
                {
                    // A non-null check id, even Guid.Empty, is replaced by whatever check id
                    // SaveTrustTransactionCheck returns for the newly saved transaction.
                    transaction.TrustCheckGuid = SaveTrustTransactionCheck(transaction, false, "", notes);
                }

                //Update the transaction object with the check GUID id attached.
                if (transaction.TrustCheckGuid != Guid.Empty)
                {
                    // The second save sends only the check field, so other fields already written
                    // in the first save are not sent again.
                    transField.Clear();
                    transField.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.Check), Value = transaction.TrustCheckGuid.ToString() });
                    returnResult = _requestManager.SaveObject(transaction.TransactionId, TransactionFields.ObjectType, transField.ToArray());
                }
            }

            //12/9/2022 - since we are now allowing transaction processes from the bank feed now with payments (deposits) from the bank feed
            //whatever bank guid was chosen in the front end we should connect that way.
            int useBankAccountLU = transaction.BankAccountId == null ||
                transaction.BankAccountId.Value == 0 ? -999 : transaction.BankAccountId.Value;

            // A missing or zero bank account is replaced by -999 before the call. The transaction
            // is recorded under object type 35 with the name returned by the most recent save.
            SavePlaidTransactionMatch(transaction.PlaidTransactionId, transaction.TransactionId, 35,
                returnResult.Name, useBankAccountLU);

            return returnResult;
        }

        /// <summary>
        /// Copies the unapplied-payment flag, closing date and vendor label from the main settings.
        /// The default payment account comes from the stored setting for the given billable id, or
        /// for null when none is passed.
        /// </summary>
        public VendorBillPaymentSettings GetVendorBillPaymentSettings(Guid? billableId = null)
        {            
            return new VendorBillPaymentSettings
            {
                AllowUnappliedVendorPayment = _settings.MainSettings.AllowUnappliedVendorPayment,
                ClosingDate = _settings.MainSettings.ClosingDate,
                VendorLabel = _settings.MainSettings.PaymentVendorLabel,
                DefaultAccountId = _requestManager.GetStoredAccountSetting(billableId, DefaultAccountSettings.BillPaymentAccountId)
            };
        }       

        public bool SetDefaultBillingRate(Guid userId, decimal? rate)
        {
            // An empty user id returns false and writes nothing. Otherwise the rate is always
            // written and true is returned.
            if(userId == Guid.Empty)
            {
                return false;
            }

            // The user id and rate are both turned into strings. A null rate is passed on as
            // whatever ParseString makes of it.
            _requestManager.SetServerRegistryValueByUser(MesaUtilsBase.ParseString(userId), Mesa.RegistryKeys.UserSettings, "BillingRate", MesaUtilsBase.ParseString(rate));
            return true;
        }
        
        /// <summary>
        /// Reads the rate stored for the user and returns it as a decimal. An empty user id, or a
        /// stored value that does not parse, gives null.
        /// </summary>
        public decimal? GetDefaultBillingRate(Guid userId)
        {
            if(userId == Guid.Empty)
            {
                return null;
            }

            // The registry read uses the user-settings key, the billing-rate subkey and the user
            // id in string form.
            var storedValue = _requestManager.GetServerRegistryValue(Mesa.RegistryKeys.UserSettings, Mesa.RegistrySubkeys.BillingRate, userId.ToString());
            bool result;
            // The parse result flag, and not the returned number, decides the outcome, so a stored
            // "0" comes back as 0 and not as null.
            var returnValue = MesaUtilsBase.ParseDecimal(storedValue, out result);

            if(!result)
            {
                return null;
            }

            return returnValue;
        }
    }

}
