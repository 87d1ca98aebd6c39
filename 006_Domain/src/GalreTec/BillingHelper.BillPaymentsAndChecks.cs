/*
 * Saves payment-side records by building field-pair collections and handing them to
 * _requestManager. Covered records are unallocated payment entries, vendor bill payments with
 * their distributions and checks, checks for trust transactions, standalone check records, and
 * check voiding. SaveVendorBillPayment creates the payment record first to obtain an id. It then
 * saves distributions and the check against that id, and saves the payment again with the check id
 * added. SaveCheck is the shared check writer used by the vendor bill payment, trust transaction
 * and check-object paths. Every check save ends with SavePlaidTransactionMatch, which is skipped
 * when no Plaid transaction id is given, and -999 serves as the "no account" value throughout.
 */
using Torlaro.FileSystem.Data;
using ObjectType = Torlaro.FileSystem.Data.CBConstants.ObjectType;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using Models;
using Newtonsoft.Json;
using Stripe;
using Stripe.Reporting;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;

namespace Domain.GalreTec
{
    public partial class BillingHelper
    {
        /// <summary>
        /// Each unlocked entry is stamped with the payment's id and received date. Client trust and
        /// retainer entries are then posted as a transaction through SaveTransaction, and ObjectId
        /// is repointed at the new transaction. The full list, locked entries included, is saved
        /// once after the loop, so every id set here goes out in that single call.
        /// </summary>
        private void SavePaymentUnallocated(PaymentSettings settings, PaymentCredit pcObject)
        {
            // These descriptions are compared as plain strings against pu.ObjectType, so the
            // stored type text must match the enum description exactly.
            string unallocatedClientType = MesaUtilsBase.GetEnumDescription(PaymentUnallocatedObjectType.Client);
            string unallocatedRetainerType = MesaUtilsBase.GetEnumDescription(PaymentUnallocatedObjectType.ClientRetainerUnallocated);
            foreach (PaymentUnallocated pu in pcObject.PaymentsUnallocated)
            {
                // Locked entries are left untouched here but still reach the list save at the end
                // of the method.
                if (!pu.IsUnallocationLocked)
                {
                    pu.PaymentId = pcObject.Id;
                    pu.EntryDate = pcObject.DateReceived;
                    // Only entries that have an object id and are neither client nor retainer type
                    // get a default prepaid account looked up. Trust and retainer entries must
                    // therefore arrive with AccountId set, because the transaction save below
                    // reads AccountId.Value.
                    if (pu.AccountId == null && pu.ObjectId != null && (pu.ObjectType != unallocatedClientType && pu.ObjectType != unallocatedRetainerType))
                        pu.AccountId = _requestManager.GetDefaultPrepaidAccountForObject(pu.ObjectId.Value);

                    if (pu.ObjectType == unallocatedClientType || pu.ObjectType == unallocatedRetainerType)
                    {
                        // A missing object id is passed on to SaveTransaction as Guid.Empty.
                        Guid objectId = pu.ObjectId ?? Guid.Empty;
                        string tTypeStr = MesaUtilsBase.GetEnumDescription(TrustTransactionTypes.PaymentDeposit);
                        // The sign of Amount picks the direction: zero or positive is a deposit,
                        // negative is a withdrawal.
                        if (pu.Amount < decimal.Zero) tTypeStr = MesaUtilsBase.GetEnumDescription(TrustTransactionTypes.PaymentWithdrawal);
                        string isRetainer = pu.ObjectType == unallocatedRetainerType ? "retainer" : "trust";
                        string partialFull = pcObject.PaymentsUnallocated.Count == 1 ? "partially" : "fully";
                        string tDesc = string.Format("Unapplied payment {0} applied to {1}", partialFull, isRetainer);
                        // Amount is split into one non-negative debit and credit: 150 gives debit
                        // 150 and credit 0, while -40 gives debit 0 and credit 40.
                        decimal debitD = pu.Amount < decimal.Zero ? decimal.Zero : pu.Amount;
                        decimal creditD = pu.Amount < decimal.Zero ? decimal.MinusOne * pu.Amount : decimal.Zero;
                        Guid delAcctTransId = Guid.Empty;
                        // For a negative amount, the current object id is kept in delAcctTransId
                        // and cleared on both the entry and the local variable, so the transaction
                        // is saved without an existing object id, as the comment below explains.
                        if (pu.Amount < decimal.Zero)
                        {
                            //Used the unallocated payment to do refund - pass object ID so CB doesn't make a new unallocated payment object
                            delAcctTransId = objectId;
                            pu.ObjectId = Guid.Empty; //Don't want to delete unallocated object
                            objectId = Guid.Empty;
                        }
                        CBObjectData transData = null;
                        // The retainer branch also passes the payment's AccountId, the entry's
                        // LiabilityAccountId and a true flag. The trust branch passes null for
                        // these and false.
                        if (isRetainer == "retainer")
                            transData = SaveTransaction(objectId, tTypeStr, pu.TrustMatterId, null, pu.EntryDate, debitD, creditD, pcObject.PaymentCreditType, null, tDesc, "", null, null, pu.AccountId.Value.ToString(), null, pcObject.AccountId, "", pu.LiabilityAccountId.Value, true);
                        else
                            transData = SaveTransaction(objectId, tTypeStr, pu.TrustMatterId, null, pu.EntryDate, debitD, creditD, pcObject.PaymentCreditType, null, tDesc, "", null, null, pu.AccountId.Value.ToString(), null, null, "", null, false);

                        // For a refund-style entry, the earlier object kept in delAcctTransId gets
                        // its reversal field set to the new transaction's ID.
                        if (pu.Amount < decimal.Zero)
                            _requestManager.SaveObject(delAcctTransId, TransactionFields.ObjectType, new CBKeyValuePair(MesaUtilsBase.GetFieldId(TransactionFields.ObjectType, TransactionFields.Reversal), transData.ID));

                        // When the save returned an id, the entry is repointed at the new
                        // transaction, so the list save stores that id instead of the earlier one.
                        if (transData != null && !string.IsNullOrEmpty(transData.ID))
                        {
                            objectId = MesaUtilsBase.ParseGuid(transData.ID);
                            pu.ObjectId = objectId;
                        }
                    }

                    // Example: an entry with WasTrustDeposit true whose type is now the retainer
                    // type fails the client-type test, so the first clause holds and PrevObjectId
                    // is deleted. An entry still of client type with only WasTrustDeposit set
                    // keeps its previous object.
                    if ((pu.ObjectType != unallocatedClientType && pu.WasTrustDeposit) || (pu.ObjectType != unallocatedRetainerType && pu.WasRetainerDeposit))
                    {//Delete unallocated object if it is changed to either retainer or trust transactions
                        if (pu.PrevObjectId != null && pu.PrevObjectId != Guid.Empty)
                            _requestManager.DeleteObject(pu.PrevObjectId.Value);
                    }
                }
            }
            // Runs once for the whole collection after every entry has been updated.
            _requestManager.SavePaymentsUnallocated(pcObject.PaymentsUnallocated, true);
        }

        /// <summary>
        /// Pass-through to the request manager, with the optional client and matter filters
        /// forwarded as given, including null.
        /// </summary>
        public PaymentUnallocated[] GetPaymentsUnallocated(Guid? paymentId, Guid? clientId = null, Guid? matterId = null)
        {
            return _requestManager.GetPaymentsUnallocated(paymentId, clientId, matterId);
        }

        /// <summary>
        /// Returns the same instance with Id, distribution ids and CheckId filled in from the
        /// saves. A new payment whose first save returns null keeps an empty Id, so distributions,
        /// check and the second save are all skipped.
        /// </summary>
        public VendorBillPayment SaveVendorBillPayment(VendorBillPayment pcObject, ref string errorMsg)
        {
            bool isNew = true;
            GetVendorBillPaymentSettings();

            CBKeyValuePairCollection fieldPairs = new CBKeyValuePairCollection();
            // Stays at the -999 "no account" value unless the payment carries an account, and is
            // passed on to the Plaid match at the end.
            var accountId = -999;

            CBObjectInfo objInfo = new CBObjectInfo();
            objInfo.ObjectType = ObjectType.VendorBillPayment;

            // Allocation validation runs only when there are distributions, and a failure throws
            // before any delete or save happens.
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(pcObject.Distributions))
            {
                if (!_requestManager.ValidateVendorBillAutoAllocations(pcObject.Distributions.ToArray()))
                {
                    throw new Exception("Unable to save payment. Torlaro is unable to fully allocate the amount of this payment.");
                }
            }

            // A non-empty Id makes every save below an update of that record, and objects listed
            // in ToBeDeleted are removed before any field is written.
            if (pcObject.Id != Guid.Empty)
            {
                objInfo.ObjectId = pcObject.Id.ToString();
                isNew = false;
                if (pcObject.ToBeDeleted != null && pcObject.ToBeDeleted.Count > 0)
                {
                    foreach (Guid id in pcObject.ToBeDeleted)
                    {
                        _requestManager.DeleteObject(id);
                    }
                }
            }
            fieldPairs.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPayment, (int)Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentField.VendorId),
                Value = pcObject.VendorId.ToString(),
            });

            // The account field is added only when AccountId is not -999.
            if (pcObject.AccountId != -999)
            {
                fieldPairs.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPayment, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentField.AccountId),
                    Value = pcObject.AccountId.ToString(),
                });
                accountId = pcObject.AccountId;
            }
            // DateTime.MinValue is saved as an empty string, and the same string is reused as each
            // distribution's payment date.
            string paymentDateToSave = pcObject.DateReceived == DateTime.MinValue ? string.Empty : pcObject.DateReceived.ToString();
            fieldPairs.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPayment, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentField.DateReceived),
                Value = paymentDateToSave,
            });

            fieldPairs.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPayment, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentField.Amount),
                Value = pcObject.Amount.ToString(),
            });

            fieldPairs.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPayment, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentField.VendorBillPaymentType),
                Value = string.IsNullOrEmpty(pcObject.VendorBillPaymentType) ? string.Empty : pcObject.VendorBillPaymentType.ToString(),
            });

            fieldPairs.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPayment, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentField.ReferenceNumber),
                Value = string.IsNullOrEmpty(pcObject.ReferenceNumber) ? string.Empty : pcObject.ReferenceNumber.ToString(),
            });

            fieldPairs.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPayment, Torlaro.FileSystem.Data.CBConstants.BaseContactField.ObjectNotes),
                Value = string.IsNullOrEmpty(pcObject.Notes) ? string.Empty : pcObject.Notes,
            });

            // The type is compared to "Check" exactly and case-sensitively, and any other type
            // forces ToBePrinted to false before the field is added.
            if (pcObject.VendorBillPaymentType != "Check")
            {
                pcObject.ToBePrinted = false;
            }

            fieldPairs.Add(new CBKeyValuePair()
            {
                Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPayment, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentField.ToBePrinted),
                Value = pcObject.ToBePrinted.ToString(),
            });

            // Only new payments are saved here, so that distributions and the check have a payment
            // id to reference. Existing payments are saved once, further down.
            if (isNew)
            {
                var vbpData = _requestManager.SaveObject(objInfo, fieldPairs);
                if (vbpData != null)
                {
                    pcObject.Id = new Guid(vbpData.ID);
                    objInfo.ObjectId = pcObject.Id.ToString();
                }
            }

            if (pcObject.Id != Guid.Empty)
            {
                SaveVendorBillPaymentDistributions(ref pcObject, paymentDateToSave, isNew);
                // A check is saved when the payment has a bank account and a reference number, or
                // when it already has a check id. An existing check is therefore still updated
                // after the reference number is cleared.
                if ((pcObject.HasBankAccount && !string.IsNullOrEmpty(pcObject.ReferenceNumber)) || pcObject.CheckId != Guid.Empty)
                {
                    pcObject.CheckId = SaveVendorBillPaymentCheck(pcObject);
                }
                // fieldPairs still holds every field added above, so this save rewrites them all
                // together with the check id.
                if (pcObject.CheckId != Guid.Empty)
                {
                    fieldPairs.Add(new CBKeyValuePair()
                    {
                        Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPayment, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentField.VendorBillPaymentCheckId),
                        Value = pcObject.CheckId.ToString(),

                    });
                }
                var data = _requestManager.SaveObject(objInfo, fieldPairs);
                // Links any Plaid transaction to the payment using the saved record's Name and the
                // account, or -999 when no account was set.
                SavePlaidTransactionMatch(pcObject.PlaidTransactionId, pcObject.Id, ObjectType.VendorBillPayment, data.Name, accountId);
            }
            return pcObject;
        }

        /// <summary>
        /// Maps a vendor bill payment onto SaveCheck: the date becomes a short date string and
        /// ReferenceNumber becomes the check number. canSaveCheckNumber stays at its default of
        /// true, so the number is always written. ToBePrinted is passed explicitly, so SaveCheck's
        /// fallback rule does not apply, and an empty CheckId creates a new check.
        /// </summary>
        public Guid SaveVendorBillPaymentCheck(VendorBillPayment billPayment)
        {
            Guid checkId = SaveCheck(
                billPayment.CheckId,
                billPayment.DateReceived.ToShortDateString(),
                billPayment.AccountId,
                billPayment.Amount,
                vendorId: billPayment.VendorId,
                vendorBillPaymentId: billPayment.Id,
                notes: billPayment.Notes,
                checknumber: billPayment.ReferenceNumber,
                toBePrinted: billPayment.ToBePrinted
                );
            return checkId;
        }

        /// <summary>
        /// Returns the transaction's existing TrustCheckGuid, or Guid.Empty when it has none. Only
        /// Deposit and Withdrawal transactions save a check, and other types get their existing
        /// check id back unchanged.
        /// </summary>
        public Guid SaveTrustTransactionCheck(AccountTransaction transaction, bool canSaveCheckNumber = false, string checkNumber = "", string notes = "")
        {
            Guid id = Guid.Empty;
            if (transaction != null)
            {
                // Uses the debit when it is positive and otherwise the credit: debit 0 and credit
                // 250 gives 250, while debit 100 and credit 30 gives 100.
                decimal amount = transaction.DebitAmount > 0 ? transaction.DebitAmount : transaction.CreditAmount;

                if (transaction.TrustCheckGuid != null && transaction.TrustCheckGuid != Guid.Empty)
                {
                    id = transaction.TrustCheckGuid.Value;
                }

                if (transaction.TransactionType == MesaUtilsBase.GetEnumDescription(TrustTransactionTypes.Deposit) ||
                    transaction.TransactionType == MesaUtilsBase.GetEnumDescription(TrustTransactionTypes.Withdrawal))
                {
                    int accountId = 0;
                    int matterAccountId = 0;
                    int id2 = 0;
                    // The check is written against the account id returned by this lookup for the
                    // transaction.
                    _requestManager.GetTrustTransactionAccounts(transaction.TransactionId, out accountId, out matterAccountId);
                    id2 = accountId;

                    // canSaveCheckNumber defaults to false in this method, so the check number
                    // field is written only when the caller opts in.
                    id = SaveCheck(id, transaction.PostedDate.ToShortDateString(), id2, amount, trustTransactionId: transaction.TransactionId, notes: notes, checknumber: checkNumber, canSaveCheckNumber: canSaveCheckNumber, toBePrinted: transaction.TrustCheckToBePrinted);
                }
            }
            return id;
        }

        /// <summary>
        /// Each distribution is saved as its own record linked to the payment id, followed by its
        /// allocations. For a new payment, distribution ids are ignored so every distribution is
        /// created. For an existing payment, a non-empty id updates that record.
        /// </summary>
        private void SaveVendorBillPaymentDistributions(ref VendorBillPayment pcObject, string paymentDateToSave, bool isNew)
        {
            foreach (var outerDistribution in pcObject.Distributions)
            {
                CBKeyValuePairCollection fieldPairs = new CBKeyValuePairCollection();

                CBObjectInfo objInfo = new CBObjectInfo();
                objInfo.ObjectType = ObjectType.VendorBillPaymentDistribution;
                if (!isNew && outerDistribution.Id != Guid.Empty)
                {
                    objInfo.ObjectId = outerDistribution.Id.ToString();
                }

                fieldPairs.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPaymentDistribution, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentDistributionField.VendorBillPaymentId),
                    Value = pcObject.Id.ToString(),
                });

                fieldPairs.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPaymentDistribution, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentDistributionField.VendorBillId),
                    Value = outerDistribution.VendorBillId.ToString(),
                });

                fieldPairs.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPaymentDistribution, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentDistributionField.Amount),
                    Value = outerDistribution.Amount.ToString(),
                });

                fieldPairs.Add(new CBKeyValuePair()
                {
                    Key = MesaUtilsBase.GetFieldId(CBConstants.ObjectType.VendorBillPaymentDistribution, Torlaro.FileSystem.Data.CBConstants.VendorBillPaymentDistributionField.PaymentDate),
                    Value = paymentDateToSave,
                });

                var vbpdData = _requestManager.SaveObject(objInfo, fieldPairs);
                // The stored id is written back onto the distribution before its allocations are
                // saved, so the allocation call receives the distribution with its saved id.
                outerDistribution.Id = MesaUtilsBase.ParseGuid(vbpdData.ID);

                _requestManager.SaveVendorBillPaymentAllocations(outerDistribution);
            }
        }

        /// <summary>
        /// Creates a check when checkId is empty and otherwise updates it. Each optional link id is
        /// written only when it is non-null and non-empty, and the saved record's id is returned.
        /// </summary>
        public Guid SaveCheck(Guid checkId, string checkDate, int accountId, decimal amount, Guid? vendorId = null,
            Guid? clientId = null, Guid? trustBankTransferId = null, Guid? vendorBillPaymentId = null,
            Guid? trustTransactionId = null, Guid? refundId = null, string notes = "",
            bool canSaveCheckNumber = true, string checknumber = "", string address = "", bool showOnRegister = false, string plaidTransactionId = "", bool? toBePrinted = null, string payableTo = null)
        {

            CBKeyValuePairCollection fieldPairs = new CBKeyValuePairCollection();
            var accountId2 = -999;
            CBObjectInfo objInfo = new CBObjectInfo();
            objInfo.ObjectType = ObjectType.Check;
            if (checkId != Guid.Empty)
            {
                objInfo.ObjectId = checkId.ToString();
            }

            // The date string is stored as given. Callers pass either ToShortDateString output or
            // the model's own date text.
            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.CheckDate, checkDate);
            if (vendorId != null && vendorId != Guid.Empty)
            {
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.VendorId, vendorId.Value.ToString());
            }
            if (clientId != null && clientId != Guid.Empty)
            {
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.ClientId, clientId.Value.ToString());
            }
            if (trustBankTransferId != null && trustBankTransferId != Guid.Empty)
            {
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.TrustBankTransferId, trustBankTransferId.Value.ToString());
            }
            if (vendorBillPaymentId != null && vendorBillPaymentId != Guid.Empty)
            {
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.VendorBillPaymentId, vendorBillPaymentId.Value.ToString());
            }
            if (trustTransactionId != null && trustTransactionId != Guid.Empty)
            {
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.TrustTransactionId, trustTransactionId.Value.ToString());
            }
            if (refundId != null && refundId != Guid.Empty)
            {
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.RefundId, refundId.Value.ToString());
            }
            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.AccountId, accountId.ToString());
            // Kept for the Plaid match after the save.
            accountId2 = accountId;
            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.ObjectNotes, notes ?? "");
            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.ShowOnRegister, showOnRegister.ToString());
            // With canSaveCheckNumber false the number field is omitted entirely, not written as
            // empty.
            if (canSaveCheckNumber)
            {
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.CheckNumber, checknumber);
            }

            // Fallback when the caller gives no print flag. canSave true with "1042" gives false.
            // canSave true with "" gives true. canSave false gives true regardless of the number.
            if (toBePrinted == null)
                toBePrinted = !canSaveCheckNumber || string.IsNullOrEmpty(checknumber);

            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.ToBePrinted, toBePrinted.ToString());

            if (!string.IsNullOrEmpty(address))
            {
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.Address, address);
            }
            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.Amount, amount.ToString());
            // Payable-to is written only when non-empty, like the address above.
            if(!string.IsNullOrEmpty(payableTo))
            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.PayableTo, payableTo);

            // The returned ID is parsed once for the Plaid match, then parsed again for the return
            // value.
            var checkData = _requestManager.SaveObject(objInfo, fieldPairs);

            Guid checkGuid = MesaUtilsBase.ParseGuid(checkData.ID);
            SavePlaidTransactionMatch(plaidTransactionId, checkGuid, ObjectType.Check, checkData.Name, accountId2);
            return MesaUtilsBase.ParseGuid(checkData.ID);
        }

        /// <summary>
        /// Used for reconciled checks: only memo, check number, print flag, address and payee name
        /// are written. Date, amount, account, register flag and link ids stay out of the field
        /// list.
        /// </summary>
        public Guid SaveReconciledCheck(CheckObjectModel checkModel, string payableTo)
        {
            CBKeyValuePairCollection fieldPairs = new CBKeyValuePairCollection();
            // Never reassigned, so the Plaid match here always receives -999 as the matched
            // account.
            var accountId2 = -999;
            CBObjectInfo objInfo = new CBObjectInfo();
            objInfo.ObjectType = ObjectType.Check;

            if (checkModel.CheckGuid != Guid.Empty)
            {
                objInfo.ObjectId = checkModel.CheckGuid.ToString();
            }

            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.ObjectNotes, checkModel.Memo ?? "");
            // The check number is written as given, unlike SaveCheck, where writing it depends on
            // canSaveCheckNumber.
            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.CheckNumber, checkModel.CheckNumber);
            fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.ToBePrinted, checkModel.ToBePrinted.ToString());

            if (!string.IsNullOrEmpty(checkModel.Address))
            {
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.Address, checkModel.Address);
            }

            if (!string.IsNullOrEmpty(payableTo))
                fieldPairs.Add(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.PayableTo, payableTo);

            var checkData = _requestManager.SaveObject(objInfo, fieldPairs);

            Guid checkGuid = MesaUtilsBase.ParseGuid(checkData.ID);
            SavePlaidTransactionMatch(checkModel.PlaidTransactionId, checkGuid, ObjectType.Check, checkData.Name, accountId2);
            return MesaUtilsBase.ParseGuid(checkData.ID);
        }

        /// <summary>
        /// Returns false without calling the manager when plaidTransactionId is null or empty.
        /// Otherwise it sends a match holding exactly one object and returns the manager's result.
        /// </summary>
        public bool SavePlaidTransactionMatch(string plaidTransactionId, Guid objectId, int objectType, string objectName = "", int matchedAccountId = -999)
        {
            bool saved = false;
            if (!string.IsNullOrEmpty(plaidTransactionId))
            {
                PlaidMatchModel match = new PlaidMatchModel()
                {
                    PlaidTransactionId = plaidTransactionId,
                    MatchedAccountId = matchedAccountId,
                    CBObjects = new List<NameGuidType>()
                    {
                        new NameGuidType()
                        {
                            // The single matched object is identified by its id, numeric object
                            // type and display name.
                            GuidId = objectId,
                            Type = objectType,
                            Name = objectName
                        }
                    }
                };
                saved = _requestManager.AcceptPlaidTransactionMatch(match);
            }
            return saved;
        }

        /// <summary>
        /// Runs in a fixed order: it zeroes the given line items, voids the account transaction,
        /// voids the check, and then deletes the check's linked object. The check is read before
        /// its fields are overwritten, so its original memo and link are still available.
        /// </summary>
        public void VoidCheckRecord(Guid checkId, Guid? transactionId, List<LineItemModel> lineItems = null)
        {
            if (lineItems != null)
            {
                foreach (LineItemModel li in lineItems)
                {
                    List<CBKeyValuePair> fieldPairs = new List<CBKeyValuePair>();
                    // Line items without a valid invoice id also have their amount zeroed. Items
                    // tied to an invoice keep their amount and lose only their remaining balance.
                    if (!MesaUtilsBase.IsGuidValid(li.InvoiceId, true))
                    {
                        fieldPairs.Add(new CBKeyValuePair(MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, Torlaro.FileSystem.Data.CBConstants.InvoiceItemField.Amount), "0.00"));//Set Amount
                    }

                    fieldPairs.Add(new CBKeyValuePair(MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, Torlaro.FileSystem.Data.CBConstants.InvoiceItemField.RemainingBalance), "0.00"));//Set Remaining Balance
                    _requestManager.SaveObject(new Guid(li.ID), ProductLineItemFields.ObjectType, fieldPairs.ToArray());
                }
            }
            // A null or empty transactionId skips the transaction step, and only the check is
            // voided.
            if (transactionId != null && transactionId != Guid.Empty)
            {
                List<CBKeyValuePair> fieldPairs = new List<CBKeyValuePair>();
                fieldPairs.Add(new CBKeyValuePair(MesaUtilsBase.GetFieldId(ObjectType.AccountTransaction, Torlaro.FileSystem.Data.CBConstants.AcctTransField.Voided), "true"));//Set Voided Checkbox To Checked
                fieldPairs.Add(new CBKeyValuePair(MesaUtilsBase.GetFieldId(ObjectType.AccountTransaction, Torlaro.FileSystem.Data.CBConstants.AcctTransField.DebitAmount), "0.00"));//Set Debit Amount to 0.00
                fieldPairs.Add(new CBKeyValuePair(MesaUtilsBase.GetFieldId(ObjectType.AccountTransaction, Torlaro.FileSystem.Data.CBConstants.AcctTransField.CreditAmount), "0.00"));//Set Credit Amount to 0.00
                _requestManager.SaveObject(transactionId.Value, ObjectType.AccountTransaction, fieldPairs.ToArray());
            }
            CheckObjectModel pObj = new CheckObjectModel();
            // The stored memo gets the void prefix, so "Rent" becomes "*** VOIDED *** Rent". A
            // null memo leaves just the prefix, because concatenating null adds nothing.
            pObj = _requestManager.GetCheckObject(checkId);
            List<CBKeyValuePair> fPairs = new List<CBKeyValuePair>();
            fPairs.Add(new CBKeyValuePair(MesaUtilsBase.GetFieldId(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.Voided), "true"));
            fPairs.Add(new CBKeyValuePair(MesaUtilsBase.GetFieldId(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.Amount), "0.00"));
            fPairs.Add(new CBKeyValuePair(MesaUtilsBase.GetFieldId(ObjectType.Check, Torlaro.FileSystem.Data.CBConstants.CheckField.ObjectNotes), "*** VOIDED *** " + pObj.Memo));
            _requestManager.SaveObject(checkId, ObjectType.Check, fPairs.ToArray());

            // The linked object is deleted unless it is the voided transaction itself.
            if (pObj.LinkedObjectId != null && pObj.LinkedObjectId != Guid.Empty && pObj.LinkedObjectId != transactionId)
            {
                _requestManager.DeleteObject(pObj.LinkedObjectId.Value);
            }
        }

        /// <summary>
        /// Resolves the payee key to a vendor or contact id and the linked object to a vendor bill
        /// payment or account transaction id, each by looking up its object type. It then saves
        /// through SaveReconciledCheck for reconciled checks and through SaveCheck otherwise.
        /// </summary>
        public Guid SaveCheckObject(CheckObjectModel checkModel)
        {
            Guid? vendorId = null;
            Guid? clientId = null;
            Guid? vendorBillPaymentId = null;
            Guid? trustTransactionId = null;
            string payableTo = null;
            bool mustSaveCheckObj = false;

            if (checkModel.Payee != null)
            {
                // When the key yields an empty guid, or resolves to a type other than vendor or
                // contact, no vendor or client link is set.
                Guid randomId = MesaUtilsBase.ParseGuid(checkModel.Payee.Key);
                if (randomId != Guid.Empty)
                {
                    int payeeType = _requestManager.GetObjectType(randomId);
                    if (payeeType == CBConstants.ObjectType.Vendor)
                    {
                        vendorId = randomId;
                    }
                    else if (payeeType == CBConstants.ObjectType.Contact)
                    {
                        clientId = randomId;
                    }
                }
                // The payee's display value is used as payable-to whether or not its key resolved
                // to a known object.
                payableTo = checkModel.Payee.Value;
            }
            // GetValueOrDefault treats a null and an empty link the same way. A linked object of
            // any other type sets neither link id.
            if (checkModel.LinkedObjectId.GetValueOrDefault() != Guid.Empty)
            {
                int linkedObjectType = _requestManager.GetObjectType(checkModel.LinkedObjectId.Value);
                if (linkedObjectType == CBConstants.ObjectType.VendorBillPayment)
                {
                    vendorBillPaymentId = checkModel.LinkedObjectId.Value;
                }
                else if (linkedObjectType == CBConstants.ObjectType.AccountTransaction)
                {
                    trustTransactionId = checkModel.LinkedObjectId.Value;
                }
            }
            else
            {
                // Unlinked checks are passed to SaveCheck as showOnRegister true, and linked ones
                // as false.
                mustSaveCheckObj = true;
            }

            Guid checkId = Guid.Empty;

            // The reconciled branch ignores the resolved vendor, client and link ids and the
            // register flag, and writes only the fields SaveReconciledCheck handles.
            if (checkModel.IsCheckReconciled)
                checkId = SaveReconciledCheck(checkModel, payableTo);
            else
                checkId =
                    SaveCheck(
                        checkModel.CheckGuid,
                        checkModel.CheckDate,
                        checkModel.AccountId,
                        checkModel.Amount,
                        vendorId,
                        clientId,
                        null,
                        vendorBillPaymentId,
                        trustTransactionId,
                        null,
                        checkModel.Memo,
                        true,
                        checkModel.CheckNumber,
                        checkModel.Address,
                        mustSaveCheckObj,
                        checkModel.PlaidTransactionId,
                        checkModel.ToBePrinted,
                        payableTo
                        );
            // Returns the saved check's id from whichever branch ran.
            return checkId;
        }
    }
}
