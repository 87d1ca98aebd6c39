/*
 * Validates and saves a payment or credit memo together with its trust transaction, distributions
 * and unallocated entries. SavePaymentCredit runs checks first; any failure sets errorMsg and
 * returns Guid.Empty before anything is written. It then builds one key/value collection of field
 * ids and values for either a BillingPayment or a BillingCreditMemo object. A new record is saved
 * early so its generated id can be linked from the trust transaction and the distributions. The
 * main record is saved again near the end, and a Plaid match and a balance check follow for
 * qualifying payments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using Models;
using Newtonsoft.Json;
using static MesaUtilities.MesaUtilsBase;

namespace Domain.GalreTec
{
    public partial class BillingHelper
    {
        /// <summary>
        /// Returns the saved object's id, or Guid.Empty when validation fails or a new record's
        /// first save returns nothing. errorMsg is passed by ref and only assigned on validation
        /// failures. A caller that passes in a non-empty string therefore also gets Guid.Empty
        /// back.
        /// </summary>
        public Guid SavePaymentCredit(PaymentCredit pcObject, ref string errorMsg)
        {
            // Stays true unless an existing Id is supplied. It decides whether the record is saved
            // before its dependents, whether reversal links are written, and whether the
            // restricted update near the end applies.
            var isNewRecord = true;
            var settings = _requestManager.GetPaymentSettings();
            var fieldsAndValues = new CBKeyValuePairCollection();
            var cbInfo = new CBObjectInfo();
            var clientFieldId = 0;
            // Sentinel -999 meaning no account. It is replaced only when a non-credit payment
            // carries an AccountId other than -999, and it is later passed to
            // SavePlaidTransactionMatch.
            var accountId = -999;
            // Only distributions that are not manually allocated go through the auto-allocation
            // check. The full Distributions list is still saved later.
            var distributions =
                pcObject.Distributions.Where(d => !d.IsManuallyAllocated).ToArray();

            // A missing type is accepted only when AppliedCreditPrePaidAmount is non-zero and
            // Amount is zero or negative. For example, Amount 0 with AppliedCreditPrePaidAmount 50
            // passes, while Amount 10 with no type fails.
            if (string.IsNullOrEmpty(pcObject.PaymentCreditType) && (pcObject.AppliedCreditPrePaidAmount == 0 || pcObject.Amount > 0))
            {
                errorMsg = "Type not provided.";
            }
            else if (!distributions.CollectionIsNullOrEmpty() && !_requestManager.ValidateAutoAllocations(distributions))
            {
                errorMsg = "Unable to save payment. Torlaro is unable to fully allocate the amount of this payment. Click the edit button on your payment distribution line items to view and correct your allocations.";
            }
            else if (pcObject.PaymentCreditTypeCategory == PaymentTypeCategories.TrustAccount && _requestManager.GetAccountingEnabled())
            {
                // First throws if the lookup returns no trust account for TrustAccountId.
                var trustAccount = _requestManager.GetTrustAccounts(Guid.Empty, trustId: pcObject.TrustAccountId).First();

                // accountId has not been reassigned yet and still holds -999. This test therefore
                // compares the bank account id (for non-retainer accounts only) and the liability
                // account id against -999.
                if (((trustAccount.BankAccountID == accountId) && trustAccount.IsRetainer == false) || trustAccount.LiabilityAccountID == accountId)
                {
                    errorMsg = "Unable to save payment. The <b>Trust Account</b> specified does not have at least one of its accounts set.";
                }

                else if (trustAccount.IsRetainer == false)
                {
                    var trustBankAccount = _requestManager.GetAccountFullDetails(trustAccount.BankAccountID);

                    // Compares the payment amount with the bank balance. With a balance of 100, an
                    // amount of 150 fails and 100 passes. A negative amount never triggers this
                    // error.
                    if (pcObject.Amount > trustBankAccount.Balance)
                    {
                        errorMsg = "Unable to save payment. The <b>Trust Account</b>'s bank account would be overdrawn by this payment.";
                    }
                }
            }

            // Single exit for every validation failure, so nothing has been saved or deleted
            // before this point.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                return Guid.Empty;
            }

            // IsCredit selects both the object type and the client link field. The client field
            // enum also depends on whether the client object type in settings is ContactBilling.
            if (!pcObject.IsCredit)
            {
                cbInfo.ObjectType = (int)CBObjectType.BillingPayment;
                clientFieldId = settings.ClientObjectType == (int) CBObjectType.ContactBilling
                    ? (int) CBContactBillingField.BillingPayment_LinkedClient
                    : (int) CBClientBillingField.BillingPayment_ClientLink;

            }
            else
            {
                cbInfo.ObjectType = (int)CBObjectType.BillingCreditMemo;

                clientFieldId = settings.ClientObjectType == (int)CBObjectType.ContactBilling
                    ? (int)CBContactBillingField.BillingCreditMemo_LinkedClient
                    : (int)CBClientBillingField.BillingCreditMemo_ClientLink;
            }

            // A supplied Id marks an update, so the later SaveObject calls target the existing
            // object.
            if (pcObject.Id != Guid.Empty)
            {
                cbInfo.ObjectId = pcObject.Id.ToString();
                isNewRecord = false;

                // Delete Objects
                if (pcObject.ToBeDeleted != null)
                {
                    // Each id in ToBeDeleted is deleted right away, before any field is saved. The
                    // deletions stand even if a later step fails.
                    foreach (Guid filedoc in pcObject.ToBeDeleted)
                    {
                        _requestManager.DeleteObject(filedoc);
                    }
                }
            }

            // The client link is written only when clients are enabled in settings and a client
            // was given.
            if (settings.ClientEnabled && pcObject.ClientId != Guid.Empty)
            {
                fieldsAndValues.Add(new CBKeyValuePair
                {
                    Key = GetFieldId(settings.ClientObjectType, clientFieldId),
                    Value = pcObject.ClientId.ToString()
                });
            }


            // The account link is written only for payments. Credit memos never set accountId.
            if (!pcObject.IsCredit && pcObject.AccountId != -999)
            {
                fieldsAndValues.Add(new CBKeyValuePair
                {
                    Key = GetFieldId(cbInfo.ObjectType,
                        (int) CBBillingPaymentField.BillingPayment_AccountLink),
                    Value = pcObject.AccountId.ToString()
                });

                accountId = pcObject.AccountId;
            }

            // A non-empty ReversalId also suppresses distribution saving and the balance check
            // below, and restricts updates of existing records.
            if (pcObject.ReversalId != Guid.Empty)
            {
                fieldsAndValues.Add(new CBKeyValuePair
                {
                    Key =
                        GetFieldId(cbInfo.ObjectType,
                            (int) CBBillingPaymentField.BillingPayment_ReversalLink),
                    Value = pcObject.ReversalId.ToString()
                });
            }

            //Billable Client 1/29/14 
            if (settings.BillableObjectEnabled && pcObject.BillableObjectId != Guid.Empty)
            {
                // Payments and credit memos use separate billable link field ids taken from
                // settings.
                var billableFieldId = pcObject.IsCredit
                    ? settings.CreditBillableObjectFieldId
                    : settings.BillableObjectFieldId;

                fieldsAndValues.Add(new CBKeyValuePair
                {
                    Key =
                        GetFieldId(cbInfo.ObjectType,
                            billableFieldId),
                    Value = pcObject.BillableObjectId.ToString()
                });

                // With no client given, the client is read from the billable object's configured
                // client field. It is written under the same client key as above. This path is not
                // gated by settings.ClientEnabled.
                if (pcObject.ClientId == Guid.Empty)
                {
                    var clientField = _settings.MainSettings.BillableObjectClientField;
                    var clientId = string.Empty;

                    var objectListRequest = new ObjectListRequest
                    {
                        ObjectIds = new List<Guid> { pcObject.BillableObjectId },
                        ObjectType = settings.BillableObjectType,
                        Fields = new List<int> { clientField }
                    };

                    var objectResult = _requestManager.ObjectListRequest(objectListRequest);

                    // Only the first returned object is used. An empty or null result leaves
                    // clientId empty, and no client link is added.
                    if (objectResult != null && objectResult.Objects.Count > 0)
                    {
                        clientId =
                            MesaUtilsBase.ParseString(objectResult.Objects[0].GetDataValue(clientField));
                    }

                    if (!string.IsNullOrEmpty(clientId))
                    {
                        fieldsAndValues.Add(new CBKeyValuePair
                        {
                            Key = GetFieldId(settings.ClientObjectType, clientFieldId),
                            Value = clientId
                        });
                    }
                }
            }
            //End Billable Client 

            var dtReceivedFieldId = pcObject.IsCredit
                ? (int) CBBillingCreditMemoField.BillingCreditMemo_CreditDateReceived
                : (int) CBBillingPaymentField.BillingPayment_DateReceived;

            // Date, amount, type, reference number and notes are always added for both kinds, with
            // empty strings in place of null or empty text. The restricted update below relies on
            // notes and reference number being present.
            fieldsAndValues.Add(new CBKeyValuePair
            {
                Key = GetFieldId(cbInfo.ObjectType, dtReceivedFieldId),
                Value = pcObject.DateReceived.ToIsoString()
            });
            var amountFieldId = pcObject.IsCredit
                ? (int)CBBillingCreditMemoField.BillingCreditMemo_Amount
                : (int)CBBillingPaymentField.BillingPayment_Amount;

            fieldsAndValues.Add(new CBKeyValuePair
            {
                Key = GetFieldId(cbInfo.ObjectType, amountFieldId),
                Value = (pcObject.Amount).ToString()
            });

            var paymentTypeFieldId = pcObject.IsCredit
                ? (int)CBBillingCreditMemoField.BillingCreditMemo_CreditMemoType
                : (int)CBBillingPaymentField.BillingPayment_PaymentType;

            fieldsAndValues.Add(new CBKeyValuePair
            {
                Key = GetFieldId(cbInfo.ObjectType, paymentTypeFieldId),
                Value = string.IsNullOrEmpty(pcObject.PaymentCreditType)
                    ? string.Empty
                    : pcObject.PaymentCreditType.ToString()
            });

            var refNumFieldId = pcObject.IsCredit
                ? (int)CBBillingCreditMemoField.BillingCreditMemo_ReferenceNumber
                : (int)CBBillingPaymentField.BillingPayment_ReferenceNumber;

            fieldsAndValues.Add(new CBKeyValuePair
            {
                Key = GetFieldId(cbInfo.ObjectType, refNumFieldId),
                Value = string.IsNullOrEmpty(pcObject.ReferenceNumber)
                    ? string.Empty
                    : pcObject.ReferenceNumber.ToString()
            });

            var notesFieldId = pcObject.IsCredit
                ? (int)CBBillingCreditMemoField.BillingCreditMemo_Notes
                : (int)CBBillingPaymentField.BillingPayment_Notes;

            fieldsAndValues.Add(new CBKeyValuePair
            {
                Key = GetFieldId(cbInfo.ObjectType, notesFieldId),
                Value = string.IsNullOrEmpty(pcObject.Notes)
                    ? string.Empty
                    : pcObject.Notes
            });

            // Holds the last save of the main record. Its Name is passed to the Plaid match.
            CBObjectData updatedPcDataResult = null;
            if (isNewRecord)
            {
                // A new record is saved once with all fields so an id exists before the trust
                // transaction and distributions reference it. If SaveObject returns null, Id stays
                // Guid.Empty and all later work is skipped.
                var pcData = _requestManager.SaveObject(cbInfo, fieldsAndValues);

                if (pcData != null)
                {
                    pcObject.Id = new Guid(pcData.ID);
                    cbInfo.ObjectId = pcObject.Id.ToString();
                }
            }

            // Every dependent step needs the record id, so nothing below runs without it.
            if (pcObject.Id != Guid.Empty)
            {
                // Trust transaction handling applies only to payments with a type. Credit memos
                // skip it.
                if (!pcObject.IsCredit && !string.IsNullOrEmpty(pcObject.PaymentCreditType))
                {
                    if (pcObject.PaymentCreditTypeCategory == PaymentTypeCategories.TrustAccount)
                    {
                        // A negative amount is a release from trust and a positive one a receipt.
                        // Amount -40 gives releaseFrom 40, releaseTo 0 and GivenBackToClient.
                        // Amount 40 gives releaseFrom 0, releaseTo 40 and ReceivedFromClient.
                        var releaseFromAmount = pcObject.Amount < 0 ? -1 * pcObject.Amount : 0;
                        var releaseToAmount = pcObject.Amount < 0 ? 0 : pcObject.Amount;
                        var description = pcObject.Amount < 0
                            ? MesaUtilsBase.GetEnumDescription(TrustTransactionTypes.GivenBackToClient)
                            : MesaUtilsBase.GetEnumDescription(TrustTransactionTypes.ReceivedFromClient);

                        var originalTransactionId = Guid.Empty;
                        // For a new negative payment, the existing TransactionId is kept as the
                        // original and cleared. SaveTransaction then creates a new transaction
                        // instead of updating the original one.
                        if (pcObject.Amount < 0 && isNewRecord)
                        {
                            originalTransactionId = pcObject.TransactionId;
                            pcObject.TransactionId = Guid.Empty;
                        }

                        CBObjectData trustData = null;

                        // Retainer accounts pass 0 and the full signed Amount, along with the
                        // liability account id and a trailing true. Non-retainer accounts pass the
                        // split release amounts computed above.
                        if (pcObject.IsRetainerAccount)
                        {
                            trustData = SaveTransaction(
                            pcObject.TransactionId, description,
                            pcObject.BillableObjectId, null,
                            pcObject.DateReceived,
                                0,
                                pcObject.Amount,
                                pcObject.PaymentCreditType,
                            null,
                            pcObject.Notes, string.Empty,
                            pcObject.Id, null,
                            pcObject.TrustAccountId.ToString(), null,
                            pcObject.LiabilityAccountId,
                            string.Empty, null, true);
                        }
                        else
                        {
                            trustData = SaveTransaction(
                            pcObject.TransactionId, description,
                            pcObject.BillableObjectId, null,
                            pcObject.DateReceived,
                            releaseFromAmount,
                            releaseToAmount,
                            pcObject.PaymentCreditType,
                            null,
                            pcObject.Notes, string.Empty,
                            pcObject.Id, null,
                            pcObject.TrustAccountId.ToString(), null,
                            null,
                            string.Empty,
                            null);
                        }

                        if (pcObject.Amount < 0 && isNewRecord)
                        {
                            // Marks the original trust transaction with a linked-reversal field
                            // that points at the newly created transaction.
                            _requestManager.SaveObject(originalTransactionId,
                                (int) CBObjectType.TrustTransaction,
                                new[]
                                {
                                new CBKeyValuePair(GetFieldId((int) CBObjectType.TrustTransaction,
                                        (int) CBTrustTransactionField.TrsnactionLinkedField_LinkedReversal),
                                    trustData.ID)
                                });
                        }

                        // When no transaction was linked before, or it was cleared for a reversal,
                        // the new transaction id is stored on the payment through a separate save.
                        if (pcObject.TransactionId == Guid.Empty)
                        {
                            pcObject.TransactionId = new Guid(trustData.ID);
                            _requestManager.SaveObject(pcObject.Id, cbInfo.ObjectType, new []
                            {
                                new CBKeyValuePair(GetFieldId((int) CBObjectType.BillingPayment,
                                        (int) CBBillingPaymentField.BillingPayment_TrustTransactionId),
                                        pcObject.TransactionId.ToString())
                            });
                        }
                    }
                    // If it is pre-paid and unapplied only save to BillingPayment
                    else
                    {
                        // A payment in any other category drops a previously linked trust
                        // transaction, so only the BillingPayment record remains.
                        if (pcObject.TransactionId != Guid.Empty)
                        {
                            _requestManager.DeleteObject(pcObject.TransactionId);
                        }
                    }
                }

                // Distributions and unallocated entries are saved only for non-reversal records
                // that are not past the closing date.
                if (pcObject.ReversalId == Guid.Empty && !pcObject.IsPastClosingDate)
                {
                    // Auto-Apply to invoice
                    if (pcObject.Distributions.Count > 0)
                    {
                        foreach (var distribution in pcObject.Distributions)
                        {
                            // Locked distributions are not rewritten here, but they are still
                            // passed to SavePaymentDistributionAllocations below.
                            if (distribution.IsLocked == false)
                            {
                                var distributionFieldsAndValues = new CBKeyValuePairCollection();
                                var distributionCbInfo = new CBObjectInfo();
                                // A distribution with an empty Id gets no ObjectId, so SaveObject
                                // creates it.
                                var isNewDistribution = distribution.Id == Guid.Empty;

                                if (distribution.IsCredit == false)
                                {
                                    distributionCbInfo.ObjectType = (int) CBObjectType.BillingPaymentDistribution;
                                }
                                else
                                {
                                    distributionCbInfo.ObjectType = (int) CBObjectType.BillingCreditMemoDistribution;
                                }

                                if (isNewDistribution == false)
                                {
                                    distributionCbInfo.ObjectId = distribution.Id.ToString();
                                }

                                var pyFieldId = distribution.IsCredit
                                    ? (int) CBBillingCreditMemoDistributionField.BillingCreditMemoDistribution_Credit
                                    : (int) CBBillingPaymentDistributionField.BillingPaymentDistribution_Payment;

                                distributionFieldsAndValues.Add(new CBKeyValuePair
                                {
                                    Key = GetFieldId(distributionCbInfo.ObjectType, pyFieldId),
                                    Value = pcObject.Id.ToString()
                                });

                                var invoiceIdFieldId = distribution.IsCredit
                                    ? (int)CBBillingCreditMemoDistributionField.BillingCreditMemoDistribution_LinkedInvoice
                                    : (int)CBBillingPaymentDistributionField.BillingPaymentDistribution_LinkedInvoice;

                                distributionFieldsAndValues.Add(new CBKeyValuePair
                                {
                                    Key = GetFieldId(distributionCbInfo.ObjectType, invoiceIdFieldId),
                                    Value = distribution.InvoiceId.ToString()
                                });

                                var amountInvoiceFieldId = distribution.IsCredit
                                    ? (int)CBBillingCreditMemoDistributionField.BillingCreditMemoDistribution_Amount
                                    : (int)CBBillingPaymentDistributionField.BillingPaymentDistribution_Amount;

                                distributionFieldsAndValues.Add(new CBKeyValuePair
                                {
                                    Key = GetFieldId(distributionCbInfo.ObjectType, amountInvoiceFieldId),
                                    Value = distribution.Amount.ToString()
                                });

                                // The payment distribution date is not locked - set it to the Payment Creidt Date
                                if (!distribution.PaymentDistributionDateIsLocked)
                                {
                                    var dateAppliedFieldId = distribution.IsCredit
                                        ? (int)CBBillingCreditMemoDistributionField.BillingCreditMemoDistribution_DateApplied
                                        : (int)CBBillingPaymentDistributionField.BillingPaymentDistribution_DateApplied;

                                    distributionFieldsAndValues.Add(new CBKeyValuePair
                                    {
                                        Key = GetFieldId(distributionCbInfo.ObjectType, dateAppliedFieldId),
                                        Value = pcObject.DateReceived.ToIsoString()
                                    });
                                }

                                // Despite its name, this value is the distribution's BillableId
                                // when that is set and non-empty, and otherwise the payment's
                                // BillableObjectId. A null BillableId gives Guid.Empty through
                                // GetValueOrDefault and falls back to the payment's value.
                                var clientId = distribution.BillableId.GetValueOrDefault() != Guid.Empty
                                    ? distribution.BillableId.Value
                                    : pcObject.BillableObjectId;
                                var distributionClientFieldId = distribution.IsCredit ? (int) CBBillingCreditMemoDistributionField.BillingCreditMemoDistribution_LinkedClient : (int) CBBillingPaymentDistributionField.BillingPaymentDistribution_LinkedClient;

                                distributionFieldsAndValues.Add(new CBKeyValuePair
                                {
                                    Key = GetFieldId(distributionCbInfo.ObjectType, distributionClientFieldId),
                                    Value = clientId.ToString()
                                });

                                // This pair is sent with a literal key rather than a field id
                                // produced by GetFieldId.
                                distributionFieldsAndValues.Add(new CBKeyValuePair
                                {
                                    Key = "SkipAutoAllocation",
                                    Value = "True"
                                });

                                CBObjectData distributionData = _requestManager.SaveObject(distributionCbInfo, distributionFieldsAndValues);

                                // Writes the saved id back so the allocation call below sees ids
                                // for newly created distributions.
                                distribution.Id = distributionData.ID.ParseGuid();

                                // The unallocated link is set only when the distribution carries a
                                // PaymentUnallocatedId.
                                if (distribution.PaymentUnallocatedId != null)
                                {
                                    _requestManager.SetUnallocatedIdForBillingPaymentDistribution(distribution.Id,
                                        distribution.PaymentUnallocatedId.Value);
                                }
                            }
                        }

                        // Receives the whole Distributions list, including locked and manually
                        // allocated entries, after all unlocked ones have ids.
                        _requestManager.SavePaymentDistributionAllocations(pcObject.Distributions.ToArray());
                    }

                    // Deletions of unallocated entries run before the current unallocated entries
                    // are saved.
                    if (pcObject.PaymentsUnallocatedDeletedIds != null && pcObject.PaymentsUnallocatedDeletedIds.Count() > 0)
                    {
                        foreach (int unallocatedId in pcObject.PaymentsUnallocatedDeletedIds)
                        {
                            _requestManager.DeletePaymentUnallocated(unallocatedId);
                        }
                    }

                    // Only called when the payment has unallocated entries.
                    if (pcObject.PaymentsUnallocated.Count > 0)
                    {
                        SavePaymentUnallocated(settings, pcObject);
                    }
                }

                // An existing record that is reconciled, deposited, tied to a trust bank transfer,
                // a reversal, past the closing date, negative, negative in prepaid total, or a
                // posted trust transaction gets only notes and reference number updated. For
                // example, a deposited payment with an edited amount keeps its stored amount, but
                // its notes change.
                if (!isNewRecord)
                {
                    if (pcObject.IsReconciled || pcObject.IsDeposited || (pcObject.TrustBankTransferId != null && pcObject.TrustBankTransferId != Guid.Empty) || (pcObject.ReversalId != Guid.Empty) || (pcObject.IsPastClosingDate) || (pcObject.Amount < 0) ||
                        (pcObject.TotalPrepaidAmount < 0) || (pcObject.IsTrustAccount && pcObject.TransactionPosted))
                    {
                        // FirstOrDefault picks the single notes pair and reference pair that were
                        // added above.
                        var filteredFields = new CBKeyValuePairCollection()
                        {
                            fieldsAndValues.Where(x => x.Key == GetFieldId(cbInfo.ObjectType, notesFieldId)).FirstOrDefault(),
                            fieldsAndValues.Where(x => x.Key == GetFieldId(cbInfo.ObjectType, refNumFieldId)).FirstOrDefault()
                        };

                        updatedPcDataResult = _requestManager.SaveObject(cbInfo, filteredFields);
                    }
                    else
                    {
                        updatedPcDataResult = _requestManager.SaveObject(cbInfo, fieldsAndValues);
                    }
                }
                else
                {
                    // A new record is saved a second time with the same fields after its
                    // dependents exist.
                    updatedPcDataResult = _requestManager.SaveObject(cbInfo, fieldsAndValues);
                }

                //Save the plaid link
                if (cbInfo.ObjectType == (int) CBObjectType.BillingPayment)
                {
                    SavePlaidTransactionMatch(pcObject.PlaidTransactionId, pcObject.Id, cbInfo.ObjectType,
                        updatedPcDataResult.Name, accountId);
                }

                // The balance check runs only for non-reversal records that are not past the
                // closing date and have non-negative amount and prepaid total.
                if (pcObject.ReversalId == Guid.Empty && !pcObject.IsPastClosingDate && pcObject.Amount >= 0 && pcObject.TotalPrepaidAmount >= 0)
                {
                    EnsurePaymentCreditsInBalance(pcObject.Id);
                }
            }

            // This is Guid.Empty when a new record's first save returned nothing.
            return pcObject.Id;
        }
    }
}
