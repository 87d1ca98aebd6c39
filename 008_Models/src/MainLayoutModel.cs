/*
 * Values the main page layout needs: the company name, an object or journal entry to go to, and
 * feature switches for maps, rate display, time inputs and connected services.
 */
namespace Models{
    public class MainLayoutModel {
        public string CompanyName { get; set; }
        public bool DisableAutoCall { get; set; }
        public string GoToObjectId { get; set; }
        public string GoToObjectType { get; set; }
        public bool GoToJournalEntry { get; set; }
        public string JournalEntryIntId { get; set; }
        public bool GoogleMapsEnabled { get; set; }
        public bool HideRates { get; set; }
        public bool HideRateTotals { get; set; }
        public bool AlwaysShowAllTimeInputFields { get; set; }
        public bool QuickbooksConnect { get; set; }
        public bool QuickbooksValid { get; set; }
        public bool AutoPaymentToQuickBooks { get; set; }
        public bool NetDocumentsConnect { get; set; }
    }
}
