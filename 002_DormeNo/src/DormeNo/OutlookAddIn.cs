using Outlook = Microsoft.Office.Interop.Outlook;

namespace DormeNo
{
    /// <summary>
    /// The host side of OutlookAddIn: the add-in it works for, and the hooking of its handlers to
    /// the Outlook events (undone by UninitialiseHandler).
    /// </summary>
    public partial class OutlookAddIn
    {
        private ThisAddIn outlookApp = null;

        public void InitialiseHandler(ThisAddIn addIn)
        {
            outlookApp = addIn;
            outlookNamespace = outlookApp.Application.GetNamespace("MAPI");
            outlookInboxFolder = outlookNamespace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox);
            outlookSentItemsFolder = outlookNamespace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderSentMail);
            outlookExplorers = outlookApp.Application.Explorers;
            outlookInspectors = outlookApp.Application.Inspectors;

            EventMailItemOpen = new Outlook.ItemEvents_10_OpenEventHandler(OutlookApp_MailItemOpen);
            EventCloseInspector = new Outlook.ItemEvents_10_CloseEventHandler(OutlookInspectorsClose);

            outlookInspectors.NewInspector += new Outlook.InspectorsEvents_NewInspectorEventHandler(OutlookInspectors_NewInspector);
            outlookInspectors.NewInspector += new Outlook.InspectorsEvents_NewInspectorEventHandler(OutlookInspectors_AttachClose);
            outlookApp.Application.ItemSend += new Outlook.ApplicationEvents_11_ItemSendEventHandler(Outlook_ItemSend);
            outlookApp.Application.NewMailEx += new Outlook.ApplicationEvents_11_NewMailExEventHandler(Outlook_ItemReceived);
        }

        /// <summary>
        /// Closing a mail window removes the add-in's buttons from it.
        /// </summary>
        private void OutlookInspectors_AttachClose(Outlook.Inspector inspector)
        {
            Outlook.ItemEvents_10_Event item = inspector.CurrentItem as Outlook.ItemEvents_10_Event;
            if (item is Outlook.MailItem)
                item.Close += EventCloseInspector;
        }
    }
}
