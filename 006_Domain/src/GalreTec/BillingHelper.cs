/*
 * Builds the field lists for saving time and expense entries, invoice line items and invoice
 * flat-rate changes, and runs the read-only checks on invoice and consolidated bill state. All
 * server access goes through the injected request manager. The constructor loads server billing
 * settings and the default billable object type once. The save and update methods later read these
 * from the shared _settings and _billableObjectType fields. Most methods turn a model into a
 * collection of field-id/value pairs keyed by object type and field, and send it in one call. The
 * Check methods each read a few field values and reduce them to booleans.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.GalreTec
{
    public partial class BillingHelper
    {
        /// <summary>
        /// Every server read and write in this class goes through this manager, and it is set once
        /// in the constructor.
        /// </summary>
        private readonly ICBRequestManager _requestManager;
        private TimeSpan _totalTime;
        /// <summary>
        /// Filled by InitBillingHelper during construction. SaveTimeExpenseToDb may later clear
        /// MainSettings.HideRates on this same object, so that change is visible to later calls and
        /// through Settings.
        /// </summary>
        private BillingHelperSettings _settings;
        /// <summary>
        /// Key of the first billable object returned by the server, parsed as an integer. It stays
        /// 0 when the server returns none, and UpdateLinkedObject falls back to it when no positive
        /// linked type is given.
        /// </summary>
        private int _billableObjectType;

        public BillingHelperSettings Settings { get { return _settings; } }

        /// <summary>
        /// Initialisation needs _requestManager to be assigned first, because InitBillingHelper
        /// calls the server through it.
        /// </summary>
        public BillingHelper(ICBRequestManager requestManager, CBInfo cbSettings)
        {
            _requestManager = requestManager;
            InitBillingHelper(cbSettings);
        }

        /// <summary>
        /// Passes the call straight to the request manager. The Guid parameters default to
        /// Guid.Empty and entryDate defaults to an empty string.
        /// </summary>
        public TimeExpenseAdditionalInfo GetBillingRateByUserAndObject(Guid userId, Guid productId = default(Guid), Guid objectId = default(Guid), string entryDate = "")
        {
            return _requestManager.GetTimeExpenseAddlInfo(userId, productId, objectId, entryDate);
        }

        private void InitBillingHelper(CBInfo cbSettings)
        {
            // Server-wide billing settings are always fetched, whether or not cbSettings is
            // supplied.
            _settings = new BillingHelperSettings()
            {
                MainSettings = _requestManager.GetServerSettings<AllBillingSettings>()
            };
            // The grid settings are copied only when cbSettings is given. In that case its
            // InvoiceSettings and VendorBillSettings are read directly, so both must be non-null.
            if (cbSettings != null)
            {
                _settings.InvoiceGridSettings = cbSettings.InvoiceSettings.InvoiceGridSettings;
                _settings.TransactioHistoryGridSettings = cbSettings.InvoiceSettings.TransactionHistoryGridSettings;
                _settings.OpenItemsGridSettings = cbSettings.InvoiceSettings.OpenItemsGridSettings;
                _settings.StatementOfAccountGridSettings = cbSettings.InvoiceSettings.StatementOfAccountGridSettings;
                _settings.VendorGridSettings = cbSettings.VendorBillSettings.VendorBillGridSettings;
            }
            // Only the first pair's key is used. With a null or empty result, _billableObjectType
            // keeps its default of 0.
            CBKeyValuePair[] billableObjects = _requestManager.GetBillableObject(false);
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(billableObjects))
            {
                _billableObjectType = MesaUtilsBase.ParseInteger(billableObjects[0].Key);
            }
        }

        /// <summary>
        /// Normalises the entry in place, then builds one field pair per line-item field and saves
        /// everything in a single SaveTimeExpense call. The caller's TimeExpense object is changed
        /// by this method, for example its Quantity, Payee or VendorId.
        /// </summary>
        public CBObjectData SaveTimeExpenseToDb(TimeExpense timeExpenseEntry)
        {
            // A flat-rate entry is always saved with a quantity of 1, whatever quantity it had
            // before.
            if (timeExpenseEntry.IsFlatRate)
            {
                timeExpenseEntry.Quantity = 1;
            }

            var vendorBillId = String.Empty;
            if (timeExpenseEntry.VendorBillGuid != Guid.Empty)
            {
                timeExpenseEntry.CreditCardAccountId = 0;
                timeExpenseEntry.Payee = string.Empty;
                vendorBillId = timeExpenseEntry.VendorBillGuid.ToString();
            }
            else
            {
                timeExpenseEntry.VendorId = Guid.Empty;
                timeExpenseEntry.IsVendorExpense = false;
            }

            CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, (int)ObjectField.Class),
                Value = timeExpenseEntry.TimeExpenseType.ToString()
            });
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.EntryDate),
                Value = timeExpenseEntry.EntryDate
            });
            // The user and vendor fields are mutually exclusive: a vendor expense sends an empty
            // user and the vendor id, and any other entry does the reverse. Both keys are always
            // sent, so the server receives an explicit empty value for the unused one.
            string user = timeExpenseEntry.IsVendorExpense ? string.Empty : timeExpenseEntry.User.ToString();
            string vendor = timeExpenseEntry.IsVendorExpense ? timeExpenseEntry.VendorId.ToString() : string.Empty;
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.User),
                Value = user
            }); fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Vendor),
                Value = vendor
            });

            // SelectedProduct is dereferenced without a check, so it must be set. The secondary
            // product is optional and is sent as an empty string when it is null or Guid.Empty.
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Product),
                Value = timeExpenseEntry.SelectedProduct.ObjectId.ToString()
            });
            var secondId = "";
            if (timeExpenseEntry.SelectedSecondaryProduct != null && timeExpenseEntry.SelectedSecondaryProduct.ObjectId != Guid.Empty)
            {
                secondId = timeExpenseEntry.SelectedSecondaryProduct.ObjectId.ToString();
            }
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.SecondaryProduct),
                Value = secondId
            });
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.ProductName),
                Value = timeExpenseEntry.SelectedProduct.Name
            });
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Description),
                Value = timeExpenseEntry.Description
            });
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.NonBillable),
                Value = timeExpenseEntry.NonBillable.ToString()
            });
            fields.Add(new CBKeyValuePair
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.HideFromInvoice),
                Value = timeExpenseEntry.HideFromInvoice.ToString()
            });
            // The receipt document id is sent as an empty string when there is no document or its
            // id is Guid.Empty.
            var receiptID = string.Empty;
            if (timeExpenseEntry.Document != null && timeExpenseEntry.Document.GuidId != Guid.Empty)
            {
                receiptID = timeExpenseEntry.Document.GuidId.ToString();
            }
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Document),
                Value = receiptID
            });
            // A user with the CanManageBilling permission turns HideRates off on the shared
            // settings. This switch is not reversed, so it persists for this helper instance.
            if (_requestManager.GetPerUserPermission("Billing", "CanManageBilling") && _settings.MainSettings.HideRates)
            {
                _settings.MainSettings.HideRates = false;
            }
            // Price fields are left out only when the type is 1 and rates are hidden. Every other
            // type always sends them. "F8" formats with eight decimals, so a rate of 150 becomes
            // "150.00000000".
            if (timeExpenseEntry.TimeExpenseType != 1 || (timeExpenseEntry.TimeExpenseType == 1 && !_settings.MainSettings.HideRates))
            {
                fields.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Price),
                    Value = timeExpenseEntry.Rate.ToString("F8")
                });
                fields.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.ActualPrice),
                    Value = timeExpenseEntry.ActualRate.ToString("F8")
                });
            }
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.IsFlatRate),
                Value = timeExpenseEntry.IsFlatRate.ToString()
            });
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Quantity),
                Value = timeExpenseEntry.Quantity.ToString()
            });
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.CreditQuantity),
                Value = timeExpenseEntry.CreditQuantity.ToString()
            });

            // The raw quantity is sent only for a new entry (ID is Guid.Empty) or when the actual
            // quantity changed, so an ordinary update does not overwrite it. With "#.#####", 1.25
            // becomes "1.25", 2.123456 rounds to "2.12346", and 0 becomes an empty string.
            if (timeExpenseEntry.ActualQuantityChanged || timeExpenseEntry.ID == Guid.Empty)
            {
                fields.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.RawQuantity),
                    Value = timeExpenseEntry.ActualQuantity.ToString("#.#####")
                });
            }
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.ActualQuantity),
                Value = timeExpenseEntry.ActualQuantity.ToString()
            });

            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Notes),
                Value = timeExpenseEntry.Notes
            });
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.IsTaxable),
                Value = timeExpenseEntry.Taxable.ToString()
            });
            // A credit card account id of 0 is sent as an empty string. Vendor bill entries were
            // set to 0 above, so they always send it empty.
            string creditCardAccountId = string.Empty;
            if (timeExpenseEntry.CreditCardAccountId != 0)
            {
                creditCardAccountId = timeExpenseEntry.CreditCardAccountId.ToString();
            }

            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.CreditCardAccount),
                Value = creditCardAccountId
            });

            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.VendorBill),
                Value = vendorBillId
            });
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Payee),
                Value = timeExpenseEntry.Payee
            });

            // Optional custom fields. Each one is written only when the server settings give it a
            // field index above -1, and it is keyed on object type 32 with that index.
            if (_settings.MainSettings.LineItemFields.StaffCategory > -1)
            {
                fields.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(32, _settings.MainSettings.LineItemFields.StaffCategory),
                    Value = timeExpenseEntry.StaffCategory
                });
            }

            if (_settings.MainSettings.LineItemFields.Client > -1)
            {
                // Client and Company are formatted with ToString, while StaffCategory is passed as
                // stored.
                fields.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(32, _settings.MainSettings.LineItemFields.Client),
                    Value = timeExpenseEntry.Client.ToString()
                });
            }
            if (_settings.MainSettings.LineItemFields.Company > -1)
            {
                fields.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(32, _settings.MainSettings.LineItemFields.Company),
                    Value = timeExpenseEntry.Company.ToString()
                });
            }

            // The last argument before HasTimekeeperChanged tells the server whether this entry
            // has type 1, the same type whose rates may be hidden above.
            return _requestManager.SaveTimeExpense(timeExpenseEntry.ID, fields, timeExpenseEntry.LinkedObject, timeExpenseEntry.StartTimer,
                timeExpenseEntry.RateType, timeExpenseEntry.SourceRateTableId, timeExpenseEntry.PlaidTransactionId, timeExpenseEntry.TimeExpenseType == 1, 
                timeExpenseEntry.HasTimekeeperChanged);
        }

        /// <summary>
        /// Returns an empty string on success and a user-facing message on refusal. Only the
        /// payment/credit check blocks the conversion; the converted flag read by
        /// CheckFlatRateConversion does not.
        /// </summary>
        public string ConvertInvoiceToFlatRate(Guid invoiceId, decimal expenseTotal, decimal flatFee, bool summaryChecked, string notes)
        {
            bool hasPayments;
            bool converted;

            CheckFlatRateConversion(invoiceId, out converted, out hasPayments);
            if (!hasPayments)
            {
                CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
                fields = new CBKeyValuePairCollection();
                // Marks the invoice as converted and stores the summary flag, the flat fee and the
                // notes in one save. The flat fee uses the decimal's default ToString, so 500m is
                // sent as "500".
                fields.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, InvoiceFields.ConvertedToFlatRate),
                    Value = "true"
                });
                fields.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, InvoiceFields.UseFlatRateSummary),
                    Value = summaryChecked.ToString()
                });
                fields.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, InvoiceFields.PostFlatRateFeeTotal),
                    Value = flatFee.ToString()
                });
                fields.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, InvoiceFields.PostFlatRateSummary),
                    Value = notes
                });

                // The object id is the invoice Guid in string form, and the object type is the
                // literal 30.
                CBObjectInfo objectInfo = new CBObjectInfo
                {
                    ObjectId = MesaUtilsBase.ParseString(invoiceId),
                    ObjectType = 30,
                };

                _requestManager.SaveObject(objectInfo, fields);
                return "";
            }
            else
            {
                return "Invoice has payments and cannot be converted now. Please refresh the page.";
            }
        }

        /// <summary>
        /// The reverse of ConvertInvoiceToFlatRate. It proceeds only while the invoice is still
        /// marked converted, and it does not look at payments. Empty string means success.
        /// </summary>
        public string RevertInvoiceFromFlatRateNew(Guid invoiceId)
        {
            bool hasPayments;
            bool converted;

            CheckFlatRateConversion(invoiceId, out converted, out hasPayments);

            if (converted)
            {
                CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
                fields = new CBKeyValuePairCollection();
                // Sets the converted flag to "false" and blanks the three other flat-rate fields
                // written by ConvertInvoiceToFlatRate.
                fields.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, InvoiceFields.ConvertedToFlatRate),
                    Value = "false"
                });
                fields.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, InvoiceFields.UseFlatRateSummary),
                    Value = string.Empty
                });
                fields.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, InvoiceFields.PostFlatRateFeeTotal),
                    Value = string.Empty
                });
                fields.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, InvoiceFields.PostFlatRateSummary),
                    Value = string.Empty
                });


                CBObjectInfo objectInfo = new CBObjectInfo
                {
                    ObjectId = MesaUtilsBase.ParseString(invoiceId),
                    ObjectType = 30,
                };

                _requestManager.SaveObject(objectInfo, fields);
                return "";
            }
            else
            {
                return "Invoice was already reverted. Please refresh the page.";
            }
        }

        /// <summary>
        /// Makes two reads to produce both outputs: the invoice's converted flag, and whether
        /// payments plus credits are above zero.
        /// </summary>
        public void CheckFlatRateConversion(Guid invoiceID, out bool converted, out bool hasPayments)
        {
            var convertedObj = _requestManager.GetFieldValue(invoiceID, InvoiceFields.ObjectType, InvoiceFields.ConvertedToFlatRate);
            converted = MesaUtilsBase.ParseBoolean(convertedObj);
            hasPayments = CheckInvoiceHasPaymentOrCredits(invoiceID);
        }

        /// <summary>
        /// Adds the Payments and Credits field values and tests the sum. For example, payments 0
        /// and credits 25 give true, while payments 10 and credits -10 sum to 0 and give false.
        /// </summary>
        public bool CheckInvoiceHasPaymentOrCredits(Guid invoiceID)
        {
            var receivedPayment = MesaUtilsBase.ParseDecimal(_requestManager.GetFieldValue(invoiceID, InvoiceFields.ObjectType, InvoiceFields.Payments));
            var credits = MesaUtilsBase.ParseDecimal(_requestManager.GetFieldValue(invoiceID, InvoiceFields.ObjectType, InvoiceFields.Credits));
            if ((receivedPayment + credits) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like CheckInvoiceHasPaymentOrCredits, but credits are ignored, so an invoice settled
        /// only by credits returns false.
        /// </summary>
        public bool CheckInvoiceHasPayments(Guid invoiceID)
        {
            var receivedPayment = MesaUtilsBase.ParseDecimal(_requestManager.GetFieldValue(invoiceID, InvoiceFields.ObjectType, InvoiceFields.Payments));
            if (receivedPayment > 0)
            {
                return true; 
            }
            return false; 
        }

        /// <summary>
        /// True when any unallocated payment for the invoice is refunded, or has a balance
        /// different from its amount. For example, an amount of 100 with a balance of 60 means part
        /// of it was applied. An empty list gives false.
        /// </summary>
        public bool CheckInvoiceHasAppliedOrRefund(Guid invoiceId)
        {
            var paymentsUnallocated = _requestManager.GetPaymentsUnallocated(invoiceId);
            if (paymentsUnallocated.Any(unalloc => unalloc.IsRefunded || (unalloc.Amount != unalloc.Balance)) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// feeTotal reports whether the invoice's FeeTotal field parses to a value above zero, and
        /// converted is read the same way as in CheckFlatRateConversion.
        /// </summary>
        public void CheckFeeTotal(Guid invoiceID, out bool converted, out bool feeTotal)
        {
            var convertedObj = _requestManager.GetFieldValue(invoiceID, InvoiceFields.ObjectType, InvoiceFields.ConvertedToFlatRate);
            converted = MesaUtilsBase.ParseBoolean(convertedObj);
            var fixedPrice = MesaUtilsBase.ParseDecimal(_requestManager.GetFieldValue(invoiceID, InvoiceFields.ObjectType, InvoiceFields.FeeTotal));
            if (fixedPrice > 0)
            {
                feeTotal = true;
            }
            else
            {
                feeTotal = false;
            }
        }
        
        public bool CheckInvoicePosted(Guid invoiceId)
        {
            return MesaUtilsBase.ParseBoolean(_requestManager.GetFieldValue(invoiceId, InvoiceFields.ObjectType, InvoiceFields.IsPosted));
        }

        public bool CheckConsolidatedBillPosted(Guid billId)
        {
            return MesaUtilsBase.ParseBoolean(_requestManager.GetFieldValue(billId, ConsolidatedBillFields.ObjectType, ConsolidatedBillFields.IsPosted));
        }

        /// <summary>
        /// Same rule as CheckInvoiceHasPaymentOrCredits, applied to the consolidated bill's
        /// Payments and Credits fields.
        /// </summary>
        public bool CheckConsolidatedBillHasPaymentOrCredits(Guid billId)
        {
            var amountPaid = MesaUtilsBase.ParseDecimal(_requestManager.GetFieldValue(billId, ConsolidatedBillFields.ObjectType, ConsolidatedBillFields.Payments));
            var credits = MesaUtilsBase.ParseDecimal(_requestManager.GetFieldValue(billId, ConsolidatedBillFields.ObjectType, ConsolidatedBillFields.Credits));
            if ((amountPaid + credits) > 0)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Any non-zero balance counts, including a negative one, so an overpaid bill also returns
        /// true.
        /// </summary>
        public bool CheckConsolidatedBillHasBalance(Guid billId)
        {
            bool hasBalance = false;
            var balanceDue = MesaUtilsBase.ParseDecimal(_requestManager.GetFieldValue(billId, ConsolidatedBillFields.ObjectType, ConsolidatedBillFields.Balance), -1);
            if (balanceDue != 0)
            {
                hasBalance = true;
            }
            return hasBalance;
        }

        /// <summary>
        /// Same rule as CheckConsolidatedBillHasBalance, read from the invoice's Balance field.
        /// </summary>
        public bool CheckInvoiceHasBalance(Guid invoiceId)
        {
            bool hasBalance = false;
            var balanceDue = MesaUtilsBase.ParseDecimal(_requestManager.GetFieldValue(invoiceId, InvoiceFields.ObjectType, InvoiceFields.Balance), -1);
            if (balanceDue != 0)
            {
                hasBalance = true;
            }
            return hasBalance;
        }

        /// <summary>
        /// Validates first so that an invalid item throws before anything is saved. It then saves
        /// the item under the invoice as object type 32, and afterwards updates the rate source and
        /// the linked object using the id the server returned.
        /// </summary>
        public CBObjectData SaveLineItem
            (Guid? invoiceId, LineItemModel lineItem, Guid? pausedCalcResultId = null, Guid? vendorBillId = null, Guid? checkGuid = null)
        {
            ValidateLineItem(lineItem);

            // Guid.Empty is turned into null so that the field builder and ParentId receive "no
            // parent". A null Guid? gives an empty string from ToString.
            if (invoiceId == Guid.Empty) { invoiceId = null; }
            if (vendorBillId == Guid.Empty) { vendorBillId = null; }
            if (checkGuid == Guid.Empty) { checkGuid = null; }

            CBObjectInfo objectInfo = new CBObjectInfo()
            {
                ObjectId = lineItem.ID,
                ObjectType = 32,
                ParentId = invoiceId.ToString()
            };
            CBKeyValuePairCollection fields = GetAllLineItemFields(invoiceId, vendorBillId, checkGuid, lineItem);
            // The server's result id is parsed back to a Guid. This lets a new item, whose ID was
            // not known before the save, get its rate source and link updated.
            var cbObjectData = _requestManager.SaveObject(objectInfo, fields, false, null, pausedCalcResultId);
            var timeExpenseId  = MesaUtilsBase.ParseGuid(cbObjectData.ID);

            // The rate source is updated only for class 1 items.
            if (lineItem.Class == 1)
            {
                _requestManager.UpdateTimeEntryRateSource(timeExpenseId, lineItem.RateType, lineItem.SourceRateTableId);
            }

            // No linked type is passed, so the default -1 makes UpdateLinkedObject use the
            // billable object type loaded at construction.
            UpdateLinkedObject(timeExpenseId, lineItem.LinkedObjectId);

            return cbObjectData;
        }

        /// <summary>
        /// Enforces that exactly one kind of target is set. Either AccountId has a value and
        /// neither the linked object nor the product is valid, or AccountId is empty and both are
        /// valid. For example, no account with a valid matter but no product throws the first
        /// message.
        /// </summary>
        public void ValidateLineItem(LineItemModel lineItem)
        {
            if (!lineItem.AccountId.HasValue)
            {

                if (!MesaUtilsBase.IsGuidValid(lineItem.LinkedObjectId) || !MesaUtilsBase.IsGuidValid(lineItem.ProductId))
                {
                    throw new Exception("All Line Items must have either an Account, or a combination of a Matter and a Product.");
                }
            }

            if (lineItem.AccountId.HasValue)
            {
                if (MesaUtilsBase.IsGuidValid(lineItem.LinkedObjectId) || MesaUtilsBase.IsGuidValid(lineItem.ProductId))
                {
                    throw new Exception("Line Items cannot have both an Account and a Matter or Product.");
                }
            }
        }

        /// <summary>
        /// Any linkedType of zero or below is replaced with _billableObjectType. That value itself
        /// is 0 when the server listed no billable objects at construction.
        /// </summary>
        public void UpdateLinkedObject(Guid objectId, Guid linkedObjectId, int linkedType = -1)
        {
            if (linkedType <= 0)
            {
                linkedType = _billableObjectType;
            }
            _requestManager.UpdateLinkedObject(objectId, linkedObjectId, linkedType);
        }

        /// <summary>
        /// Builds a partial update. The invoice, vendor bill and check keys are always included,
        /// with null values sent as empty strings. After them come only the grid fields flagged
        /// ValueChanged.
        /// </summary>
        public CBKeyValuePairCollection GetChangedLineItemFields(Guid? invoiceId, Guid? vendorBillId, Guid? checkGuid, LineItemModel lineItem)
        {
            CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
            
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Invoice),
                Value = invoiceId.ToString()
            });

            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.VendorBill),
                Value = vendorBillId.ToString()
            });
            fields.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Check),
                Value = checkGuid.ToString()
            });
            
            // Grid fields of item types 3202 and 3270 are parsed with Convert.ToDecimal and
            // re-formatted to eight decimals, so "2.5" becomes "2.50000000". A non-numeric value
            // there throws a FormatException. Every other type is sent unchanged, keyed on object
            // type 32 and the item type.
            fields.AddRange(lineItem.GridFields
                .Where(gridField => gridField.ValueChanged)
                .Select(gridField => new
                {
                    gridField,
                    fieldValue = gridField.ItemType == 3202 
                                || gridField.ItemType == 3270 
                                ? Convert.ToDecimal(gridField.Value).ToString("F8") : gridField.Value
                })
                .Select(a => new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(32, a.gridField.ItemType),
                    Value = a.fieldValue
                })
            );
            return fields;
        }
    }
}
