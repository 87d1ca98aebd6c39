/*
 * Holds the billing-side models: a billing code settings model, saved billing query settings with
 * their serialized date ranges, and billable rows with field lookups and value formatting.
 * BillingCodeAndFriendsSettingsModel starts from hard-coded defaults. LoadTimeExpenseSettings can
 * then overwrite those defaults from a TimeExpenseSettings object, and the CopyGlobal* methods can
 * overwrite groups of them from GlobalSettings once it is assigned. BillingSummary recomputes its
 * totals over its BillableObject list on every read. Each BillableObject resolves fields by item
 * type or by field id across its two field lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Data.SqlClient;

namespace MesaUtilities
{
    /// <summary>
    /// ObjectId is null after construction. GlobalSettings may hold a second instance of this same
    /// type, and the CopyGlobal* methods copy values from it into this one.
    /// </summary>
    public class BillingCodeAndFriendsSettingsModel
    {
        /// <summary>
        /// LoadTimeExpenseSettings builds each of the four default codes from a Guid string and a
        /// code name. A new instance starts with four empty pairs.
        /// </summary>
        public CBKeyValuePair DefaultTimeCode { get; set; }
        public CBKeyValuePair DefaultSecondaryCode { get; set; }
        public CBKeyValuePair DefaultHardCostExpenseCode { get; set; }
        public CBKeyValuePair DefaultSoftCostExpenseCode { get; set; }

        public bool UsePrimaryCode { get; set; }
        public string PrimaryCodeLabel { get; set; }
        public int PrimaryCodeClass { get; set; }

        public bool UseSecondaryCode { get; set; }
        public bool RequireSecondaryCode { get; set; }
        public string SecondaryCodeLabel { get; set; }
        public int SecondaryCodeClass { get; set; }

        public bool ShowBillableHours { get; set; }
        public bool ShowCreditHours { get; set; }
        public bool ShowPrivateNotes { get; set; }
        public bool ShowDocument { get; set; }

        /// <summary>
        /// The three UseDefault* flags start true. Nothing in this class reads them; in particular,
        /// the CopyGlobal* methods copy whether or not these flags are set.
        /// </summary>
        public bool UseDefaultBillingCodeSettings { get; set; }
        public bool UseDefaultPaymentSettings { get; set; }
        public bool UseDefaultInterestSettings { get; set; }

        public string RoundQuantityMethod { get; set; }
        /// <summary>
        /// The constructor does not set this, so it starts at decimal 0 until
        /// LoadTimeExpenseSettings or CopyGlobalBillingCodeValues assigns it.
        /// </summary>
        public decimal RoundQuantityMinHrs { get; set; }
        public bool RoundAllBills { get; set; }

        public Guid? ObjectId { get; set; }

        /// <summary>
        /// CodeClasses starts null, and no method in this class fills it.
        /// </summary>
        public List<CBKeyValuePair> CodeClasses { get; set; }
        public BillingCodeAndFriendsSettingsModel GlobalSettings { get; set; }

        /// <summary>
        /// The constructor does not set Terms, so it starts at 0. Only CopyGlobalPaymentValues
        /// assigns it here.
        /// </summary>
        public int Terms { get; set; }

        public CBSettingsGroup Interest { get; set; }

        /// <summary>
        /// Defaults: the primary code is shown with class 1, and the secondary code is hidden and
        /// optional with class 3. Document and private notes are shown, hour columns are hidden,
        /// and rounding is "Up" without applying to all bills. GlobalSettings starts null, so every
        /// CopyGlobal* method is a no-op until a caller assigns it.
        /// </summary>
        public BillingCodeAndFriendsSettingsModel()
        {
            this.DefaultTimeCode = new CBKeyValuePair();
            this.DefaultSecondaryCode = new CBKeyValuePair();
            this.DefaultHardCostExpenseCode = new CBKeyValuePair();
            this.DefaultSoftCostExpenseCode = new CBKeyValuePair();

            this.UsePrimaryCode = true;
            this.PrimaryCodeLabel = "Billing Code";
            this.PrimaryCodeClass = 1;

            this.UseSecondaryCode = false;
            this.RequireSecondaryCode = false;
            this.SecondaryCodeLabel = "Sec Billing Code";
            this.SecondaryCodeClass = 3;

            this.ShowBillableHours = false;
            this.ShowCreditHours = false;
            this.ShowDocument = true;
            this.ShowPrivateNotes = true;

            this.UseDefaultBillingCodeSettings = true;
            this.UseDefaultPaymentSettings = true;
            this.UseDefaultInterestSettings = true;

            this.RoundQuantityMethod = "Up";
            this.RoundAllBills = false;

            this.ObjectId = null;

            this.GlobalSettings = null;
            this.CodeClasses = null;
            // Interest is created here with GroupKey "Interest" so that CopyGlobalInterestValues
            // can call Copy on it without a null check.
            this.Interest = new CBSettingsGroup
            {
                GroupKey = "Interest",
            };
        }

        /// <summary>
        /// Overwrites every billing code, display and rounding property with the GlobalSettings
        /// values. Terms, Interest, ObjectId, CodeClasses and the UseDefault* flags are left alone;
        /// Terms and Interest have their own copy methods.
        /// </summary>
        public void CopyGlobalBillingCodeValues()
        {
            // With no global instance attached, all current values stay as they are.
            if(this.GlobalSettings == null)
            {
                return;
            }

            this.DefaultTimeCode = this.GlobalSettings.DefaultTimeCode;
            this.DefaultSecondaryCode = this.GlobalSettings.DefaultSecondaryCode;
            this.DefaultHardCostExpenseCode = this.GlobalSettings.DefaultHardCostExpenseCode;
            this.DefaultSoftCostExpenseCode = this.GlobalSettings.DefaultSoftCostExpenseCode;
            this.UsePrimaryCode = this.GlobalSettings.UsePrimaryCode;
            this.PrimaryCodeLabel = this.GlobalSettings.PrimaryCodeLabel;
            this.PrimaryCodeClass = this.GlobalSettings.PrimaryCodeClass;
            this.UseSecondaryCode = this.GlobalSettings.UseSecondaryCode;
            this.RequireSecondaryCode = this.GlobalSettings.RequireSecondaryCode;
            this.SecondaryCodeLabel = this.GlobalSettings.SecondaryCodeLabel;
            this.SecondaryCodeClass = this.GlobalSettings.SecondaryCodeClass;
            this.ShowBillableHours = this.GlobalSettings.ShowBillableHours;
            this.ShowCreditHours = this.GlobalSettings.ShowCreditHours;
            this.ShowPrivateNotes = this.GlobalSettings.ShowPrivateNotes;
            this.ShowDocument = this.GlobalSettings.ShowDocument;
            this.RoundQuantityMethod = this.GlobalSettings.RoundQuantityMethod;
            this.RoundQuantityMinHrs = this.GlobalSettings.RoundQuantityMinHrs;
            this.RoundAllBills = this.GlobalSettings.RoundAllBills;
        }

        /// <summary>
        /// Copies only Terms from GlobalSettings. A null GlobalSettings leaves Terms unchanged.
        /// </summary>
        public void CopyGlobalPaymentValues()
        {
            if(this.GlobalSettings == null)
            {
                return;
            }

            this.Terms = this.GlobalSettings.Terms;
        }

        /// <summary>
        /// Passes the global Interest group to this model's Interest.Copy, with this instance's
        /// group as the target. When GlobalSettings is null, nothing is called.
        /// </summary>
        public void CopyGlobalInterestValues()
        {
            if(this.GlobalSettings == null)
            {
                return;
            }

            this.Interest.Copy(this.GlobalSettings.Interest);
        }
        /// <summary>
        /// Loads first-class properties from time & expense settings object, and expects a dictionary of code names to pull from
        /// </summary>
        /// <param name="settings">MesaUtilities.TimeExpenseSettings (NOT ClientMatterSettings)</param>
        /// <param name="defaultCodeNames">Dictionary of Guid -> String (Code Name)</param>
        public void LoadTimeExpenseSettings(TimeExpenseSettings settings, IDictionary<Guid, string> defaultCodeNames)
        {
            // The mapping is not name for name. ShowBillableHours takes
            // AlwaysShowAllTimeInputFields, and UsePrimaryCode and UseSecondaryCode take the
            // Show*DropDown flags.
            this.ShowBillableHours = settings.AlwaysShowAllTimeInputFields;
            this.ShowCreditHours = settings.ShowCreditHours;
            this.ShowDocument = settings.ShowDocument;
            this.ShowPrivateNotes = settings.ShowPrivateNotes;

            this.PrimaryCodeLabel = settings.BillingCodeDropDownLabel;
            this.PrimaryCodeClass = settings.BillingCodeClass;
            this.UsePrimaryCode = settings.ShowBillingCodeDropDown;

            this.SecondaryCodeLabel = settings.SecondaryCodeDropDownLabel;
            this.SecondaryCodeClass = settings.SecondaryCodeClass;
            this.UseSecondaryCode = settings.ShowSecondaryCodeDropDown;
            this.RequireSecondaryCode = settings.RequireSecondaryCode;

            // The rounding method, minimum hours and RoundAllBills are copied straight from
            // settings, with no checks here.
            this.RoundQuantityMethod = settings.RoundQtyMethod;
            this.RoundQuantityMinHrs = settings.RoundQtyMinHours;
            this.RoundAllBills = settings.RoundAllBills;

            // Each default code id is parsed from its settings string. A code whose parsed id
            // equals Guid.Empty is skipped, so that property keeps its prior value: the empty pair
            // from the constructor or whatever was assigned earlier.
            var timeCodeId = MesaUtilsBase.ParseGuid(settings.DefaultTimeCode);
            var secondaryTimeCodeId = MesaUtilsBase.ParseGuid(settings.DefaultSecondaryCode);
            var hardCostExpenseCodeId = MesaUtilsBase.ParseGuid(settings.DefaultHardCostExpenseCode);
            var softCostExpenseCodeId = MesaUtilsBase.ParseGuid(settings.DefaultSoftCostExpenseCode);
            // All four lookups reuse codeName. Each branch either fills it through TryGetValue or
            // resets it to an empty string, so no name carries over from a previous code.
            string codeName;

            // Example: a time code id G mapped to "Research" in defaultCodeNames gives
            // DefaultTimeCode (G.ToString(), "Research"). If G is missing from the dictionary, the
            // pair is (G.ToString(), ""). defaultCodeNames is read only inside these non-empty
            // branches.
            if(timeCodeId != Guid.Empty)
            {
                if(!defaultCodeNames.TryGetValue(timeCodeId, out codeName))
                {
                    codeName = "";
                }

                this.DefaultTimeCode = new CBKeyValuePair(timeCodeId.ToString(), codeName);
            }

            if(secondaryTimeCodeId != Guid.Empty)
            {
                if(!defaultCodeNames.TryGetValue(secondaryTimeCodeId, out codeName))
                {
                    codeName = "";
                }

                this.DefaultSecondaryCode = new CBKeyValuePair(secondaryTimeCodeId.ToString(), codeName);
            }
            
            if(hardCostExpenseCodeId != Guid.Empty)
            {
                if(!defaultCodeNames.TryGetValue(hardCostExpenseCodeId, out codeName))
                {
                    codeName = "";
                }

                this.DefaultHardCostExpenseCode = new CBKeyValuePair(hardCostExpenseCodeId.ToString(), codeName);
            }

            if(softCostExpenseCodeId != Guid.Empty)
            {
                if(!defaultCodeNames.TryGetValue(softCostExpenseCodeId, out codeName))
                {
                    codeName = "";
                }

                this.DefaultSoftCostExpenseCode = new CBKeyValuePair(softCostExpenseCodeId.ToString(), codeName);
            }
        }
    }

    /// <summary>
    /// Billing group row with both a Guid and an int id. The *_OriginalValue properties sit beside
    /// GroupName and DefaultRate as separate values; nothing in this class keeps them in step.
    /// </summary>
    public class BillingGroupModel
    {
        public Guid GroupId { get; set; }
        public int BillingGroupId { get; set; }
        public string GroupName { get; set; }
        public string GroupName_OriginalValue { get; set; }
        public decimal DefaultRate { get; set; }
        public decimal DefaultRate_OriginalValue { get; set; }
        public int NumberOfTimekeepers { get; set; }
        public CBKeyValuePairCollection Timekeepers { get; set; }

        /// <summary>
        /// Timekeepers starts as an empty collection, so callers can add to it without a null
        /// check. NumberOfTimekeepers is a separate count and is not derived from it.
        /// </summary>
        public BillingGroupModel()
        {
            this.Timekeepers = new CBKeyValuePairCollection();
        }
    }

    public class UserOrGroupWithRate
    {
        public Guid ObjectId { get; set; }
        public string ObjectName { get; set; }
        public decimal DefaultRate { get; set; }
        public bool IsUser { get; set; }
    }

    public class BillingNames
    {
        public string Name { get; set; }
        public int SettingsId { get; set; }
        public string QueryFilter { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// Wraps a list of BillingSettings. The constructor creates the list empty rather than null.
    /// </summary>
    public class BillingSettingsList
    {
        public List<BillingSettings> settings { get; set; }

        public BillingSettingsList()
        {
            this.settings = new List<BillingSettings>();
        }
    }

    /// <summary>
    /// Saved billing query settings: an activity date range, AR and trust filters, a fee
    /// arrangement filter, sort fields, and last and next bill date ranges. Each DateRangeSettings
    /// travels as a string through the Serialize and Deserialize helpers.
    /// </summary>
    public class BillingSettings
    {
        /// <summary>
        /// DEFAULTSETTINGSID is 1, while a newly constructed object has SettingsId -1, so the two
        /// differ until an id is assigned.
        /// </summary>
        public const int DEFAULTSETTINGSID = 1;
        public int SettingsId { get; set; }
        public string Name { get; set; }

        public int QueryId { get; set; }
        public DateRangeSettings DateRange { get; set; }

        /// <summary>
        /// When DateRange is null, this first creates a default-constructed DateRangeSettings, so
        /// Serialize is never called on null. As a side effect, the new range is stored on the
        /// object.
        /// </summary>
        public string SerializeDateRange()
        {
            if( this.DateRange == null )
            {
                this.DateRange = new DateRangeSettings();
            }
            return this.DateRange.Serialize();
        }
        /// <summary>
        /// Replaces DateRange wholesale with the deserialized value. The result for empty or
        /// malformed xml is whatever DateRangeSettings.Deserialize returns.
        /// </summary>
        public void DeserializeDateRange(string xml)
        {
            this.DateRange = DateRangeSettings.Deserialize(xml);
        }

        /// <summary>
        /// The constructor sets ARFilter and TrustFilter to ActivityAndBalances and
        /// FeeArrangementFilter to IncludeHourly. The separate Include* and other booleans are not
        /// set there and start false.
        /// </summary>
        public BillingActivityFilter ARFilter { get; set; }
        public BillingActivityFilter TrustFilter { get; set; }
        public BillingFeeArrangementFilter FeeArrangementFilter { get; set; }
        public bool MatterARAct { get; set; }
        public bool MatterTrustAct { get; set; }
        public bool ARBal { get; set; }
        public bool TrustBal { get; set; }
        public bool RestrictToARDateRange { get; set; }
        public bool RestrictToTrustDateRange { get; set; }
        public bool IncludeHourly { get; set; }
        public bool IncludeProjects { get; set; }
        public bool IncludeSubs { get; set; }
        public string IssueDateToSet { get; set; }
        public decimal FlatFeeToSet { get; set; }
        public bool GroupByClient { get; set; }
        public bool GeneratePDF { get; set; }
        public string DropDownField1 { get; set; }
        public string DropDownField2 { get; set; }
        public string DropDownField3 { get; set; }
        public int sortOrder1 { get; set; }
        public int sortOrder2 { get; set; }
        public int sortOrder3 { get; set; }
        public bool IsDefault { get; set; }
        public bool ExcludeLastBill { get; set; }
        public bool timeEntryApprovalEnabled { get; set; }
        public bool onlyApproved { get; set; }
        public DateRangeSettings LastBillDateRange { get; set; }
        public DateRangeSettings NextBillDateRange { get; set; }

        /// <summary>
        /// Replaces LastBillDateRange wholesale with the deserialized value, the same way
        /// DeserializeDateRange treats DateRange.
        /// </summary>
        public void DeserializeLastBillDateRange(string xml)
        {
            this.LastBillDateRange = DateRangeSettings.Deserialize(xml);
        }

        /// <summary>
        /// SettingsId, QueryId and FlatFeeToSet start at -1 instead of their type default of 0.
        /// DateRange starts as the simple LastMonth range with period OnOrBefore.
        /// </summary>
        public BillingSettings()
        {
            this.SettingsId = -1;
            this.FlatFeeToSet = -1.00m;
            this.QueryId = -1;
            this.DateRange = new DateRangeSettings
            {
                tabType = DateRangeTabType.Simple,
                simpleValue = MesaUtilities.DateRange.LastMonth,
                period = DateRangePeriod.OnOrBefore
            };

            // The last bill range uses advanced mode over the past 14 days including today, with
            // period On. The next bill range below mirrors it over the next 14 days, with period
            // OnOrBefore.
            this.LastBillDateRange = new DateRangeSettings
            {
                tabType = DateRangeTabType.Advanced,
                period = DateRangePeriod.On,
                advancedExcludeYear = false,
                advancedIncludeToday = true,
                advancedUnits = DateUnits.Days,
                advancedValue = 14,
                advancedPeriod = DateRangeAdvPeriod.Past
            };

            this.NextBillDateRange = new DateRangeSettings
            {
                tabType = DateRangeTabType.Advanced,
                period = DateRangePeriod.OnOrBefore,
                advancedExcludeYear = false,
                advancedIncludeToday = true,
                advancedUnits = DateUnits.Days,
                advancedValue = 14,
                advancedPeriod = DateRangeAdvPeriod.Next
            };

            this.ARFilter = BillingActivityFilter.ActivityAndBalances;
            this.TrustFilter = BillingActivityFilter.ActivityAndBalances;
            this.FeeArrangementFilter = BillingFeeArrangementFilter.IncludeHourly;
        }
    }

    /// <summary>
    /// Each total is recomputed on every read by summing one property across BillableObject. A null
    /// list yields 0, and an empty list also sums to 0. Example: two objects with ARbalance 100.00
    /// and -25.50 give ARTotal 74.50.
    /// </summary>
    public class BillingSummary
    {
        public List<BillableObject> BillableObject { get; set; }

        public decimal ARTotal
        {
            get
            {
                decimal valueToReturn = 0m;
                if(this.BillableObject != null)
                {
                    valueToReturn = BillableObject.Sum(a => a.ARbalance);
                }
                return valueToReturn;
            }
        }

        /// <summary>
        /// Same pattern as ARTotal, summing UnbilledExpenses. No value is cached, so changes to the
        /// list show up on the next read.
        /// </summary>
        public decimal UnBilledExpTotal
        {
            get
            {
                decimal valueToReturn = 0m;
                if(this.BillableObject != null)
                {
                    valueToReturn = BillableObject.Sum(a => a.UnbilledExpenses);
                }
                return valueToReturn;
            }
        }

        public decimal UnBilledFeesTotal
        {
            get
            {
                decimal valueToReturn = 0m;
                if(this.BillableObject != null)
                {
                    valueToReturn = BillableObject.Sum(a => a.UnbilledFees);
                }
                return valueToReturn;
            }
        }

        public decimal UnBilledHrsTotal
        {
            get
            {
                decimal valueToReturn = 0m;
                if(this.BillableObject != null)
                {
                    valueToReturn = BillableObject.Sum(a => a.UnbilledHours);
                }
                return valueToReturn;
            }
        }
    }

    /// <summary>
    /// One billable row: identity, last bill details and unbilled totals, plus two BasicField lists
    /// and a FieldInformation list that the Get* methods search.
    /// </summary>
    public class BillableObject
    {
        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public string Name { get; set; }
        public Guid LastBillId { get; set; }
        public string LastBillDate { get; set; }
        public string LastBillNumber { get; set; }
        public bool LastBillIsPosted { get; set; }
        public decimal UnbilledHours { get; set; }
        public decimal UnbilledFees { get; set; }
        public decimal UnbilledExpenses { get; set; }
        public decimal ARbalance { get; set; }
        public FeeArrangementCategories FeeArrangementCategory { get; set; }
        public int RemainingBills { get; set; }
        public InvoiceFeeExpenseDisplayType FeeExpenseDisplayType { get; set; }
        public List<BasicField> Fields { get; set; }
        public List<BasicField> AdditionalFields { get; set; }
        public List<FieldInformation> FieldInformation { get; set; }

        /// <summary>
        /// All three lists start empty rather than null.
        /// </summary>
        public BillableObject()
        {
            this.Fields = new List<BasicField>();
            this.AdditionalFields = new List<BasicField>();
            this.FieldInformation = new List<FieldInformation>();
        }

        /// <summary>
        /// Returns a named field from Fields or AdditionalFields.
        /// Useful for (for example) custom fields which always appear in Additional Fields.
        /// </summary>
        /// <param name="itemType">The itemtype of the field.</param>
        /// <returns>The named field, if one is found. Otherwise returns null.</returns>
        public BasicField GetField(int itemType)
        {
            // AdditionalFields is checked first, and only for item types below 100; anything 100
            // or higher is looked up in Fields only. Example: itemType 7 present in both lists
            // returns the AdditionalFields entry, while itemType 120 never looks at
            // AdditionalFields.
            if(itemType < 100 && !this.AdditionalFields.CollectionIsNullOrEmpty())
            {
                foreach(BasicField field in this.AdditionalFields)
                {
                    if(field.ItemType == itemType)
                    {
                        return field;
                    }
                }
            }

            // Fields is the fallback. Within each list the first match wins, and no match in
            // either list gives null.
            if(!this.Fields.CollectionIsNullOrEmpty())
            {
                foreach(BasicField field in this.Fields)
                {
                    if(field.ItemType == itemType)
                    {
                        return field;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the display value of a named field from Fields or AdditionalFields.
        /// </summary>
        /// <param name="itemType">The itemtype of the field.</param>
        /// <returns></returns>
        public string GetDisplayValue(int itemType)
        {
            // Null comes back both when no field matches and when the matching field's
            // DisplayValue is itself null, so the result alone cannot tell the two apart.
            BasicField field = this.GetField(itemType);

            if(field != null)
            {
                return field.DisplayValue;
            }

            return null;
        }

        /// <summary>
        /// Returns the data value of a named field from Fields or AdditionalFields.
        /// </summary>
        /// <param name="itemType">The itemtype of the field.</param>
        /// <returns></returns>
        public string GetDataValue(int itemType)
        {
            // Same lookup as GetDisplayValue(int) but returns DataValue, with the same null
            // ambiguity.
            BasicField field = this.GetField(itemType);

            if(field != null)
            {
                return field.DataValue;
            }

            return null;
        }

        /// <summary>
        /// Returns a named field from Fields or AdditionalFields.
        /// Useful for (for example) custom fields which always appear in Additional Fields.
        /// </summary>
        /// <param name="fieldId">The field ID of the field.</param>
        /// <returns>The named field, if one is found. Otherwise returns null.</returns>
        public BasicField GetField(string fieldId)
        {
            // A null or empty fieldId returns null without any search. Unlike the item type
            // overload, this one searches Fields before AdditionalFields and has no numeric
            // cutoff. Matching uses C# string equality, which is ordinal and case-sensitive.
            if(!String.IsNullOrEmpty(fieldId))
            {
                BasicField field;

                if(!this.Fields.CollectionIsNullOrEmpty())
                {
                    for(int i = 0; i < this.Fields.Count; i++)
                    {
                        field = this.Fields[i];

                        if(field.FieldId == fieldId)
                        {
                            return field;
                        }
                    }
                }

                if(!this.AdditionalFields.CollectionIsNullOrEmpty())
                {
                    for(int i = 0; i < this.AdditionalFields.Count; i++)
                    {
                        field = this.AdditionalFields[i];

                        if(field.FieldId == fieldId)
                        {
                            return field;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the display value of a named field from Fields or AdditionalFields.
        /// </summary>
        /// <param name="fieldId">The field ID of the field.</param>
        /// <returns></returns>
        public string GetDisplayValue(string fieldId)
        {
            BasicField field = this.GetField(fieldId);

            if(field != null)
            {
                return field.DisplayValue;
            }

            return null;
        }

        /// <summary>
        /// Returns the data value of a named field from Fields or AdditionalFields.
        /// </summary>
        /// <param name="fieldId">The field ID of the field.</param>
        /// <returns></returns>
        public string GetDataValue(string fieldId)
        {
            // Same lookup as GetDisplayValue(string) but returns DataValue. Null again means
            // either no match or a null DataValue.
            BasicField field = this.GetField(fieldId);

            if(field != null)
            {
                return field.DataValue;
            }

            return null;
        }

        /// <summary>
        /// Returns the FieldInformation object of a named field from FieldInformation.
        /// </summary>
        /// <param name="itemType">The itemtype of the field.</param>
        /// <returns></returns>
        public FieldInformation GetFieldInfo(int itemType)
        {
            // Returns the first FieldInformation entry with this item type, in list order, or null
            // when none matches or the list is empty.
            if(!this.FieldInformation.CollectionIsNullOrEmpty())
            {
                return this.FieldInformation.FirstOrDefault((field) => field.ItemType == itemType);
            }

            return null;
        }

        /// <summary>
        /// Returns the FieldInformation object of a named field from FieldInformation.
        /// </summary>
        /// <param name="fieldId">The field ID of the field.</param>
        /// <returns></returns>
        public FieldInformation GetFieldInfo(string fieldId)
        {
            if(!this.FieldInformation.CollectionIsNullOrEmpty())
            {
                // fieldId is not screened for null here, so a null fieldId matches the first entry
                // whose FieldId is also null.
                return this.FieldInformation.FirstOrDefault((field) => field.FieldId == fieldId);
            }

            return null;
        }

        /// <summary>
        /// Formats a raw value as text for its named data type. A missing format gets a default for
        /// the type, the value is parsed into that type, and the typed value is formatted with the
        /// current culture. An unhandled type or a failed parse falls back to ParseString(value).
        /// </summary>
        public string GetFieldValue(object value, string dataType, string format)
        {
            // Defaults: DateTime gets "d" (short date), Decimal gets "C2" (currency with two
            // decimals) and Int32 gets "N0" (grouped whole number). Double and Int16 get no
            // default, so with an empty format they skip the switch and come back through
            // ParseString.
            if(String.IsNullOrEmpty(format))
            {
                if(MesaUtilsBase.StringsAreEqual(dataType, "DateTime"))
                {
                    format = "d";
                }
                else if(MesaUtilsBase.StringsAreEqual(dataType, "Decimal"))
                {
                    format = "C2";
                }
                else if(MesaUtilsBase.StringsAreEqual(dataType, "Int32"))
                {
                    format = "N0";
                }
            }

            // Example: value "1234.5" with dataType "Decimal" and no format gets format "C2". If
            // it parses to 1234.5m, the result is the current culture's currency text, such as
            // "$1,234.50" under en-US.
            if(!String.IsNullOrEmpty(format) && !String.IsNullOrEmpty(dataType))
            {
                bool success = true;
                // The switch sees only the TypeCode of the type that MesaUtilsBase.GetType
                // resolves for dataType, not the string itself.
                var typeCode = Type.GetTypeCode(MesaUtilsBase.GetType(dataType));

                switch(typeCode)
                {
                    case TypeCode.DateTime:
                        // success starts true. It is passed by ref here and for integers, but by
                        // out for decimal and double. Each case returns only when its parse
                        // reports success; otherwise it breaks out to the ParseString fallback.
                        var dateValue = MesaUtilsBase.ParseDate(value, ref success);

                        if(success)
                        {
                            return dateValue.ToString(format);
                        }

                        break;
                    case TypeCode.Decimal:
                        var decValue = MesaUtilsBase.ParseDecimal(value, out success);

                        if(success)
                        {
                            return decValue.ToString(format);
                        }

                        break;
                    case TypeCode.Double:
                        var dblValue = MesaUtilsBase.ParseDouble(value, out success);

                        if(success)
                        {
                            return dblValue.ToString(format);
                        }

                        break;
                    case TypeCode.Int16:
                    // Int16 shares the Int32 branch, so it is parsed and formatted as an int.
                    case TypeCode.Int32:
                        int intValue = MesaUtilsBase.ParseInteger(value, ref success);

                        if(success)
                        {
                            return intValue.ToString(format);
                        }

                        break;
                }
            }

            return MesaUtilsBase.ParseString(value);
        }
    }
}
