/*
 * Holds grid settings for the documents page and for the details-page documents grid. Both are
 * created in the constructor, and SetDefaultSettings has an empty body.
 */
using MesaUtilities;

namespace Models
{
	public class DocumentsPageSettings
	{
		public CbGridSettings DocumentsGridSettings { get; set; }
		public CbGridSettings DetailsPageDocumentsGridSettings { get; set; }

		public DocumentsPageSettings()
		{
			DocumentsGridSettings = new CbGridSettings();
			DetailsPageDocumentsGridSettings = new CbGridSettings();
		}

		internal void SetDefaultSettings()
		{
		}
	}

}
