/*
 * Data carriers for billing and reporting, plus ledger rows that format their own values for
 * display. FeeArrangement and FeeArrangementDistribution each expose one static list that pairs a
 * lowercase or exact key with a property name, and the base type reads it through Properties.
 * Ledger.GetFieldValue runs in a chain: the GridColumn overload calls the field-name overload,
 * which reads a public field by reflection and picks default formats. That overload then calls the
 * object overload, which parses by type code and falls back to plain text. FeeReceiptGroupSection
 * and FeeReceiptPaymentAllocationLine derive totals and percentages on read rather than storing
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities {
    /// <summary>
    /// Holds one fee arrangement for a matter, with billing and allocation schedules given as a
    /// unit plus a quantity and dates kept as strings. Properties hands out the shared static map
    /// below, so every instance reports the same key list. RemainingAmount and RemainingBills have
    /// no entry in that map.
    /// </summary>
    public class FeeArrangement : DataPropertyObject {
        public override List<CBKeyValuePair> Properties { get { return _properties; } }

        /// <summary>
        /// DefaultValueAttribute only describes a default and does not set one; the constructor
        /// assigns Hourly itself, so the two must be kept in step by hand.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(FeeArrangementCategories), "Hourly")]
        public FeeArrangementCategories Category { get; set; }

        public int Id { get; set; }

        public Guid MatterId { get; set; }

        public string PlannedEffectiveDate { get; set; }

        public string EffectiveDate { get; set; }

        public string EndDate { get; set; }

        public string Description { get; set; }

        [System.ComponentModel.DefaultValue(typeof(decimal), "0.00")]
        public decimal Amount { get; set; }

        public DateUnits BillingPeriodUnit { get; set; }

        [System.ComponentModel.DefaultValue(1)]
        public int BillingPeriodQuantity { get; set; }

        public string FirstIssueDate { get; set; }

        public DateUnits AllocationPeriodUnit { get; set; }

        [System.ComponentModel.DefaultValue(1)]
        public int AllocationPeriodQuantity { get; set; }

        public string FirstAllocationDate { get; set; }

        public bool IsAutoGenerate { get; set; }

        public bool IsTaxable { get; set; }

        public bool IsActive { get; set; }

        public Guid LastBill { get; set; }

        public int AccountId { get; set; }

        public decimal RemainingAmount { get; set; }

        public decimal RemainingBills { get; set; }

        /// <summary>
        /// Sets the values the attributes declare, plus Monthly units for both schedules and an Id
        /// of -1 instead of the int default of 0.
        /// </summary>
        public FeeArrangement() {
            Category = FeeArrangementCategories.Hourly;
            Id = -1;
            Amount = (decimal)0.00;
            BillingPeriodQuantity = 1;
            AllocationPeriodQuantity = 1;
            AllocationPeriodUnit = DateUnits.Months;
            BillingPeriodUnit = DateUnits.Months;
        }

        /// <summary>
        /// Static and shared by all instances, so adding to or changing this list changes
        /// Properties for every FeeArrangement. Each pair puts the lowercase key first and the
        /// property name second; a property with no pair here is left out of anything driven by
        /// Properties.
        /// </summary>
        private static List<CBKeyValuePair> _properties = new List<CBKeyValuePair> {
            new CBKeyValuePair("arrangementid", "Id"),
            new CBKeyValuePair("billableobjectid","MatterId"),
            new CBKeyValuePair("effectivedate","EffectiveDate"),
            new CBKeyValuePair("description","Description"),
            new CBKeyValuePair("category","Category"),
            new CBKeyValuePair("amount","Amount"),
            new CBKeyValuePair("accountid","AccountId"),
            new CBKeyValuePair("billingperiodunit","BillingPeriodUnit"),
            new CBKeyValuePair("billingperiodquantity","BillingPeriodQuantity"),
            new CBKeyValuePair("firstissuedate","FirstIssueDate"),
            new CBKeyValuePair("allocationperiodunit","AllocationPeriodUnit"),
            new CBKeyValuePair("allocationperiodquantity","AllocationPeriodQuantity"),
            new CBKeyValuePair("firstallocationdate","FirstAllocationDate"),
            new CBKeyValuePair("isautogenerate","IsAutoGenerate"),
            new CBKeyValuePair("istaxable","IsTaxable"),
            new CBKeyValuePair("isactive","IsActive"),
            new CBKeyValuePair("plannedeffectivedate","PlannedEffectiveDate"),
            new CBKeyValuePair("enddate","EndDate"),
            new CBKeyValuePair("lastbill","LastBill")
        };
    }

    /// <summary>
    /// Records an amount from a payment distribution that is allocated to one fee arrangement over
    /// a date range, with the range bounds kept as strings. Unlike FeeArrangement, its map keys
    /// match the property names letter for letter.
    /// </summary>
    public class FeeArrangementDistribution : DataPropertyObject {
        public override List<CBKeyValuePair> Properties { get { return _properties; } }

        public int ID { get; set; }

        public string DateRangeStart { get; set; }

        public string DateRangeEnd { get; set; }

        public decimal AmountAllocated { get; set; }

        public int FeeArrangementID { get; set; }

        public Guid PaymentDistributionID { get; set; }

        public FeeArrangementDistribution() {
        }

        /// <summary>
        /// Shared by all instances in the same way as the FeeArrangement map; every one of the six
        /// properties has an entry.
        /// </summary>
        private static List<CBKeyValuePair> _properties = new List<CBKeyValuePair> {
            new CBKeyValuePair("ID","ID"),
            new CBKeyValuePair("DateRangeStart","DateRangeStart"),
            new CBKeyValuePair("DateRangeEnd","DateRangeEnd"),
            new CBKeyValuePair("AmountAllocated","AmountAllocated"),
            new CBKeyValuePair("FeeArrangementID","FeeArrangementID"),
            new CBKeyValuePair("PaymentDistributionID","PaymentDistributionID")
        };
    }

    /// <summary>
    /// Members are public fields, not properties, and this matters: GetFieldValue looks them up
    /// with Type.GetField, so a member turned into a property would no longer be found and would
    /// display as an empty value.
    /// </summary>
    [Serializable]
    public class Ledger {
        public decimal Amount;
        public decimal Balance;
        public string RunningTotal;
        public string Number;
        public string IssueDate;
        public string Type;
        public Guid Id;
        public int ObjectType;
        public string Name;
        public bool IsPosted;
        public string InvoiceNumber;
        /// <summary>
        /// The constructor never assigns Paid, so it stays 0 unless the caller sets it afterwards.
        /// </summary>
        public decimal Paid;

        /// <summary>
        /// The parameter named Id hides the field of the same name, which is why that one
        /// assignment needs this.Id.
        /// </summary>
        public Ledger(decimal amount, decimal balance, string runningtotal, string number, string issueDate, string type, Guid Id, int objectType, bool posted = false, string name = "", string invoiceNumber = "") {
            Amount = amount;
            Balance = balance;
            RunningTotal = runningtotal;
            Number = number;
            IssueDate = issueDate;
            Type = type;
            this.Id = Id;
            ObjectType = objectType;
            Name = name;
            IsPosted = posted;
            InvoiceNumber = invoiceNumber;
        }

        /// <summary>
        /// Entry point for grid rendering; a null column gives an empty string before anything else
        /// is read.
        /// </summary>
        public string GetFieldValue(GridColumn column) {
            if (column == null) {
                return String.Empty;
            }

            return GetFieldValue(column.DataField, column.DataType, column.Format);
        }

        /// <summary>
        /// Formats one value. An empty format is first filled from dataType: DateTime gets "d",
        /// Decimal "C2" and Int32 "N0". Any other type keeps an empty format and goes straight to
        /// plain text. For example, 1234.5 with dataType "Decimal" and no format takes format "C2"
        /// and renders as currency with two decimals in the current culture, such as "$1,234.50"
        /// under en-US.
        /// </summary>
        public string GetFieldValue(object value, string dataType, string format) {
            if (string.IsNullOrEmpty(format)) {
                if (MesaUtilsBase.StringsAreEqual(dataType, "DateTime")) {
                    format = "d";
                }
                else if (MesaUtilsBase.StringsAreEqual(dataType, "Decimal")) {
                    format = "C2";
                }
                else if (MesaUtilsBase.StringsAreEqual(dataType, "Int32")) {
                    format = "N0";
                }
            }

            // Typed formatting needs both a format and a dataType; if either is empty the raw
            // value is turned into text at the end.
            if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(dataType)) {
                // Starts as true because ParseDate and ParseInteger take it by ref and so receive
                // its current value, while ParseDecimal and ParseDouble take it by out.
                bool parseResult = true;
                // The TypeCode of the type resolved from the dataType name selects the parser.
                // Codes not listed below, such as String or Boolean, match no case and fall
                // through.
                TypeCode typeCode = System.Type.GetTypeCode(MesaUtilsBase.GetType(dataType));

                switch (typeCode) {
                    case TypeCode.DateTime:
                        DateTime dtValue = MesaUtilsBase.ParseDate(value, ref parseResult);
                        if (parseResult) {
                            return dtValue.ToString(format);
                        }
                        // A failed parse breaks out here instead of returning, so the value is
                        // still shown, just unformatted, by the fallback after the switch.
                        break;
                    case TypeCode.Decimal:
                        decimal decValue = MesaUtilsBase.ParseDecimal(value, out parseResult);
                        if (parseResult) {
                            return decValue.ToString(format);
                        }
                        break;
                    // Double has no default format above, so this case runs only when the caller
                    // passes a format explicitly.
                    case TypeCode.Double:
                        double dblValue = MesaUtilsBase.ParseDouble(value, out parseResult);
                        if (parseResult) {
                            return dblValue.ToString(format);
                        }
                        break;
                    // Int16 shares the Int32 path and is parsed as int.
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                        int iValue = MesaUtilsBase.ParseInteger(value, ref parseResult);
                        if (parseResult) {
                            return iValue.ToString(format);
                        }
                        break;
                }
            }

            // Fallback for empty format or type, unhandled type codes and failed parses.
            return MesaUtilsBase.ParseString(value);
        }

        /// <summary>
        /// Reads a Ledger field by name and formats it. An empty name gives an empty string and no
        /// lookup is done.
        /// </summary>
        public string GetFieldValue(string fieldName, string dataType, string format) {
            if (string.IsNullOrEmpty(fieldName)) {
                return string.Empty;
            }
            else if (string.IsNullOrEmpty(format)) {
                switch (fieldName) {
                    case "Date":
                        dataType = "DateTime";
                        format = "d";
                        break;
                    case "Amount":
                    case "Balance":
                    case "Paid":
                    case "RunningTotal":
                        dataType = "Decimal";
                        format = "C2";
                        break;
                    default:
                        break;
                }
            }

            // Starts as an empty string so that a name with no matching field still reaches the
            // formatter with a non-null value.
            object fieldValue = string.Empty;

            // Searches only public instance fields, ignoring case; properties and static members
            // are never matched.
            System.Reflection.FieldInfo field = typeof(Ledger).GetField(fieldName, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            if (field != null) {
                fieldValue = field.GetValue(this);
            }

            return GetFieldValue(fieldValue, dataType, format);
        }
    }

    /// <summary>
    /// Invoice summary with totals, links to matter, client, bill-to contact and attorney as
    /// nullable ids paired with display names, and age. It has no logic; every value is set by the
    /// caller.
    /// </summary>
    public class Invoice {
        public Guid InvoiceId { get; set; }

        public string InvoiceName { get; set; }

        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Nullable, so an invoice with no issue date can be shown. JsIssueDate is a separate
        /// string that is not derived from this value here.
        /// </summary>
        public DateTime? IssueDate { get; set; }

        public string JsIssueDate { get; set; }

        public string Status { get; set; }

        public decimal TotalAmount { get; set; }

        public decimal PaymentsAmount { get; set; }

        public decimal Balance { get; set; }

        public Guid? MatterId { get; set; }

        public string MatterName { get; set; }

        public Guid? ClientCompanyId { get; set; }

        public string ClientCompanyName { get; set; }

        public Guid? BillToContactId { get; set; }

        public string BillToContactName { get; set; }

        public Guid? AttorneyEmployeeId { get; set; }

        public string AttorneyEmployeeName { get; set; }

        public int Age { get; set; }

        public Guid? GeneratedAttachmentId { get; set; }

        public decimal PreviousBalance { get; set; }

        public bool IsPosted { get; set; }

        public decimal FeeTotal { get; set; }

        public decimal ExpenseTotal { get; set; }

        public Invoice() {
        }
    }

    /// <summary>
    /// Matter summary with billed and unbilled hours and amounts, payments and trust balance. Like
    /// Invoice it only carries values the caller fills in.
    /// </summary>
    public class Matter {
        public Guid MatterId { get; set; }

        public string MatterName { get; set; }

        public Guid? ClientCompanyId { get; set; }

        public string ClientCompanyName { get; set; }

        public Guid? PrimaryClientContactId { get; set; }

        public string PrimaryClientContactName { get; set; }

        public decimal BilledHours { get; set; }

        public decimal BilledAmount { get; set; }

        public decimal PaymentsAmount { get; set; }

        public decimal UnBilledHours { get; set; }

        public decimal UnBilledAmount { get; set; }

        public decimal TrustBalance { get; set; }

        public Guid? AttorneyEmployeeId { get; set; }

        public string AttorneyEmployeeName { get; set; }

        public Matter() {
        }
    }

    /// <summary>
    /// One detail row of the revenue and commissions report. Every value type is nullable, so a row
    /// can leave any id, date or amount unset rather than showing zero.
    /// </summary>
    public class RevenueAndCommissionsReportLine {
        public Guid? UserId { get; set; }

        public string UserName { get; set; }

        public Guid? InvoiceId { get; set; }

        public int? InvoiceNumber { get; set; }

        public DateTime? InvoiceDate { get; set; }

        public Guid? ClientId { get; set; }

        public string ClientName { get; set; }

        public Guid? MatterId { get; set; }

        public string MatterName { get; set; }

        public Guid? LeadAttorneyId { get; set; }

        public string LeadAttorneyName { get; set; }

        public Guid? OriginatingAttorneyId { get; set; }

        public string OriginatingAttorneyName { get; set; }

        public decimal? InvoiceTotalAmount { get; set; }

        public decimal? InvoiceTotalCollected { get; set; }

        public decimal? Balance { get; set; }

        public decimal? InvoiceTotalFees { get; set; }

        public decimal? InvoiceTotalExpenses { get; set; }

        public decimal? InvoiceTotalFeesCollected { get; set; }

        public decimal? InvoiceTotalExpensesCollected { get; set; }

        public decimal? ProfessionalFeesAmount { get; set; }

        public decimal? ProfessionalFeesPercent { get; set; }

        public decimal? ProfessionalFeesAllocated { get; set; }

        public decimal? ProfessionalFeesCollected { get; set; }

        public decimal? CommissionPercentage { get; set; }

        public decimal? CommissionAmount { get; set; }

        public Guid? CommissionUserId { get; set; }

        public string CommissionUserName { get; set; }

        public decimal? TotalRevenueAmount { get; set; }

        public Guid? BillingPartnerId { get; set; }

        public string BillingPartnerName { get; set; }

        public RevenueAndCommissionsReportLine() {
        }
    }

    /// <summary>
    /// One per-user row of the summary report, splitting figures into production, sole origination
    /// and shared origination, each with a matching share.
    /// </summary>
    public class RevenueAndCommissionsSummaryLine {
        public Guid? UserId { get; set; }

        public string UserName { get; set; }

        public bool IsBillingPartner { get; set; }

        public decimal TotalProduction { get; set; }

        public decimal SoleOrigination { get; set; }

        public decimal SharedOrigination { get; set; }

        public decimal ProductionShare { get; set; }

        public decimal SoleOriginationShare { get; set; }

        public decimal SharedOriginationShare { get; set; }

        /// <summary>
        /// Computed on every read and never stored; shares of 100, 50 and 25 give 175. The setters
        /// of the three parts are the only way to change it.
        /// </summary>
        public decimal TotalShare => ProductionShare + SoleOriginationShare + SharedOriginationShare;

        public RevenueAndCommissionsSummaryLine() {
        }
    }

    /// <summary>
    /// Criteria for the revenue and commissions report. Lowercase property names are used as they
    /// stand.
    /// </summary>
    public class RevenueAndCommissionsReportFilter {
        public Guid? companyId { get; set; }

        public Guid? userId { get; set; }

        public string companyName { get; set; }

        public string userName { get; set; }

        public DateTime? invoiceDateStart { get; set; }

        public DateTime? invoiceDateEnd { get; set; }

        public DateTime? paymentReceivedDateStart { get; set; }

        public DateTime? paymentReceivedDateEnd { get; set; }

        public int billingPartnerFieldId { get; set; }

        public bool usePartners { get; set; }

        public bool isSummaryReport { get; set; }

        /// <summary>
        /// Nullable bool, so it can express true, false or unset; the constructor leaves it unset.
        /// </summary>
        public bool? postedFilter { get; set; }

        /// <summary>
        /// The constructor assigns the same null and false values the fields would already have.
        /// billingPartnerFieldId, companyName and userName are not set and stay 0 and null.
        /// </summary>
        public RevenueAndCommissionsReportFilter() {
            companyId = null;
            userId = null;
            invoiceDateStart = null;
            invoiceDateEnd = null;
            paymentReceivedDateStart = null;
            paymentReceivedDateEnd = null;
            usePartners = false;
            isSummaryReport = false;
            postedFilter = null;
        }
    }

    /// <summary>
    /// One row of the timekeeper analysis per user and period, with hour and fee breakdowns
    /// supplied by the caller; none of the values are computed from each other here.
    /// </summary>
    public class TimekeeperAnalysisLine {
        public Guid? UserId { get; set; }

        public string UserName { get; set; }

        public string Period { get; set; }

        public decimal TotalHours { get; set; }

        public decimal NonBillHours { get; set; }

        public decimal BillableHours { get; set; }

        public decimal BillableValue { get; set; }

        public decimal BilledFees { get; set; }

        public decimal BilledHours { get; set; }

        public decimal BilledRate { get; set; }

        public decimal CreditHours { get; set; }

        public decimal FeesReceived { get; set; }

        public decimal UnbilledHours { get; set; }

        public decimal UnbilledAmount { get; set; }

        public TimekeeperAnalysisLine() {
        }
    }

    /// <summary>
    /// Serialized by DataContractSerializer, which writes only the members marked DataMember; all
    /// three here are marked.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class OriginatorGroup {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Guid groupId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public HashSet<string> originatorsNames { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string originatorsDisplayString { get; set; }

        /// <summary>
        /// Keeps the set it is given by reference, so later changes to that set show up in the
        /// group. originatorsDisplayString is left null until a caller sets it.
        /// </summary>
        public OriginatorGroup(Guid Id, HashSet<string> orgNames) {
            this.groupId = Id;
            this.originatorsNames = orgNames;
        }
    }

    /// <summary>
    /// Fee receipt lines for one originator group. total is derived from the lines, while
    /// percentOfTotalFees must be set by the caller.
    /// </summary>
    public class FeeReceiptGroupSection {
        public List<FeeReceiptPaymentAllocationLine> allocationLines { get; set; }
        public OriginatorGroup originatorGroup { get; set; }
        /// <summary>
        /// Recomputed on each read; a null list gives 0 instead of throwing.
        /// </summary>
        public decimal total { get {
                decimal t = default(decimal);

                if (this.allocationLines != null) {
                    t = this.allocationLines.Sum(a => a.amount);
                }

                return t;
            }
        }
        public decimal percentOfTotalFees { get; set; }
        
        /// <summary>
        /// Merges lines with the same timeKeeper into one line whose amount is the group sum and
        /// whose grpId comes from the first line in that group. Groups keep the order in which each
        /// timekeeper first appears. For example, (A,100), (B,50), (A,25) become (A,125), (B,50),
        /// and total is unchanged at 175. The new lines have groupTotal 0, so
        /// percentOfOriginatingFee is empty until groupTotal is set again. allocationLines must be
        /// non-null here, because LINQ GroupBy throws on a null source.
        /// </summary>
        public void groupAllocationLines() {
            this.allocationLines = this.allocationLines.GroupBy(l => l.timeKeeper).Select(cl => new FeeReceiptPaymentAllocationLine(cl.Key, cl.Sum(c => c.amount), cl.First().grpId)).ToList();
        }
    }

    /// <summary>
    /// One timekeeper's amount within an originator group. The percentage property has no
    /// DataMember mark and so is not serialized; only the four marked members are.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class FeeReceiptPaymentAllocationLine {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string timeKeeper { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal amount { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Guid grpId { get; set; }
        /// <summary>
        /// Share of this line in groupTotal, formatted with "0.00%", which multiplies by 100: an
        /// amount of 125 with a groupTotal of 500 gives "25.00%".
        /// </summary>
        public string percentOfOriginatingFee { get {
                string r = string.Empty;

                // A groupTotal of zero or below gives an empty string and avoids dividing by zero.
                if (this.groupTotal > default(Decimal)) {
                    r = (this.amount / this.groupTotal).ToString("0.00%");
                }

                return r;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal groupTotal { get; set; }

        public FeeReceiptPaymentAllocationLine(string timeKeeper, decimal amount, Guid grpId) {
            this.timeKeeper = timeKeeper;
            this.amount = amount;
            this.grpId = grpId;
        }
    }

    /// <summary>
    /// Payments grouped under one billable item, with its name and client.
    /// </summary>
    public class GetPaymentsByCaseSummary {
        public string Name { get; set; }

        public string Client { get; set; }

        public Guid BillableId { get; set; }

        public List<Payment> Payments { get; set; }

        /// <summary>
        /// Recomputed on each read; a null Payments list gives 0, and an empty list also sums to 0.
        /// </summary>
        public decimal TotalAmount {
            get {
                decimal t = default(decimal);

                if (this.Payments != null) {
                    t = this.Payments.Sum(a => a.Amount);
                }

                return t;
            }
        }

        public GetPaymentsByCaseSummary() {
        }
    }

    /// <summary>
    /// One payment row, with its date kept as a string exactly as supplied.
    /// </summary>
    public class Payment {
        public string Reference { get; set; }

        public string Date { get; set; }

        public string Type { get; set; }

        public Guid PaymentId { get; set; }

        public decimal Amount { get; set; }

        public string Name { get; set; }

        public Payment() {
        }
    }

    /// <summary>
    /// Criteria for the timekeeper analysis. The constructor sets only the nullable ids, dates and
    /// postedFilter, and all of them to null, which they would be anyway.
    /// </summary>
    public class TimekeeperAnalysisFilter {
        public Guid? companyId { get; set; }

        public Guid? userId { get; set; }

        public string companyName { get; set; }

        public string userName { get; set; }

        public DateTime? dateStart { get; set; }

        public DateTime? dateEnd { get; set; }

        public int clientFieldId { get; set; }

        public bool? postedFilter { get; set; }

        public TimekeeperAnalysisFilter() {
            companyId = null;
            userId = null;
            dateStart = null;
            dateEnd = null;
            postedFilter = null;
        }
    }

    /// <summary>
    /// Per user and category, one amount for each calendar month.
    /// </summary>
    public class MonthlyProductivityLine {
        public Guid? UserId { get; set; }

        public string UserName { get; set; }

        public string Category { get; set; }

        public decimal Jan { get; set; }

        public decimal Feb { get; set; }

        public decimal Mar { get; set; }

        public decimal Apr { get; set; }

        public decimal May { get; set; }

        public decimal Jun { get; set; }

        public decimal Jul { get; set; }

        public decimal Aug { get; set; }

        public decimal Sep { get; set; }

        public decimal Oct { get; set; }

        public decimal Nov { get; set; }

        public decimal Dec { get; set; }

        /// <summary>
        /// A stored value with its own setter, not computed from the twelve month amounts, so the
        /// caller must keep it consistent.
        /// </summary>
        public decimal Total { get; set; }

        public MonthlyProductivityLine() {
        }
    }

    /// <summary>
    /// Criteria for monthly productivity. The year is held as a string, and clientFieldId defaults
    /// to 0.
    /// </summary>
    public class MonthlyProductivityFilter {
        public Guid? companyId { get; set; }

        public Guid? userId { get; set; }

        public string companyName { get; set; }

        public string userName { get; set; }

        public string year { get; set; }

        public int clientFieldId { get; set; }

        public MonthlyProductivityFilter() {
            companyId = null;
            userId = null;
        }
    }

    /// <summary>
    /// One time or billing entry row for the time entries report. Most values are nullable, but
    /// billableObjectId and billingEntryId are plain Guids and default to Guid.Empty when not set.
    /// </summary>
    public class TimeEntriesReportLine {
        public string ClientName { get; set; }

        public Guid? ClientId { get; set; }

        public int? ClientObjectType { get; set; }

        public Guid billableObjectId { get; set; }

        public string billableObjectName { get; set; }

        public DateTime? billingEntryDate { get; set; }

        public Guid billingEntryId { get; set; }

        public int? billingEntrySubType { get; set; }

        public string billingEntryName { get; set; }

        public string InvoiceName { get; set; }

        public Guid? InvoiceId { get; set; }

        public int? FlatFeeArrangementId { get; set; }

        public string InvoiceStatus { get; set; }

        public string billingEntryDescription { get; set; }

        public string billingProductName { get; set; }

        public bool? billingEntryIsNonBillable { get; set; }

        public Guid? billingEntryUserId { get; set; }

        public string billingEntryUserName { get; set; }

        public DateTime? billingStartTime { get; set; }

        public DateTime? billingEndTime { get; set; }

        public decimal? billingQuantity { get; set; }

        public decimal? billingPrice { get; set; }

        public decimal? actualQuantity { get; set; }

        public decimal? creditQuantity { get; set; }

        public bool? billingEntryIsFlatRate { get; set; }

        public decimal? billingEntryAmount { get; set; }

        public bool? billingEntryIsTaxable { get; set; }

        public TimeEntriesReportLine() {
        }
    }

    /// <summary>
    /// Criteria for the time entries report. Several id-type settings come with preset values in
    /// the constructor.
    /// </summary>
    public class TimeEntriesReportFilter {
        public Guid? clientId { get; set; }

        public string clientName { get; set; }

        public Guid? userId { get; set; }

        public string userName { get; set; }

        public Guid? billingObjectId { get; set; }

        public string billingObjectName { get; set; }

        public DateTime? entryDateStart { get; set; }

        public DateTime? entryDateEnd { get; set; }

        public int? billableObjectType { get; set; }

        public string billableObjectTypePluralName { get; set; }

        public string billableObjectTypeSingularName { get; set; }

        public int? billableObjectLookupField { get; set; }

        public int? billableObjectClientFieldId { get; set; }

        public int? invoice_StatusFieldId { get; set; }

        public int? isBilled { get; set; }

        public int? isBillable { get; set; }

        public bool isGrouped { get; set; }

        /// <summary>
        /// Presets billableObjectType, billableObjectClientFieldId and invoice_StatusFieldId to
        /// fixed numbers and turns grouping on. A filter built without touching these still carries
        /// those values, while every other nullable stays null.
        /// </summary>
        public TimeEntriesReportFilter() {
            clientId = null;
            userId = null;
            entryDateStart = null;
            entryDateEnd = null;
            billingObjectId = null;
            billableObjectType = 1001;
            billableObjectClientFieldId = 1025;
            invoice_StatusFieldId = 1000183;
            isGrouped = true;
        }
    }
}
