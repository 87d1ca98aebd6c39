/*
 * Data shapes for pre-bill approval and recurring templates. PrebillSnapshotHistory and
 * PrebillApprovalInvoiceInfo group per-item values into separate arrays. TemplatePreloadDetail,
 * TemplateDetail and MemorizedModel set starting values in their constructors, so a new instance
 * is ready to display before the caller fills it.
 */
using System;

namespace MesaUtilities
{
    public class PrebillSnapshotHistory
    {
        public string[] userNames { get; set; }
        public Guid[] userIds { get; set; }
        public DateTime[] snapshotDates { get; set; }
        public string[] colors { get; set; }
        /// <summary>
        /// A count kept apart from the arrays; the class does not derive it from any array length.
        /// </summary>
        public int numberOfVersions { get; set; }
        public string[] versionColors { get; set; }
    }
    public class TemplatePreloadDetail
    {
        public string GenerationDate { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Stores both strings as given, with no parsing or null check.
        /// </summary>
        public TemplatePreloadDetail(string gendate, string desc)
        {
            GenerationDate = gendate;
            Description = desc;
        }
        /// <summary>
        /// Passes the current UTC time and the "s" format string to the ParseDateString extension,
        /// so a new instance is stamped at creation time rather than left null.
        /// </summary>
        public TemplatePreloadDetail()
        {
            GenerationDate = DateTime.UtcNow.ParseDateString("s");
            Description = string.Empty;
        }
    }

    public class TemplateDetail
    {

        public string Name { get; set; }
        public int Quantity { get; set; }
        public int Unit { get; set; }
        public int ReminderQuantity { get; set; }
        public int ReminderUnit { get; set; }
        public bool ReminderActive { get; set; }

        public System.Collections.Generic.List<CBKeyValuePair> ReminderList { get; set; }

        /// <summary>
        /// Gives a new template a name, a quantity of 1 with unit 4, an inactive reminder of 1 with
        /// unit 2, and an empty reminder list, so the list is never null after construction.
        /// </summary>
        public TemplateDetail()
        {
            Name = "New Template";
            Quantity = 1;
            Unit = 4;
            ReminderQuantity = 1;
            ReminderUnit = 2;
            ReminderActive = false;
            ReminderList = new System.Collections.Generic.List<CBKeyValuePair>();

        }
    }

    public class MemorizedModel
    {
        public Guid TemplateId { get; set; }
        public string TemplateName { get; set; }
        public Guid VendorId { get; set; }
        public string VendorName { get; set; }
        public string NextGenerate { get; set; }
        public string RecurrenceType { get; set; }
        public string LastGenerated { get; set; }
        public string Active { get; set; }

        /// <summary>
        /// NextGenerate and LastGenerated start as DateTime.MinValue passed through ParseDateString
        /// with the "MMMM dd, YYYY" pattern, and the status starts as the text "Active".
        /// </summary>
        public MemorizedModel()
        {
            TemplateName = string.Empty;
            VendorName = string.Empty;
            NextGenerate = DateTime.MinValue.ParseDateString("MMMM dd, YYYY");
            RecurrenceType = "None";
            LastGenerated = DateTime.MinValue.ParseDateString("MMMM dd, YYYY");
            Active = "Active";


        }
    }
    /// <summary>
    /// Each member is its own array; the class does not require them to have equal lengths.
    /// </summary>
    public class PrebillApprovalInvoiceInfo
    {
        public Guid[] invoiceList { get; set; }
        public string[] matterNames { get; set; }
        public int[] actionIds { get; set; }
        public string[] actionNames { get; set; }
        public int[] workflowIds { get; set; }
        public Guid[] clientIds { get; set; }
        public Guid[] billableIds { get; set; }
        public int[] statusIds { get; set; }
        public string[] clientNames { get; set; }
        public bool[] hasActionForm { get; set; }
        public string[] actionKeys { get; set; } //eReact support
        public string[] billNumbers { get; set; }
        public DateTime[] billDates { get; set; }
        public bool[] finalApproval { get; set; } //eReact support
        public bool[] outsideApproval { get; set; } //eReact support
        public int[] entryCount { get; set; }
    }
}
