namespace DormeNo
{
    public partial class AddinWorker
    {
        /// <summary>
        /// The add-in whose Outlook session gives the user's own address.
        /// </summary>
        private ThisAddIn _outlookApp;
    }
}
