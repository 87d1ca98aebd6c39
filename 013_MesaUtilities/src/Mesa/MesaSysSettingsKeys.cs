/*
 * Defines a closed set of system-setting key names as typed objects rather than bare strings. Each
 * static instance is built during type initialization, and the private constructor records it in a
 * shared dictionary keyed by its string. The explicit string cast searches that dictionary.
 * ToString, inherited from StringEnum, returns the same string, so a key converts to text and back
 * to the very same instance. Equals is not overridden anywhere in the chain, so instances compare
 * by reference; this works because each string maps to exactly one object.
 */
using System;
using System.Collections.Generic;

namespace Mesa
{
    public sealed class MesaSysSettingsKeys : StringEnum
    {
        /// <summary>
        /// Only the static properties below call this, so the set of keys is fixed at type
        /// initialization. Dictionary.Add throws on a duplicate string, which fails the whole
        /// type's initialization, so each string must be unique within this class.
        /// </summary>
        private MesaSysSettingsKeys(string value)
            : base(value)
        {
            InstanceDictionary.Add(value, this);
        }

        /// <summary>
        /// Must stay above the instances: static initializers run in textual order, and if this
        /// came after them it would still be null when the first constructor calls Add. It holds
        /// only this class's keys, so the same string may also appear in the other key classes
        /// without conflict.
        /// </summary>
        static Dictionary<string, MesaSysSettingsKeys> InstanceDictionary { get; } = new Dictionary<string, MesaSysSettingsKeys>();

        /// <summary>
        /// Lookup is exact and case-sensitive, using the default string comparer. A string with no
        /// matching key throws InvalidCastException, and a null string makes TryGetValue throw
        /// ArgumentNullException. Reading the dictionary first runs type initialization, so every
        /// key below is registered before any lookup.
        /// </summary>
        public static explicit operator MesaSysSettingsKeys(string value)
        {
            if (InstanceDictionary.TryGetValue(value, out MesaSysSettingsKeys type))
            {
                return type;
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        #region Instances

        /// <summary>
        /// In every entry here the property name and its string are identical. The string, not the
        /// name, is what the cast matches and ToString returns, so editing a string changes the key
        /// that stored settings must carry.
        /// </summary>
        public static MesaSysSettingsKeys IncludeOnlineBanking { get; } = new MesaSysSettingsKeys("IncludeOnlineBanking");
        /// <summary>
        /// Distinct from CB_NumDaysOnUpdate further down; the prefix is part of the key string, so
        /// both register separately.
        /// </summary>
        public static MesaSysSettingsKeys NumDaysOnUpdate { get; } = new MesaSysSettingsKeys("NumDaysOnUpdate");
        public static MesaSysSettingsKeys DefaultBillingRate { get; } = new MesaSysSettingsKeys("DefaultBillingRate");
        public static MesaSysSettingsKeys UsePrebills { get; } = new MesaSysSettingsKeys("UsePrebills");
        public static MesaSysSettingsKeys CandidateFields_ObjectType { get; } = new MesaSysSettingsKeys("CandidateFields_ObjectType");
        public static MesaSysSettingsKeys PaymentClientType { get; } = new MesaSysSettingsKeys("PaymentClientType");
        public static MesaSysSettingsKeys EntryBillableLookup { get; } = new MesaSysSettingsKeys("EntryBillableLookup");
        public static MesaSysSettingsKeys BillableClientLookup { get; } = new MesaSysSettingsKeys("BillableClientLookup");
        public static MesaSysSettingsKeys ShowTransactionTab { get; } = new MesaSysSettingsKeys("ShowTransactionTab");
        public static MesaSysSettingsKeys EndpointTraceEnabled { get; } = new MesaSysSettingsKeys("EndpointTraceEnabled");
        public static MesaSysSettingsKeys EndpointTraceKey { get; } = new MesaSysSettingsKeys("EndpointTraceKey");
        public static MesaSysSettingsKeys AccountingHomeDataRefreshInterval { get; } = new MesaSysSettingsKeys("AccountingHomeDataRefreshInterval");
        public static MesaSysSettingsKeys IncludeAccounting { get; } = new MesaSysSettingsKeys("IncludeAccounting");
        public static MesaSysSettingsKeys TorlaroAccountNumberMinDigits { get; } = new MesaSysSettingsKeys("TorlaroAccountNumberMinDigits");
        /// <summary>
        /// Entries sharing a prefix are grouped only by their text. The dictionary is flat, so
        /// grouping and declaration order have no effect on lookup.
        /// </summary>
        public static MesaSysSettingsKeys O365_Connect { get; } = new MesaSysSettingsKeys("O365_Connect");
        public static MesaSysSettingsKeys O365_AutoActivityToOutlook { get; } = new MesaSysSettingsKeys("O365_AutoActivityToOutlook");
        public static MesaSysSettingsKeys O365_AutoAppointmentToOutlook { get; } = new MesaSysSettingsKeys("O365_AutoAppointmentToOutlook");
        public static MesaSysSettingsKeys O365_AutoTaskToOutlook { get; } = new MesaSysSettingsKeys("O365_AutoTaskToOutlook");
        public static MesaSysSettingsKeys O365_App_Id { get; } = new MesaSysSettingsKeys("O365_App_Id");
        public static MesaSysSettingsKeys O365_App_Password { get; } = new MesaSysSettingsKeys("O365_App_Password");
        public static MesaSysSettingsKeys O365_App_AuthorityUrl { get; } = new MesaSysSettingsKeys("O365_App_AuthorityUrl");
        public static MesaSysSettingsKeys O365_App_GraphUrl { get; } = new MesaSysSettingsKeys("O365_App_GraphUrl");
        public static MesaSysSettingsKeys O365_App_SubscriptionUrl { get; } = new MesaSysSettingsKeys("O365_App_SubscriptionUrl");
        public static MesaSysSettingsKeys O365_AppRedirectUrl { get; } = new MesaSysSettingsKeys("O365_AppRedirectUrl");
        public static MesaSysSettingsKeys O365_EventNameFormat { get; } = new MesaSysSettingsKeys("O365_EventNameFormat");
        public static MesaSysSettingsKeys O365_EventFooter { get; } = new MesaSysSettingsKeys("O365_EventFooter");
        public static MesaSysSettingsKeys O365_DisconnectIfRestricted_Delete { get; } = new MesaSysSettingsKeys("O365_DisconnectIfRestricted_Delete");
        public static MesaSysSettingsKeys O365_DisconnectIfRestricted_Edit { get; } = new MesaSysSettingsKeys("O365_DisconnectIfRestricted_Edit");
        public static MesaSysSettingsKeys O365_CreateNewFromOffice { get; } = new MesaSysSettingsKeys("O365_CreateNewFromOffice");
        public static MesaSysSettingsKeys O365_CreateNewFromOfficePrefix { get; } = new MesaSysSettingsKeys("O365_CreateNewFromOfficePrefix");
        public static MesaSysSettingsKeys O365_EventsLoggingLevel { get; } = new MesaSysSettingsKeys("O365_EventsLoggingLevel");
        public static MesaSysSettingsKeys O365_ClearTime { get; } = new MesaSysSettingsKeys("O365_ClearTime");
        public static MesaSysSettingsKeys Plaid_ClearTime { get; } = new MesaSysSettingsKeys("Plaid_ClearTime");
        public static MesaSysSettingsKeys O365_GetAccessToken_MaxFailedAttempts { get; } = new MesaSysSettingsKeys("O365_GetAccessToken_MaxFailedAttempts");
        /// <summary>
        /// This class holds only key names. The values these keys select, and their types, are not
        /// defined or checked here.
        /// </summary>
        public static MesaSysSettingsKeys Invoice_CollectTax { get; } = new MesaSysSettingsKeys("Invoice_CollectTax");
        public static MesaSysSettingsKeys Interest_ChargeInterest { get; } = new MesaSysSettingsKeys("Interest_ChargeInterest");
        public static MesaSysSettingsKeys Interest_AnnualRate { get; } = new MesaSysSettingsKeys("Interest_AnnualRate");
        public static MesaSysSettingsKeys Interest_ChargeAfterDays { get; } = new MesaSysSettingsKeys("Interest_ChargeAfterDays");
        public static MesaSysSettingsKeys Interest_GracePeriodDays { get; } = new MesaSysSettingsKeys("Interest_GracePeriodDays");
        public static MesaSysSettingsKeys Interest_MinimumInterest { get; } = new MesaSysSettingsKeys("Interest_MinimumInterest");
        public static MesaSysSettingsKeys Interest_CompoundInterest { get; } = new MesaSysSettingsKeys("Interest_CompoundInterest");
        public static MesaSysSettingsKeys Interest_ChargeInterestOnTaxes { get; } = new MesaSysSettingsKeys("Interest_ChargeInterestOnTaxes");
        public static MesaSysSettingsKeys TimeExpenseSettings_AlwaysShowAllTimeInputFields { get; } = new MesaSysSettingsKeys("TimeExpenseSettings_AlwaysShowAllTimeInputFields");
        public static MesaSysSettingsKeys EnableHistoryBillsAndStatements { get; } = new MesaSysSettingsKeys("EnableHistoryBillsAndStatements");
        // Torlaro settings
        public static MesaSysSettingsKeys CB_AccountingTurnedOn { get; } = new MesaSysSettingsKeys("CB_AccountingTurnedOn");
        /// <summary>
        /// The prefixed entries below follow the same pattern. Their strings carry the prefix, so
        /// they never collide with unprefixed keys such as IncludeOnlineBanking or NumDaysOnUpdate.
        /// </summary>
        public static MesaSysSettingsKeys CB_AccountingTrialStartDate { get; } = new MesaSysSettingsKeys("CB_AccountingTrialStartDate");
        public static MesaSysSettingsKeys CB_AccountingTrialStarted { get; } = new MesaSysSettingsKeys("CB_AccountingTrialStarted");
        public static MesaSysSettingsKeys CB_AccountingTrialStartedBy { get; } = new MesaSysSettingsKeys("CB_AccountingTrialStartedBy");
        public static MesaSysSettingsKeys CB_OnlineBankingTurnedOn { get; } = new MesaSysSettingsKeys("CB_OnlineBankingTurnedOn");
        public static MesaSysSettingsKeys CB_NumDaysOnUpdate { get; } = new MesaSysSettingsKeys("CB_NumDaysOnUpdate");
        public static MesaSysSettingsKeys CB_OnlineBankingTrialStartDate { get; } = new MesaSysSettingsKeys("CB_OnlineBankingTrialStartDate");
        public static MesaSysSettingsKeys CB_OnlineBankingTrialStarted { get; } = new MesaSysSettingsKeys("CB_OnlineBankingTrialStarted");
        public static MesaSysSettingsKeys CB_OnlineBankingTrialStartedBy { get; } = new MesaSysSettingsKeys("CB_OnlineBankingTrialStartedBy");
        public static MesaSysSettingsKeys CB_OnlineBankingMaxAccounts { get; } = new MesaSysSettingsKeys("CB_OnlineBankingMaxAccounts");
        public static MesaSysSettingsKeys CB_LawToolBoxTurnedOn { get; } = new MesaSysSettingsKeys("CB_LawToolBoxTurnedOn");
        public static MesaSysSettingsKeys CB_SplitBillingTurnedOn { get; } = new MesaSysSettingsKeys("CB_SplitBillingTurnedOn");
        public static MesaSysSettingsKeys CB_MatterSeparator { get; } = new MesaSysSettingsKeys("CB_MatterSeparator");
        public static MesaSysSettingsKeys CB_ClientNumberField { get; } = new MesaSysSettingsKeys("CB_ClientNumberField");
        public static MesaSysSettingsKeys CB_MatterNumberField { get; } = new MesaSysSettingsKeys("CB_MatterNumberField");
        public static MesaSysSettingsKeys CB_MatterClientNumberField { get; } = new MesaSysSettingsKeys("CB_MatterClientNumberField");
        public static MesaSysSettingsKeys CB_MatterResultField { get; } = new MesaSysSettingsKeys("CB_MatterResultField");
        /// <summary>
        /// The last entry. A key added after it is registered the same way, provided its string
        /// differs from every string above.
        /// </summary>
        public static MesaSysSettingsKeys ConflictCheck_MaxRows { get; } = new MesaSysSettingsKeys("ConflictCheck_MaxRows");
        #endregion
    }
}
