/*
 * Saves products, refunds and refund checks by building key/value field collections and passing
 * them to _requestManager. It also prepares invoice models for display and works out which online
 * payment options an invoice offers, with their maximum amounts. Smaller helpers spell an amount
 * out in words, add sort columns to a grid and split its columns, pick a default trust account and
 * return one page of AR report rows. SaveRefund is the longest path: it saves a new refund first
 * to get its id, then its distributions, the prepaid account updates for unallocated payments and
 * an optional check, and finally saves the refund again with the check link.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Models;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Mesa;
using Torlaro.FileSystem.Data;
using BillingSettings = MesaUtilities.BillingSettings;
using Invoice = MesaUtilities.Invoice;


namespace Domain.GalreTec
{
    /// <summary>
    /// Helper class that deals with billing/financing funktions
    /// </summary>
    public partial class BillingHelper
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Collects every product field into one key/value collection and saves it with a single
        /// SaveObject call. An ObjectId of Guid.Empty leaves productInfo without an id, so a new
        /// object is created; any other id updates that object and enables the in-use checks below.
        /// </summary>
        public MesaUtilities.CBObjectData SaveProduct(ProductModel productModel, bool isBillingCodesStyle)
        {
            CBKeyValuePairCollection kvpc = new CBKeyValuePairCollection();
            bool isNew = true;
            // The income and expense account fields are written only when accounting is enabled
            // and the caller uses the billing-codes style. A null account adds no pair for its
            // field.
            bool isAccounting = _requestManager.GetAccountingEnabled();
            CBObjectInfo productInfo = new CBObjectInfo { ObjectType = ProductFields.ObjectType };

            if (productModel.ObjectId != Guid.Empty)
            {
                productInfo.ObjectId = productModel.ObjectId.ToString();
                isNew = false;
            }
            if (isAccounting && isBillingCodesStyle)
            {
                if (productModel.IncomeAccount != null)
                {
                    kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, ProductFields.IncomeAcctId), Value = productModel.IncomeAccount.Key });
                }
                if (productModel.ExpenseAccount != null)
                {
                    kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, ProductFields.ExpenseAcctId), Value = productModel.ExpenseAccount.Key });
                }
            }
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, GenericFields.Name), Value = productModel.Name });
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, ProductFields.Description), Value = productModel.Description });
            // Price and IsTaxable are sent as their ToString() text, so a price of 12.5m goes out
            // as "12.5" and the flag as "True" or "False".
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, ProductFields.Price), Value = productModel.Price.ToString() });
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, ProductFields.IsTaxable), Value = productModel.IsTaxable.ToString() });
            // The type starts as the Time description and becomes Expense only when the model's
            // ProductType equals the Expense enum value.
            string prodType = MesaUtilsBase.GetEnumDescription(ProductTypes.Time);

            // An Expense product type is stored as Expense. Any other value is stored as Time.
            if (productModel.ProductType == (int)ProductTypes.Expense)
                prodType = MesaUtilsBase.GetEnumDescription(ProductTypes.Expense);

            // For an existing product whose billing code is in use, the stored product type is
            // read back and sent in place of the model's. For example, if the model says Expense
            // but Time is stored, Time is saved again, so this method cannot change the type of an
            // in-use code.
            bool billingCodeInUse = false;
            if (!isNew)
            {
                billingCodeInUse = _requestManager.GetBillingCodeInUse(productModel.ObjectId);
                if (billingCodeInUse)
                    prodType = MesaUtilsBase.ParseString(_requestManager.GetFieldValue(productModel.ObjectId, ProductFields.ObjectType, ProductFields.ProductType));
            }
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, ProductFields.ProductType), Value = prodType });
            // The expense type is written only when the model has one. A value of 2 maps to
            // HardCost and any other value to SoftCost, and for an in-use code the stored value
            // replaces either.
            if (productModel.ExpenseType != null)
            {
                string expType = MesaUtilsBase.GetEnumDescription(ProductExpenseTypes.SoftCost);

                if (productModel.ExpenseType == 2)
                    expType = MesaUtilsBase.GetEnumDescription(ProductExpenseTypes.HardCost);
                if (!isNew & billingCodeInUse)
                    expType = MesaUtilsBase.ParseString(_requestManager.GetFieldValue(productModel.ObjectId, ProductFields.ObjectType, ProductFields.ExpenseType));
                kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, ProductFields.ExpenseType), Value = expType });
            }
            // Category is saved into the generic Class field, and only when it has a value.
            if (productModel.Category != null)
            {
                kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, (int)ObjectField.Class), Value = productModel.Category.Value.ToString() });
            }
            // LEDESCode is added whether or not the model holds a value, unlike the optional
            // fields above.
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(ProductFields.ObjectType, ProductFields.LEDESCode), Value = productModel.LEDESCode });

            return _requestManager.SaveObject(productInfo, kvpc);
        }

        /// <summary>
        /// Returns the same Refund instance it was given, with RefundId, each distribution's Id and
        /// CheckId filled in from the saves. The refund's field collection is saved here for a new
        /// refund and saved again further down, once the check id is known.
        /// </summary>
        public Refund SaveRefund(Refund refund)
        {
            var isNew = true;
            var settings = _requestManager.GetPaymentSettings(null);
            var kvpc = new CBKeyValuePairCollection();
            // accountId holds the prepaid account looked up for each payment. prepaidAccountId
            // stays at -999 unless the refund carries a real account, and that value is what
            // SavePlaidTransactionMatch receives.
            var accountId = -1;
            var prepaidAccountId = -999;
            // Collects the unallocated payment records that need a prepaid account assigned, so
            // they can be saved together in one batch call.
            var toUpdate = new List<PaymentUnallocated>();

            CBObjectInfo refundInfo = new CBObjectInfo { ObjectType = RefundFields.ObjectType };

            if (refund.RefundId != Guid.Empty)
            {
                refundInfo.ObjectId = refund.RefundId.ToString();
                isNew = false;

                // if id was set we need to delete the existing distros
                if (refund.ToBeDeleted != null)
                {
                    // For an existing refund, the distributions listed in ToBeDeleted are deleted
                    // before anything is saved, so they are gone before the current distributions
                    // are written below.
                    foreach (Guid distroId in refund.ToBeDeleted)
                    {
                        _requestManager.DeleteObject(distroId);
                    }
                }
            }

            // The client field id depends on the configured client object type: 5103 when
            // ClientObjectType is 3, otherwise 5104. The key is built from that object type and
            // field id.
            if (settings.ClientEnabled && refund.ClientId != Guid.Empty)
            {
                var fieldId = settings.ClientObjectType == 3
                    ? 5103
                    : 5104;
                kvpc.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(settings.ClientObjectType, fieldId),
                    Value = refund.ClientId.ToString()
                });
            }

            // The billable object id is stored in the field set by RefundBillableObjectFieldId on
            // object type 51.
            if (settings.RefundBillableObjectEnabled)
            {
                kvpc.Add(new CBKeyValuePair
                {
                    Key = MesaUtilsBase.GetFieldId(51,
                        settings.RefundBillableObjectFieldId),
                    Value = refund.BillableObjectId.ToString()
                });

                // as MATTER and MATTER/CLIENT fields are similar the code below for getting the client id from the billable object works for both
                if (refund.ClientId == Guid.Empty)
                {
                    // determine client id from billable
                    // we need to determine which field to use for the Refund's clientId
                    var fieldId = settings.ClientObjectType == 3
                        ? 5103
                        : 5104;
                    // we need to determine the field to use for looking up the client Id from the billable id
                    var clientIdField = _settings.MainSettings.BillableObjectClientField;
                    var refundClientId = string.Empty;
                    // make the lookup
                    ObjectListRequest objRequest = new ObjectListRequest
                    {
                        ObjectIds = new List<Guid> { refund.BillableObjectId },
                        ObjectType = settings.BillableObjectType,
                        Fields = new List<int> { clientIdField },
                    };
                    // Only the first returned object is read. A null result or an empty object
                    // list leaves refundClientId empty, and then no client pair is added.
                    ObjectListResult result = _requestManager.ObjectListRequest(objRequest);
                    if (result != null && result.Objects.Count > 0)
                    {
                        refundClientId = MesaUtilsBase.ParseString(result.Objects[0].GetDataValue(clientIdField));
                    }
                    // if the lookup of the billables client id yields a value , set that for refunds client id, otherwise the refund client id will be empty
                    if (!string.IsNullOrEmpty(refundClientId))
                    {
                        kvpc.Add(new CBKeyValuePair
                        {
                            Key = MesaUtilsBase.GetFieldId(settings.ClientObjectType, fieldId),
                            Value = refundClientId
                        });
                    }
                }
            }
            // DateTime.MinValue is treated as no date and saved as an empty string. Other dates
            // use DateTime.ToString, so their text follows the current culture.
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundFields.ObjectType, RefundFields.RefundDate), Value = (refund.RefundDate == DateTime.MinValue ? string.Empty : refund.RefundDate.ToString()) });
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundFields.ObjectType, RefundFields.Amount), Value = (refund.RefundAmount).ToString() });
            // An AccountId of -999 means no account, so the Account field is skipped and
            // prepaidAccountId keeps -999.
            if (refund.AccountId != -999)
            {
                kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundFields.ObjectType, RefundFields.Account), Value = refund.AccountId.ToString() });
                prepaidAccountId = refund.AccountId;
            }
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundFields.ObjectType, RefundFields.Type), Value = (string.IsNullOrEmpty(refund.RefundType) ? string.Empty : refund.RefundType.ToString()) });
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundFields.ObjectType, RefundFields.ReferenceNumber), Value = (string.IsNullOrEmpty(refund.ReferenceNumber) ? string.Empty : refund.ReferenceNumber.ToString()) });
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundFields.ObjectType, RefundFields.Notes), Value = (string.IsNullOrEmpty(refund.Notes) ? string.Empty : refund.Notes) });
            
            // Only a RefundType exactly equal to "Check" (case-sensitive, null included in the
            // else) can keep ToBePrinted set. For any other type the flag is cleared on the
            // caller's refund object too, before it is saved.
            if (refund.RefundType != "Check")
            {
                refund.ToBePrinted = false;
            }
            kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundFields.ObjectType, RefundFields.ToBePrinted), Value = refund.ToBePrinted.ToString() });
            
            // A new refund is saved here first so that RefundId exists for the distributions,
            // payments and check. If SaveObject returns null, RefundId stays Guid.Empty, the block
            // below is skipped and the refund comes back without an id.
            if (isNew)
            {
                MesaUtilities.CBObjectData result = _requestManager.SaveObject(refundInfo, kvpc);
                if (result != null)
                {
                    refund.RefundId = new Guid(result.ID);
                    refundInfo.ObjectId = refund.RefundId.ToString();
                }
            }

            if (refund.RefundId != Guid.Empty)
            {
                // Each distribution is saved as its own object linked to the refund by RefundId.
                // On a new refund any incoming distribution Id is ignored, so every distribution
                // is created fresh. The id returned by the save is written back to distro.Id.
                foreach (RefundDistribution distro in refund.Distributions)
                {
                    var distroKvpc = new CBKeyValuePairCollection();
                    var distroInfo = new CBObjectInfo { ObjectType = RefundDistributionFields.ObjectType };

                    if (!isNew && distro.Id != Guid.Empty)
                    {
                        distroInfo.ObjectId = distro.Id.ToString();
                    }

                    distroKvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundDistributionFields.ObjectType, RefundDistributionFields.Refund), Value = refund.RefundId.ToString() });
                    distroKvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundDistributionFields.ObjectType, RefundDistributionFields.UnallocatedId), Value = distro.UnallocatedId.ToString() });
                    distroKvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundDistributionFields.ObjectType, RefundDistributionFields.Amount), Value = distro.Amount.ToString() });
                    var distroResult = _requestManager.SaveObject(distroInfo, distroKvpc);

                    distro.Id = MesaUtilsBase.ParseGuid(distroResult.ID);
                }

                // Only payments whose PrepaidAccountId is -1 are queued. A Matter payment with a
                // billable id gets the default prepaid account of that billable object, and a
                // Client payment gets the client's default.
                foreach (RefundPayment payment in refund.Payments)
                {
                    var pUnallocated = new PaymentUnallocated();
                    if (payment.PrepaidAccountId == -1)
                    {
                        if (payment.ObjectType == "Matter" && payment.BillableObjectId != Guid.Empty)
                        {
                            accountId = _requestManager.GetDefaultPrepaidAccountForObject(payment.BillableObjectId);
                            pUnallocated.AccountId = accountId;
                            pUnallocated.Id = payment.UnallocatedId;
                            pUnallocated.UpdatePrepaidAccountId = true;
                        }
                        else if (payment.ObjectType == "Client")
                        {
                            accountId = _requestManager.GetDefaultPrepaidAccountForObject(payment.ClientId);
                            pUnallocated.AccountId = accountId;
                            pUnallocated.Id = payment.UnallocatedId;
                            pUnallocated.UpdatePrepaidAccountId = true;
                        }
                        toUpdate.Add(pUnallocated);
                    }
                }

                if (toUpdate.Count > 0)
                {
                    _requestManager.SavePaymentsUnallocated(toUpdate);
                }

                //Check if we need to save the Check as well
                if (refund.HasBankAccount && !string.IsNullOrEmpty(refund.ReferenceNumber) ||
                    refund.CheckId != Guid.Empty)
                {
                    // The check is saved when the refund has a bank account and a reference
                    // number, or when it already has a CheckId, so an edited refund updates its
                    // existing check. In the condition above, && binds tighter than ||.
                    refund.CheckId = SaveRefundCheck(refund);
                }

                // The check id is appended to the same collection built earlier, so the next save
                // writes all refund fields again along with the check link.
                if (refund.CheckId != Guid.Empty)
                {
                    kvpc.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(RefundFields.ObjectType, RefundFields.Check), Value = refund.CheckId.ToString() });
                }

                // For a new refund, refundInfo now carries the id from the first save, so this
                // call updates that object instead of creating a second refund.
                MesaUtilities.CBObjectData refundData =
                    isNew ? _requestManager.SaveObject(refundInfo, kvpc) : _requestManager.SaveObject(refundInfo, kvpc);

                // The saved refund's Name and prepaidAccountId, which is -999 when no account was
                // given, are passed with object type 51 to link any bank transaction to this
                // refund.
                SavePlaidTransactionMatch(refund.PlaidTransactionId, refund.RefundId, 51,
                    refundData.Name, prepaidAccountId);
            }

            return refund;
        }

        /// <summary>
        /// Passes the refund's check id, date as a short date string (culture-dependent), account,
        /// amount, client id, refund id, notes, reference number and ToBePrinted to SaveCheck,
        /// along with fixed nulls, flags and empty strings. Returns the Guid that SaveCheck
        /// returns.
        /// </summary>
        public Guid SaveRefundCheck(Refund refund)
        {
            return SaveCheck(refund.CheckId, refund.RefundDate.ToShortDateString(), refund.AccountId, refund.RefundAmount, null,
                refund.ClientId, null, null, null, refund.RefundId, refund.Notes, true, refund.ReferenceNumber, string.Empty, false, string.Empty, refund.ToBePrinted);
        }

        /// <summary>
        /// Delegates directly to the request manager with the same arguments.
        /// </summary>
        public MesaUtilities.CBObjectData GetPaymentCreditForDistributedUnallocatedPayment(int unallocatedPaymentId,
            decimal distributedAmount)
        {
            return _requestManager.GetPaymentCreditForDistributedUnallocatedPayment(unallocatedPaymentId,
                distributedAmount);
        }

        /// <summary>
        /// When viewing the preview invoice or remittance, prepare the model so that everything needed is present.
        /// </summary>
        /// <param name="model"></param>
        public void PrepareModelForViewing(ref InvoiceModel model)
        {
            // The prebill template is used only when the setting is on and the model is a prebill.
            // A possible payoff is generated and merged only when the balance is positive and
            // credits or payments are auto-applied.
            Guid invoiceId = model.InvoiceId;
            model.IsUsingPrebillTemplate = (_settings.MainSettings.InvoiceSettings.UsePrebillTemplate && model.IsPrebill);
            if (model.IsUsingPrebillTemplate)
            {
                if (model.Balance > 0)
                {
                    if (model.AutoApplyCredits || model.AutoApplyPayments)
                    {
                        var possiblePayoff = _requestManager.GeneratePossiblePrebillPayoff(invoiceId, model.IssueDate, model.Balance);
                        model.MergePossiblePayoff(possiblePayoff);
                    }
                }
            }
            // The matter statement of account is built only when the setting is on and the invoice
            // has a matter (Case not Guid.Empty).
            if (_settings.MainSettings.InvoiceSettings.PrintMatterStatementOfAccount)
            {
                if (model.Case != Guid.Empty)
                {
                    model.StatementOfAccount = GetMatterStatementOfAccount(model.Case, model.Casename, model);
                }
            }
            if (_settings.MainSettings.InvoiceSettings.PrintMatterRemittanceCopy)
            {
                if (model.Case != Guid.Empty)
                {
                    // The remittance copy reuses a Clone of the statement built just above when
                    // there is one, and fetches a new statement only when there is not. When no
                    // statement results, RemittanceCopy is left as it was.
                    StatementOfAccount soa = null;
                    if (model.StatementOfAccount == null)
                    {
                        soa = GetMatterStatementOfAccount(model.Case, model.Casename, model);
                    }
                    else
                    {
                        soa = model.StatementOfAccount.Clone();
                    }
                    if (soa != null)
                    {
                        model.RemittanceCopy = new RemittanceCopy(soa);
                    }
                }
            }
            if (_settings.MainSettings.InvoiceSettings.PrintStaffSummary)
            {
                model.setStaffSummary(_settings.MainSettings.InvoiceSettings.GroupStaffSummaryByRate);
            }
            if (_settings.MainSettings.InvoiceSettings.PrintExpenseSummary)
            {
                model.setExpenseSummary();
            }
            if (model.isFlatRate && model.UseFlatRateSummary)
            {
                model.CreateFlatRateSummary();
            }
            // Line items are grouped on every call, and last, after all of the optional sections
            // have been added to the model.
            model.GroupLineItems();
        }

        /// <summary>
        /// Decides whether the pay button shows and appends up to three entries to
        /// BillPaymentOptions: Outstanding, Current Charges and Other. When none of them is added
        /// and an amount is due, a fallback Outstanding option is added. Existing entries in the
        /// list are kept, not cleared.
        /// </summary>
        public void PrepareModelBillPayOptions(InvoiceModel model)
        {
            // The prebill server setting defaults to false when it is absent.
            var prebillOn = _requestManager.GetServerSettingBool(MesaSysSettingsKeys.UsePrebills, false);

            var name = "Outstanding Balance";
            model.ShowPaymentButton = model.PaymentProcessor.Active &&
                                      model.PaymentProcessor.GeneralSettings.PayButtonByDefault;

            // The button is hidden when trust replenishment is due but the processor account lacks
            // the Trust flag, or when prebills are on and the invoice is not posted.
            if ((model.TotalTrustReplenishmentRequired > 0 &&
                !model.PaymentProcessor.AccountType.HasFlag(PaymentProcessorAccountType.Trust)) ||
                (prebillOn && !model.IsPosted))
            {
                model.ShowPaymentButton = false;
            }

            decimal maxAmount = 0;
            decimal? matterBalance = null;

            var multipleRetainers = false;

            // numberOfRetainers counts accounts with IsRetainer false and numberOfTrusts counts
            // accounts with IsRetainer true, each limited to accounts needing replenishment. Only
            // their sum is used below.
            var numberOfRetainers = model.TrustAccounts.Count() > 0
                ? model.TrustAccounts.Where(x => !x.IsRetainer && x.TrustReplenishmentRequired > 0).Count()
                : 0;
            var numberOfTrusts = model.TrustAccounts.Count() > 0
                ? model.TrustAccounts.Where(x => x.IsRetainer && x.TrustReplenishmentRequired > 0).Count()
                : 0;

            // With any option other than CurrentInvoice, the amount comes from the matter's AR
            // balance plus any replenishments, e.g. 200 AR + 50 trust + 30 retainer = 280. With no
            // matter it stays 0.
            if (model.PaymentProcessor.GeneralSettings.SelectedOptions != PaymentOptions.CurrentInvoice)
            {
                if (model.Case != Guid.Empty)
                {
                    // When more than one account needs replenishment, multipleRetainers is set,
                    // and that suppresses the Current Charges and Other options.
                    if (numberOfRetainers + numberOfTrusts > 1)
                    {
                        multipleRetainers = true;
                    }
                    matterBalance = _requestManager.GetBillableArBalance(model.Case);

                    // With trust replenishment due, a non-positive AR balance is ignored. For
                    // example, AR of -40 with 50 trust gives 50. Without trust replenishment the
                    // AR balance is taken as is, so a negative balance makes maxAmount negative
                    // and no option is added.
                    if (model.TotalTrustReplenishmentRequired > 0)
                    {
                        if (matterBalance.Value > 0)
                        {
                            maxAmount = matterBalance.Value + model.TotalTrustReplenishmentRequired;
                        }
                        else
                        {
                            maxAmount = model.TotalTrustReplenishmentRequired;
                        }
                    }
                    else
                    {
                        maxAmount = matterBalance.Value;
                    }
                    if (model.TotalRetainerReplenishmentRequired > 0)
                    {
                        maxAmount += model.TotalRetainerReplenishmentRequired;
                    }
                }
            }
            else
            {
                // In CurrentInvoice mode matterBalance stays null, and the maximum is the invoice
                // balance.
                maxAmount = model.Balance;
            }
            // The label switches to "Amount Due" whenever any replenishment is required, and it
            // applies to both Outstanding entries.
            if (model.TotalTrustReplenishmentRequired > 0 || model.TotalRetainerReplenishmentRequired > 0)
            {
                name = "Amount Due";
            }
            if (maxAmount > 0)
            {
                if (model.PaymentProcessor.GeneralSettings.OutstandingBalance)
                {
                    // get the maxamount ar balance for the matter, if any and add the outstanding balance payment option
                    model.BillPaymentOptions.Add(new BillPaymentOption
                    {
                        Option = PaymentOptions.Outstanding,
                        Name = name,
                        MaxAmount = maxAmount
                    });
                }
                if (model.PaymentProcessor.GeneralSettings.CurrentCharges)
                {
                    // Current Charges needs the matter balance to be unknown (CurrentInvoice mode
                    // or no matter) or positive, and is capped at the invoice balance.
                    if (!matterBalance.HasValue || matterBalance.Value > 0)
                    {
                        if (!multipleRetainers)
                        {
                            model.BillPaymentOptions.Add(new BillPaymentOption
                            {
                                Option = PaymentOptions.CurrentInvoice, Name = "Current Charges",
                                CurrentBillOnly = true, MaxAmount = model.Balance
                            });
                        }
                    }
                }
                if (model.PaymentProcessor.GeneralSettings.OtherAmount && maxAmount > 0 && !multipleRetainers)
                {
                    model.BillPaymentOptions.Add(new BillPaymentOption
                    {
                        Option = PaymentOptions.Custom, Name = "Other", MaxAmount = maxAmount
                    });
                }
            }
            // When the configured flags add nothing but an amount is due, an Outstanding option is
            // added anyway, so a positive amount never leaves the list empty.
            if (model.BillPaymentOptions.CollectionIsNullOrEmpty() && maxAmount > 0)
            {
                model.BillPaymentOptions.Add(new BillPaymentOption
                {
                    Option = PaymentOptions.Outstanding,
                    Name = name,
                    MaxAmount = maxAmount
                });
            }
        }

        /// <summary>
        /// Fetches the matter's unpaid and open invoices and patches the one being viewed with the
        /// model's figures. Interest is added to the total only while unposted, the balance comes
        /// from the model, and payments are total minus balance. For example, total 1000, interest
        /// 20 and balance 700 give total 1020 and payments 320.
        /// </summary>
        public StatementOfAccount GetMatterStatementOfAccount(Guid matterId, string matterName, InvoiceModel invoiceModel = null)
        {
            var onlyUnpaidOpen = true;
            var matterInvs = _requestManager.GetInvoicesByMatter(matterId, onlyUnpaidOpen);
            if (invoiceModel != null)
            {
                for (int i = 0; i < matterInvs.Length; i++)
                {
                    if (matterInvs[i].InvoiceId == invoiceModel.InvoiceId)
                    {
                        var invoice = matterInvs[i];
                        if (!invoiceModel.IsPosted)
                        {
                            invoice.TotalAmount += invoiceModel.Interest;
                        }
                        invoice.Balance = invoiceModel.Balance;
                        invoice.PaymentsAmount = invoice.TotalAmount - invoice.Balance;
                    }
                }
            }

            var invoices = new List<Invoice>();

            //If we use prebills, filter only the posted or the one currently edited
            if (_requestManager.GetServerSettingBool(MesaSysSettingsKeys.UsePrebills, false))
            {
                // With prebills on, only posted invoices are kept, plus the invoice being viewed
                // even when it is unposted.
                invoices.AddRange(matterInvs.Where(x => x.IsPosted || (invoiceModel != null && x.InvoiceId == invoiceModel.InvoiceId)).ToList());
            }
            else
            {
                invoices.AddRange(matterInvs);
            }

            return new StatementOfAccount(invoices, matterName, "Matter");
        }

        /// <summary>
        /// Spells an amount string out for a check. "$1,234.5" becomes "One thousand two hundred
        /// thirty four and 50/100". A null or empty string returns "Zero and 00/100", and a whole
        /// part that Convert.ToInt32 cannot parse throws.
        /// </summary>
        public string OutputCurrencySentence(string rawnumber)
        {
            if (string.IsNullOrEmpty(rawnumber))
            {
                return "Zero and 00/100";
            }
            rawnumber = rawnumber.Replace("$", "").Replace(",", "");
            int number = 0;
            int num;

            int sec, thi, rem;
            int p = 0;
            string strWords, x;
            string[] bob = new string[2];
            bob = rawnumber.Split('.');
            if (bob.Length > 1)
            {
                number = Convert.ToInt32(bob[0]);
                strWords = "";
                x = bob[1];
                // A single decimal digit is padded on the right, so ".5" reads as 50 cents. With
                // no decimal point the cents are "00".
                if (x.Length == 1)
                {
                    x = x + "0";
                }
            }
            else
            {
                x = "00";
                number = Convert.ToInt32(rawnumber);
                strWords = "";
            }

            string[] firstTen = { "", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven", "twelve",
                        "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
            string[] tens = { "", "ten", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };
            string[] wordLevels = { "", "thousand", "million", "billion", "trillion", "quadrillion", "quintillion" };

            bool isNeg = false;
            // A negative amount is made positive for the wording, and "negative " is put in front
            // of the words before capitalising.
            if (number < 0)
            {
                isNeg = true;
                number *= -1;
            }

            if (number == 0)
            {
                return "Zero and " + x + "/100";
            }
            string s = number.ToString();
            while (s.Length > 0)
            {
                // Each pass takes the lowest three digits of s. sec becomes the hundreds digit,
                // thi is reused for the tens digit, rem is the units digit and num holds the last
                // two digits. p counts the groups already consumed and selects the word from
                // wordLevels.
                thi = int.Parse(s.Length < 3 ? s : s.Substring(s.Length - 3, 3));
                num = (thi) % 100;
                sec = (thi - num) / 100;
                thi = (num / 10);
                rem = (num) % 10;
                // A scale word is added only when its group is nonzero, so 1,000,050 gives "one
                // million fifty" with no "thousand".
                if (p > 0 && sec + thi + rem > 0)
                {
                    strWords = wordLevels[p] + " " + strWords;
                    strWords = strWords.Trim();
                }
                if (num > 0)
                {
                    if (num < 20)
                    {
                        strWords = firstTen[num] + " " + strWords;
                    }
                    else
                    {
                        strWords = (tens[thi] + " " + firstTen[rem]).Trim() + " " + strWords;
                    }
                    // When the leftmost group has fewer than three digits and a nonzero last two
                    // digits, the sentence is finished and returned here. Otherwise the loop ends
                    // when the hundreds step empties s and falls through to the return below.
                    if (s.Length < 3)
                    {
                        if (isNeg)
                        {
                            strWords = "negative " + strWords;
                        }
                        strWords = (strWords.First().ToString().ToUpper() + String.Join("", strWords.Skip(1).ToArray()));
                        return (strWords.TrimEnd() + " and " + x + "/100");
                    }
                }
                if (sec > 0)
                {
                    strWords = firstTen[sec] + " hundred " + strWords;
                    // Dropping the three digits just processed moves to the next group up. For
                    // example, 1234 leaves s = "1" and p = 1, which gives "thousand".
                    s = s.Length - 3 > 0 ? s.Substring(0, s.Length - 3) : "";
                    p++;
                }
                else if (s.Length > 3)
                {
                    s = s.Substring(0, s.Length - 3);
                    p++;
                }
            }
            if (isNeg)
            {
                strWords = "negative " + strWords;
            }
            strWords = (strWords.First().ToString().ToUpper() + String.Join("", strWords.Skip(1).ToArray()));
            return (strWords.TrimEnd() + " and " + x + "/100");
        }
        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Appends up to three sort columns, named by the BillEntrySortFirst, Second and Third
        /// server settings, to the caller's gridSettings.Columns, so each call adds them again. It
        /// then splits the columns: ItemType greater than 0 goes to additionalFields, otherwise a
        /// non-empty FieldId goes to moreFieldIds, and any other column is left out.
        /// </summary>
        private void GetAdditionalFields(CbGridSettings gridSettings, out List<MesaUtilities.GridColumn> additionalFields, out List<MesaUtilities.GridColumn> moreFieldIds)
        {
            additionalFields = new List<MesaUtilities.GridColumn>();
            moreFieldIds = new List<MesaUtilities.GridColumn>();

            string serverSetting = _requestManager.GetServerSetting("BillEntrySortFirst");
            if (serverSetting != string.Empty)
            {
                //Add the additional Bill Entry Grid Fields
                MesaUtilities.GridColumn gr = new MesaUtilities.GridColumn();
                // The setting's text becomes the column's ItemType, which is what later sorts the
                // column into additionalFields when it is positive.
                gr.ItemType = serverSetting.ParseInteger();
                gr.GridFieldName = "FirstSort";
                gridSettings.Columns.Add(gr);
            }
            serverSetting = _requestManager.GetServerSetting("BillEntrySortSecond");
            if (serverSetting != string.Empty)
            {
                //Add the additional Bill Entry Grid Fields
                MesaUtilities.GridColumn gr = new MesaUtilities.GridColumn();
                gr.ItemType = serverSetting.ParseInteger();
                gr.GridFieldName = "SecondSort";
                gridSettings.Columns.Add(gr);
            }
            serverSetting = _requestManager.GetServerSetting("BillEntrySortThird");
            if (serverSetting != string.Empty)
            {
                //Add the additional Bill Entry Grid Fields
                MesaUtilities.GridColumn gr = new MesaUtilities.GridColumn();
                gr.ItemType = serverSetting.ParseInteger();
                gr.GridFieldName = "ThirdSort";
                gridSettings.Columns.Add(gr);
            }

            if (gridSettings != null && !gridSettings.Columns.CollectionIsNullOrEmpty())
            {
                for (int x = 0; x < gridSettings.Columns.Count; x++)
                {
                    var col = gridSettings.Columns[x];
                    if (col.ItemType > 0)
                    {
                        additionalFields.Add(col);
                    }
                    else if (!string.IsNullOrEmpty(col.FieldId))
                    {
                        moreFieldIds.Add(col);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first account marked IsDefault. A null or empty list, or no default, yields
        /// a new empty TrustAccount instead of null, so callers get an object in every case.
        /// </summary>
        public TrustAccount GetDefaultTrustAccount(Guid billableId)
        {
            var accounts = _requestManager.GetTrustAccounts(billableId);
            TrustAccount currentAccount = null; ;
            if (!accounts.CollectionIsNullOrEmpty())
            {
                currentAccount = accounts.FirstOrDefault(x => x.IsDefault);
            }
            if (currentAccount != null)
            {
                return currentAccount;
            }
            else
            {
                return new TrustAccount();
            }
        }

        /// <summary>
        /// Fetches one page of raw AR data with the given start index and page size, then passes it
        /// to ProcessARReportRows. gridSettings shapes only the fetch, and listOfTags only the
        /// processing.
        /// </summary>
        public List<ARColumns> GetARReportRows(string invoicePaymentResultSetId, string viewByResultSetId,
            int viewByRowCount, int startIndex, int pageSize, int paymentClientType, int viewByObjectType,
            string viewMode, bool showDetails, string endDate, List<ARReportsConfig.ConfigValue> listOfTags,
            ARReportGridSettings gridSettings)
        {
            List<ARReportData> aRReportsRows = new List<ARReportData>();

            aRReportsRows = GetARReportData(invoicePaymentResultSetId, viewByResultSetId, viewByRowCount,
                startIndex, pageSize, paymentClientType, viewByObjectType, viewMode, showDetails, endDate,
                gridSettings);

            return ProcessARReportRows(aRReportsRows, showDetails, listOfTags, viewMode);
        }

        #endregion
    }
}
