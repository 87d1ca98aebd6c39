/*
 * Reverses payment credits, saves deposits and trust bank transfers, links related records to
 * them, and answers whether an invoice or consolidated bill charges interest. Each method works
 * through the shared _requestManager: it builds a CBObjectInfo with a CBKeyValuePairCollection of
 * field ids and string values, calls SaveObject, and then uses the returned ID to write back
 * links. SaveDeposit and SaveTrustBankTransfer both rely on SetValueForMultiple to set or clear
 * one field across many records, and on SavePlaidTransactionMatch to record a bank match.
 * MakeReversePayment mutates the payment it is given into its negated copy before saving it, so
 * callers must not reuse that object afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using Models;

namespace Domain.GalreTec
{
    public partial class BillingHelper
    {
        /// <summary>
        /// Turns the passed payment into its reversal by clearing its ids and negating every
        /// amount, saves it as a new payment credit, writes the new id into the original's
        /// PaymentCreditReversedPaymentId field, then reloads the original and re-saves its
        /// allocations. Returns the new id, or Guid.Empty if SavePaymentCredit reports an error, in
        /// which case the original is not linked or reloaded. The passed object is changed in
        /// place, including its Distributions list, which gains the distributions moved in from
        /// unallocated entries.
        /// </summary>
        public Guid MakeReversePayment(PaymentCredit payment, int billableObjectField)
        {
            // Allocation amounts are negated through this multiplier, while the other amounts in
            // this method use *= -1 directly; both give the same sign flip.
            int multiplier = -1;

            // The original id is kept before Id is cleared, because it is needed later to write
            // the reversal link and to reload the original payment.
            Guid reversedPaymentId = payment.Id;
            payment.Id = Guid.Empty;
            payment.Amount *= -1;

            // Trust account payments tied to a trust bank transfer have a non-null, non-empty
            // TrustBankTransferId; only those get their AccountId replaced with -4. Trust payments
            // without a transfer keep their account.
            if (payment.PaymentCreditTypeCategory == PaymentTypeCategories.TrustAccount)
            {
                if (payment.TrustBankTransferId != null && payment.TrustBankTransferId != Guid.Empty)
                {
                    payment.AccountId = -4;
                }
            }

            // When AccountId is -1 and the payment belongs to a deposit, the deposit's
            // DepositToAccountId is read and used as the reversal's account.
            if (payment.AccountId == -1 && payment.DepositId != Guid.Empty)
            {
                // -999 marks "not found"; AccountId changes only if the lookup returned an object
                // whose value parsed to an integer, otherwise it stays -1.
                int tempId = -999;
                ObjectListRequest tempRequest = new ObjectListRequest
                {
                    ObjectIds = new List<Guid> { payment.DepositId },
                    ObjectType = (int)CBObjectTypes.Deposit,
                    StartIndex = 1,
                    PageSize = 1,
                    Fields = new List<int> { (int)CBObjectFieldNumbers.DepositToAccountId }
                };
                ObjectListResult tempResult = _requestManager.ObjectListRequest(tempRequest);
                if (tempResult != null && !MesaUtilsBase.CollectionIsNullOrEmpty(tempResult.Objects))
                {
                    // ParseInteger returns the fallback -999 when the field is missing or not
                    // numeric, so a failed parse falls under the same "not found" case.
                    tempId = MesaUtilsBase.ParseInteger(tempResult.Objects[0].GetDataValue((int)CBObjectFieldNumbers.DepositToAccountId), tempId);
                }
                if (tempId != -999)
                {
                    payment.AccountId = tempId;
                }
            }

            //MakeReversePayment is called on Save Refund, and sometimes on Save Payment and SavePaymentCredits.
            //For those last two, the CBEvent Manager ReverseDueBack will check if payment.PaymentCreditType exists
            //and if not, Save Payment will error. This should never happen but can happen if we support new Payment
            //types from external systems and their API calls don't specify a Payment Type. Therefore, do both null and empty
            //check for PaymentCreditType.
            if (string.IsNullOrEmpty(payment.PaymentCreditType)) 
            {
                payment.PaymentCreditType = "Other";
                payment.PaymentCreditTypeCategory = PaymentTypeCategories.Office;
            }

            // Each distribution is made into a new, negated record: its allocations are loaded
            // from the server when they are not manual, their ids are cleared so they save as new
            // rows, and every amount is flipped. For example, a distribution of 100 with tax 8
            // becomes -100 with tax -8.
            foreach (PaymentCreditDistribution pcd in payment.Distributions)
            {
                if (!pcd.IsManuallyAllocated)//Refund Ids don't get loaded with allocations
                {
                    var response = _requestManager.GetPaymentDistribution(pcd.Id);
                    // This replaces any allocations already on the distribution with the server's
                    // copy for its current Id, so the Id must still be set at this point; it is
                    // cleared only after the inner loop.
                    pcd.Allocations = response.Allocations;
                }
                foreach (PaymentDistributionAllocation pda in pcd.Allocations)
                {
                    pda.Id = Guid.Empty;
                    pda.PaymentDistributionId = Guid.Empty;
                    pda.Amount = pda.Amount * multiplier;
                }
                pcd.Id = Guid.Empty;
                pcd.PaymentCreditId = Guid.Empty;
                pcd.Amount *= -1;
                // The reversal's distribution is forced to manual allocation with
                // UpdateAllocations set, the same flags set further down on the original's
                // distributions before their allocations are saved.
                pcd.IsManuallyAllocated = true;
                pcd.UpdateAllocations = true;
                // Reversal distributions are dated today, not the original distribution date.
                pcd.DistributionDate = DateTime.Today;
                pcd.IsLocked = false;
                pcd.TaxAllocation *= -1;
                pcd.InterestAllocation *= -1;
            }

            // Unallocated entries are negated and redated to today in place, even when their
            // distributions are skipped below.
            foreach (PaymentUnallocated pUp in payment.PaymentsUnallocated)
            {
                pUp.Id = null;
                pUp.Amount *= -1;
                pUp.PaymentId = Guid.Empty;
                pUp.EntryDate = DateTime.Today;

                // An entry counts as already offset when any distribution's negated amount equals
                // the amount of some distribution in the same list. For example, amounts 50 and
                // -50 match, and a single distribution of 0 also matches itself, since 0 equals
                // -0.
                bool hasOffsettingDistribution = false;
                foreach (PaymentCreditDistribution dist in pUp.Distributions)
                {
                    if (pUp.Distributions.Any(otherDist => otherDist.Amount == -1 * dist.Amount))
                    {
                        hasOffsettingDistribution = true;
                        break;
                    }
                }
                // Offset entries keep their negated amount, but none of their distributions are
                // negated or moved onto the reversal's Distributions list.
                if (hasOffsettingDistribution) continue; //Currently only happens on payment reverses

                // Distributions of entries that are not offset get the same reset and negation as
                // the payment's own distributions, and each is also appended to
                // payment.Distributions. The same object then sits in both lists, so it is saved
                // as part of the reversal.
                foreach (PaymentCreditDistribution pUnCreditDist in pUp.Distributions)
                {
                    // As above, non-manual allocations are replaced from the server using the
                    // distribution's Id, which is cleared only after this step.
                    if (!pUnCreditDist.IsManuallyAllocated)//Refund Ids don't get loaded with allocations?
                    {
                        var response = _requestManager.GetPaymentDistribution(pUnCreditDist.Id);
                        pUnCreditDist.Allocations = response.Allocations;
                    }
                    foreach (PaymentDistributionAllocation pda in pUnCreditDist.Allocations)
                    {
                        pda.Id = Guid.Empty;
                        pda.PaymentDistributionId = Guid.Empty;
                        pda.Amount = pda.Amount * multiplier;
                    }
                    pUnCreditDist.Id = Guid.Empty;
                    pUnCreditDist.PaymentCreditId = Guid.Empty;
                    pUnCreditDist.Amount *= -1;
                    pUnCreditDist.IsManuallyAllocated = true;
                    pUnCreditDist.UpdateAllocations = true;
                    pUnCreditDist.DistributionDate = DateTime.Today;
                    pUnCreditDist.IsLocked = false;
                    pUnCreditDist.TaxAllocation *= -1;
                    pUnCreditDist.InterestAllocation *= -1;
                    payment.Distributions.Add(pUnCreditDist);
                }
            }

            var error = "";
            // SavePaymentCredit reports failure through the error string rather than its return
            // value. Any non-empty text stops the method before the original is touched.
            Guid paymentCreditId = SavePaymentCredit(payment, ref error);
            if (error != "") { return Guid.Empty; }

            CBKeyValuePairCollection templateValues = new CBKeyValuePairCollection();

            CBObjectInfo objectInfo = new CBObjectInfo();
            objectInfo.ObjectType = (int)CBObjectTypes.PaymentCredit;
            // The link is written on the original payment, identified by the id saved before it
            // was cleared, with the new reversal id as the field value.
            objectInfo.ObjectId = reversedPaymentId.ToString();

            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.PaymentCreditReversedPaymentId),
                Value = paymentCreditId.ToString()
            });

            _requestManager.SaveObject(objectInfo, templateValues);
            // The original is reloaded after the link is saved. ReversalId is set only on this
            // in-memory copy, and all of its distributions are then flagged for manual allocation,
            // so the following saves work from the stored allocations.
            var updatedPayment = _requestManager.GetPayment(reversedPaymentId, billableObjectField);
            updatedPayment.ReversalId = paymentCreditId;
            foreach (var distribution in updatedPayment.Distributions)
            {
                distribution.IsManuallyAllocated = true;
                distribution.UpdateAllocations = true;
            }
            foreach (var paymentUnallocated in updatedPayment.PaymentsUnallocated)
            {
                foreach (var distribution in paymentUnallocated.Distributions)
                {
                    distribution.IsManuallyAllocated = true;
                    distribution.UpdateAllocations = true;
                }
            }
            // Allocations are re-saved only when the original has distributions, and unallocated
            // entries only when it has any. The latter also requires the payment settings to be
            // fetched first.
            if (updatedPayment.Distributions.Count > 0)
            {
                _requestManager.SavePaymentDistributionAllocations(updatedPayment.Distributions.ToArray());
            }

            if (updatedPayment.PaymentsUnallocated.Count > 0)
            {
                var settings = _requestManager.GetPaymentSettings();
                SavePaymentUnallocated(settings, updatedPayment);
            }
            return paymentCreditId;
        }

        /// <summary>
        /// An empty id does nothing. Any other id is wrapped in a one-item list and passed to the
        /// list overload.
        /// </summary>
        public void EnsurePaymentCreditsInBalance(Guid pcObjectId)
        {
            if (pcObjectId != Guid.Empty)
            {
                EnsurePaymentCreditsInBalance(new List<Guid>() { pcObjectId });
            }
        }

        /// <summary>
        /// An empty list makes no server call. The list must not be null, because Count is read
        /// before any check.
        /// </summary>
        public void EnsurePaymentCreditsInBalance(List<Guid> pcObjectIds)
        {
            if (pcObjectIds.Count > 0)
            {
                _requestManager.EnsurePaymentCreditsInBalance(pcObjectIds, null);
            }
        }

        /// <summary>
        /// Creates or updates a deposit with its to and from accounts, amount, date and reference
        /// number. After a successful save it points PaymentIds at the deposit, clears the deposit
        /// link on DeletedIds, and records the bank transaction match. Returns the saved data, or
        /// null when SaveObject returns null, in which case nothing is linked.
        /// </summary>
        public CBObjectData SaveDeposit(DespositsSaveModel deposit)
        {
            CBObjectInfo objectInfo = new CBObjectInfo();
            CBKeyValuePairCollection templateValues = new CBKeyValuePairCollection();
            int toAccountId = -999;

            // With an empty DepositId no ObjectId is set, the same new-record case that
            // SaveTrustBankTransfer tracks with isNew.
            if (deposit.DepositId != Guid.Empty)
            {
                objectInfo.ObjectId = deposit.DepositId.ToString();
            }
            objectInfo.ObjectType = (int)CBObjectTypes.Deposit;
            
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.DepositToAccountId),
                Value = deposit.ToAccountId.ToString()
            });
            toAccountId = deposit.ToAccountId;

            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.DepositFromAccountId),
                Value = deposit.FromAccountId.ToString()
            });
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.DepositAmount),
                Value = deposit.Amount.ToString()
            });
            // The date and amount are written with .NET's current-culture formatting:
            // ToShortDateString for the date and the default ToString for the decimal.
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.DepositDate),
                Value = deposit.DepositDate.ToShortDateString()
            });
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.DepositReferenceNumber),
                Value = deposit.ReferenceNumber
            });

            CBObjectData data = _requestManager.SaveObject(objectInfo, templateValues);

            if (data != null)
            {
                // The deposit model is updated with the saved ID, so a new deposit's caller sees
                // its assigned id.
                deposit.DepositId = MesaUtils.ParseGuid(data.ID);
                objectInfo.ObjectId = data.ID;
                UpdateDepositIdOnObjects(deposit.PaymentIds, data.ID);
                // Passing "" makes SetValueForMultiple clear the deposit field on these records
                // instead of writing a value.
                UpdateDepositIdOnObjects(deposit.DeletedIds, "");
                SavePlaidTransactionMatch(deposit.PlaidTransactionId, deposit.DepositId, data.ObjectType, data.Name, toAccountId);
            }

            return data;
        }

        /// <summary>
        /// Builds the view model for a trust bank transfer, always with the cash and trust IOLTA
        /// account list and the server ClosingDate. It fills the transfer fields only when the id
        /// resolves to a command task that the object list request can load. If that load fails,
        /// Success is set to false, an error message is attached and the ids are cleared. Success
        /// is not set on any other path.
        /// </summary>
        public TrustBankTransferViewModel GetTrustBankTransfer(Guid transferGuid)
        {
            TrustBankTransferViewModel model = new TrustBankTransferViewModel();
            // A transfer is a command task, the type SaveTrustBankTransfer saves it as. Any other
            // type resets the id so an empty model is returned instead of a lookup error.
            if (_requestManager.GetObjectType(transferGuid) != (int)CBObjectTypes.CommandTask)
            {
                //This means we probably opened the command record from a deleted command task,
                //or for some other reason, the transfer isn't there. We dont want cannot find object
                //results, or some other field results. This ensures an empty Command Record with
                //the command task visible to the user.
                transferGuid = Guid.Empty;
            }
            // The account list and closing date are filled even for an empty transfer, so a blank
            // form still has its dropdown and date limit.
            List<CBKeyValuePair> accounts = _requestManager.GetAccountsAsCBKeyValuePairs(new int[] { (int)AccountClassifications.Cash, (int)AccountClassifications.TrustIOLTA });
            model.AccountsList = accounts;
            model.TransferId = transferGuid;
            // A missing or empty ClosingDate setting leaves ClosingDate null instead of parsed.
            string closingDate = _requestManager.GetServerSetting("ClosingDate");
            if (!string.IsNullOrEmpty(closingDate))
            {
                model.ClosingDate = MesaUtils.ParseDate(closingDate);
            }
            else
            {
                model.ClosingDate = null;
            }
            if (transferGuid != Guid.Empty)
            {
                ObjectListRequest req = new ObjectListRequest {
                    ObjectIds = new List<Guid> { transferGuid },
                    ObjectType = (int)CBObjectTypes.CommandTask,
                    StartIndex = 1,
                    PageSize = 1,
                    Fields = new List<int> {
                        (int)CBObjectFieldNumbers.TransferOnScreenAmount,
                        (int)CBObjectFieldNumbers.TransferFromAccountId,
                        (int)CBObjectFieldNumbers.TransferToAccountId,
                        (int)CBObjectFieldNumbers.TransferDate,
                        (int)CBObjectFieldNumbers.TransferSourceAccountId,
                        (int) CBObjectFieldNumbers.TransferCommandStatement,
                        (int) CBObjectFieldNumbers.TransferReferenceNumber,
                        (int) CBObjectFieldNumbers.TransferPaymentType,
                        (int) CBObjectFieldNumbers.TransferOperatingSourceAccount,
                        (int)CBObjectFieldNumbers.ObjectDeposit,
                        (int)CBObjectFieldNumbers.TransferCheckId,
                        (int)CBObjectFieldNumbers.TransferToBePrinted
                    }
                };
                ObjectListResult res = _requestManager.ObjectListRequest(req);
                if (res != null && !MesaUtilsBase.CollectionIsNullOrEmpty(res.Objects))
                {
                    BasicObject transfer = res.Objects[0];
                    // Account ids that are missing, zero or not numeric become empty strings
                    // rather than "0", and each one is parsed twice, once for the test and once
                    // for the value. For example, a stored 12 gives "12", while a blank field
                    // gives "".
                    model.Amount = MesaUtilsBase.ParseDecimal(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferOnScreenAmount), 0);
                    model.FromAccountId = MesaUtilsBase.ParseInteger(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferFromAccountId), 0) == 0 ?
                        "" : MesaUtilsBase.ParseInteger(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferFromAccountId), 0).ToString();
                    model.ToAccountId = MesaUtilsBase.ParseInteger(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferToAccountId), 0) == 0 ?
                        "" : MesaUtilsBase.ParseInteger(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferToAccountId), 0).ToString();
                    // The stored date is parsed and reformatted with the current culture's short
                    // date pattern.
                    model.TransferDate = MesaUtilsBase.ParseDate(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferDate)).ToShortDateString();
                    model.TrustBankAccountId = MesaUtilsBase.ParseInteger(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferSourceAccountId), 0) == 0 ?
                        "" : MesaUtilsBase.ParseInteger(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferSourceAccountId), 0).ToString();
                    model.ExistingOperation = MesaUtilsBase.ParseString(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferCommandStatement));
                    model.ReferenceNumber = MesaUtilsBase.ParseString(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferReferenceNumber));
                    model.PaymentType = MesaUtilsBase.ParseString(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferPaymentType));
                    model.OperatingAccountId = MesaUtilsBase.ParseInteger(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferOperatingSourceAccount), 0) == 0 ?
                        "" : MesaUtilsBase.ParseInteger(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferOperatingSourceAccount), 0).ToString();
                    model.DepositId = MesaUtilsBase.ParseGuid(transfer.GetDataValue((int)CBObjectFieldNumbers.ObjectDeposit));
                    model.CheckId = MesaUtilsBase.ParseGuid(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferCheckId));
                    model.ToBePrinted = MesaUtilsBase.ParseBoolean(transfer.GetDataValue((int)CBObjectFieldNumbers.TransferToBePrinted), false);

                }
                else
                {
                    model.Success = false;
                    model.ErrorMessage = "Loading Error:<br />The Transfer was not found.";
                    // Clearing TransferId here also skips the transaction id lookup below, so a
                    // failed load returns no bank match.
                    model.TransferId = Guid.Empty;
                    model.DepositId = Guid.Empty;
                }
            }
            if (model.TransferId != Guid.Empty)
            {
                model.PlaidTransactionId = _requestManager.Plaid_GetTransactionIdForObject(model.TransferId);
            }
            return model;
        }

        /// <summary>
        /// Saves a trust bank transfer as a command task, links or unlinks transactions to it, and
        /// records the bank match. It then creates or updates a check when the payment type is
        /// Check with a reference number, or when the transfer already had a check. Returns the
        /// result of the first save, which may be null even when a check save follows.
        /// </summary>
        public CBObjectData SaveTrustBankTransfer(TrustBankTransferSaveModel model)
        {
            CBObjectInfo objectInfo = new CBObjectInfo();
            CBKeyValuePairCollection templateValues = new CBKeyValuePairCollection();
            bool isNew = true;
            int toAccountId = -999;

            // An empty TransferId means a new transfer. isNew only controls whether an existing
            // check id is read back from the record later on.
            if(model.TransferId != Guid.Empty)
            {
                objectInfo.ObjectId = model.TransferId.ToString();
                isNew = false;
            }
            objectInfo.ObjectType = (int)CBObjectTypes.CommandTask;

            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferToAccountId),
                Value = model.AccountId.ToString()
            });
            toAccountId = model.AccountId;

            string transferString = TrustBankTransferOperations.POT.GetEnumDescription();
            
            // The from-account is -5 when Operation equals the POT description text and -4 for
            // every other operation. These two values are set here, while the user's trust account
            // goes into TransferSourceAccountId.
            int sourceAccount = (model.Operation == transferString) ? -5 : -4;
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferFromAccountId),
                Value = sourceAccount.ToString()
            });
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferSourceAccountId),
                Value = model.TrustBankAccountId.ToString()
            });
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferLiabilityAccountId),
                Value = model.LiabilityAccountId.ToString()
            });
            // The operating source account is written only for PTO operations that have an
            // OperatingAccountId, so other operations leave any stored value unchanged.
            if(model.Operation == TrustBankTransferOperations.PTO.ToString() && model.OperatingAccountId != null)
            {
                templateValues.Add(new CBKeyValuePair
                {
                    Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferOperatingSourceAccount),
                    Value = model.OperatingAccountId.ToString()
                });
            }
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferReferenceNumber),
                Value = model.ReferenceNumber
            });
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferPaymentType),
                Value = model.PaymentType
            });
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferCommandStatement),
                Value = model.Operation
            });
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferOnScreenAmount),
                Value = model.Amount.ToString()
            });
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferDate),
                Value = model.TransferDate.ToShortDateString()
            });
            // Only Check payments can keep ToBePrinted, and the model itself is changed, so the
            // check saved below sees the same false value.
            if (model.PaymentType != "Check")
            {
                model.ToBePrinted = false;
            }
            templateValues.Add(new CBKeyValuePair
            {
                Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferToBePrinted),
                Value = model.ToBePrinted.ToString()
            });

            CBObjectData transferResult = _requestManager.SaveObject(objectInfo, templateValues);
            // When the save returns null, the id passed in is used, which stays Guid.Empty for a
            // new transfer. The linking and matching steps are then skipped.
            Guid transferId = transferResult != null ? MesaUtils.ParseGuid(transferResult.ID) : model.TransferId;
            if (transferResult != null)
            {
                // ObjectId is set to the saved id so the later TransferCheckId save targets this
                // transfer, including a newly created one.
                objectInfo.ObjectId = transferResult.ID;
                SetValueForMultiple(model.TransactionIds, (int)CBObjectTypes.Transaction, (int)CBObjectFieldNumbers.ObjectCommandTask, transferResult.ID);
                // Transactions removed from the transfer have their command task field cleared,
                // because the value is an empty string.
                SetValueForMultiple(model.DeletedIds, (int)CBObjectTypes.Transaction, (int)CBObjectFieldNumbers.ObjectCommandTask, "");
                SavePlaidTransactionMatch(model.PlaidTransactionId, transferId, 72, transferResult.Name, toAccountId);
            }

            Guid checkId = Guid.Empty;
            // For an existing transfer, its stored check id is read first, so an already-linked
            // check is updated instead of duplicated, and it also forces the check branch below.
            if (!isNew)
            {
                checkId = MesaUtils.ParseGuid(_requestManager.GetFieldValue(transferId, (int)CBObjectTypes.CommandTask, (int)CBObjectFieldNumbers.TransferCheckId));
            }
            //Should we save a check?
            if ((model.PaymentType == MesaUtils.GetEnumDescription(BillingPaymentTypes.Check) && !string.IsNullOrEmpty(model.ReferenceNumber))
                || checkId != Guid.Empty)
            {
                //We need an account for the accounting account to use
                int accountId = 0;
                // The check's account comes from the operating account for PTO or the trust bank
                // account for POT. Both tests compare against ToString here, while the
                // from-account choice above compares against the POT description.
                if(model.Operation == TrustBankTransferOperations.PTO.ToString() && model.OperatingAccountId != null)
                {
                    accountId = (int)model.OperatingAccountId;
                }
                if (model.Operation == TrustBankTransferOperations.POT.ToString())
                {
                    accountId = model.TrustBankAccountId;
                }

                string firmNameForChecks = _requestManager.GetServerSetting("FirmNameForTrustChecks");

                // If neither operation matched, accountId stays 0 and no check is saved. Any
                // existing checkId is still written back below unchanged.
                if (accountId != 0)
                {
                    string error = "";
                    // SaveCheck is given the existing checkId, which is Guid.Empty for a first
                    // check, and its returned id replaces it.
                    checkId = SaveCheck(checkId, model.TransferDate.ToShortDateString(), accountId, model.Amount, null, null, transferId, null, null, null, 
                        error, true, model.ReferenceNumber, "", false, "", model.ToBePrinted, firmNameForChecks);
                }
            }
            // The collection is cleared so the second save writes only TransferCheckId and does
            // not resend the transfer fields.
            if (checkId != Guid.Empty)
            {
                templateValues.Clear();
                templateValues.Add(new CBKeyValuePair
                {
                    Key = MesaUtils.GetFieldId(objectInfo.ObjectType, (int)CBObjectFieldNumbers.TransferCheckId),
                    Value = checkId.ToString()
                });
                _requestManager.SaveObject(objectInfo, templateValues);
            }
            return transferResult;
        }

        /// <summary>
        /// Sorts ids by the object type the server reports for each one, one lookup per id, and
        /// sets updateValue on the deposit field that matches each type. Payments, transfers and
        /// transactions are updated in bulk. Ids whose type lookup returns 0 are treated as journal
        /// entry lines and updated one at a time. Ids of any other type are ignored.
        /// </summary>
        private void UpdateDepositIdOnObjects(List<Guid> idsToUpdate, string updateValue)
        {
            List<Guid> payments = new List<Guid>();
            List<Guid> transfers = new List<Guid>();
            List<Guid> transactions = new List<Guid>();
            List<Guid> jeLines = new List<Guid>();

            foreach (Guid id in idsToUpdate)
            {
                int type = _requestManager.GetObjectType(id);
                if (type == (int)CBObjectTypes.CommandTask)
                {
                    transfers.Add(id);
                }
                else if (type == (int)CBObjectTypes.Transaction)
                {
                    transactions.Add(id);
                }
                else if (type == (int)CBObjectTypes.PaymentCredit)
                {
                    payments.Add(id);
                }
                else if (type == 0)
                {
                    jeLines.Add(id);
                }
            }
            SetValueForMultiple(payments, (int)CBObjectTypes.PaymentCredit, (int)CBObjectFieldNumbers.PaymentDepositId, updateValue);
            SetValueForMultiple(transfers, (int)CBObjectTypes.CommandTask, (int)CBObjectFieldNumbers.ObjectDeposit, updateValue);
            SetValueForMultiple(transactions, (int)CBObjectTypes.Transaction, (int)CBObjectFieldNumbers.TransactionDeposit, updateValue);
            if (jeLines.Count > 0)
            {
                foreach (Guid jeLineId in jeLines)
                {
                    // Journal entry lines go through their own call per id rather than the bulk
                    // field replace used for the other three types.
                    _requestManager.SetJournalEntryLineItemDepositId(jeLineId, updateValue);
                }
            }
        }


        /// <summary>
        /// Writes one string value into one field of every listed object through a temporary
        /// uploaded result set, which is removed afterward. A null or empty list makes no calls. A
        /// null or empty updateValue clears the field instead of writing a value.
        /// </summary>
        public void SetValueForMultiple(List<Guid> objectIds, int objectType, int fieldToChange, string updateValue)
        {
            if (objectIds != null && objectIds.Count > 0)
            {
                bool clearField = string.IsNullOrEmpty(updateValue);
                Guid resultId = _requestManager.UploadResultSet(objectIds);
                _requestManager.ReplaceMultipleFields(resultId, objectIds.Count, objectType, 0, fieldToChange, updateValue, "", clearField);
                _requestManager.ClearResultSet(resultId);
            }
        }

        /// <summary>
        /// For an invoice, returns true at once if interest has already been charged. Otherwise it
        /// reads ChargeInterest for the invoice's billable lookup or, failing that, its bill-to
        /// lookup. For a consolidated bill, it returns true as soon as any of its invoices would.
        /// Every other object type gives false.
        /// </summary>
        public bool InvoiceChargesInterest(Guid invoiceId, int objectType = (int)CBObjectTypes.Invoice)
        {
            Guid billableObjectId = Guid.Empty;
            bool chargeInterest = false;
            if (objectType == (int)CBObjectTypes.Invoice)
            {
                if (MesaUtilsBase.ParseDecimal(_requestManager.GetFieldValue(invoiceId, objectType, (int)CBObjectFieldNumbers.InvoiceInterestAmount), 0) > 0)
                {
                    return true; //Interest has been charged on this
                }
                //Get the Invoice Billable Lookup, or failing that, the BillTo Lookup
                int billableLookupFieldId = MesaUtilsBase.ParseInteger(_requestManager.GetServerSetting("InvoiceBillableLookup"), -1);
                int billingLookupFieldId = MesaUtilsBase.ParseInteger(_requestManager.GetServerSetting("Invoice_BillToCompanyField"), -1);
                var lookup = _requestManager.GetLookupValue(invoiceId, billableLookupFieldId);

                if (lookup != null && lookup.GuidId != Guid.Empty)
                {
                    billableObjectId = lookup.GuidId;
                }
                else
                {
                    var billToLookup = _requestManager.GetLookupValue(invoiceId, billingLookupFieldId);
                    if (billToLookup != null && billToLookup.GuidId != Guid.Empty)
                    {
                        billableObjectId = billToLookup.GuidId;
                    }
                }

                
                // When neither lookup resolves, billableObjectId is still Guid.Empty when the
                // setting is read. A missing or unparsable value counts as false.
                return MesaUtilsBase.ParseBoolean(_requestManager.GetObjectThenSystemSetting(billableObjectId, "Interest", "ChargeInterest"), false);
            }
            if (objectType == (int)CBObjectTypes.ConsolidatedBill)
            {
                // Each invoice is checked through the invoice branch, since the recursive call
                // uses the default objectType. A consolidated bill with no invoices returns false.
                var invoiceIds = GetInvoiceIdsFromConsolidatedBillId(invoiceId.ToString());
                foreach (var id in invoiceIds)
                {
                    chargeInterest = InvoiceChargesInterest(id);
                    if (chargeInterest)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns only the InvoiceId of each invoice on the consolidated bill, in the order the
        /// lookup returns them.
        /// </summary>
        public List<Guid> GetInvoiceIdsFromConsolidatedBillId(string consolidatedBillId)
        {
            return GetInvoicesOnConsolidatedBill(consolidatedBillId).Select(x => x.InvoiceId).ToList();
        }
        
        /// <summary>
        /// Passes the consolidated bill id string straight to the request manager and returns its
        /// list unchanged.
        /// </summary>
        public List<Invoice> GetInvoicesOnConsolidatedBill(string consolidatedBillId)
        {
            return _requestManager.Get_GetInvoicesByConsolidatedBill(consolidatedBillId);
        }
    }
}
