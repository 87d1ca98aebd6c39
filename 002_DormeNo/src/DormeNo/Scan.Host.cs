namespace DormeNo
{
    public partial class Scan
    {
        /// <summary>
        /// The add-in whose Outlook session holds the folders to scan.
        /// </summary>
        private ThisAddIn outlookApplication;
    }
}
