// Stand-in for the Outlook host (Microsoft.Office.Interop.Outlook), written from the add-in's
// calls: the application, its session and its windows, kept in memory. No COM, no mail transport.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// The running Outlook: one session with the default folders and one explorer on the Inbox.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Session = new NameSpace(this);
            Inspectors = new Inspectors(this);
            Explorers = new Explorers();
            Explorers.Open(new Explorer(Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox)));
        }

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        public event ApplicationEvents_11_NewMailExEventHandler NewMailEx;

        public NameSpace Session { get; private set; }
        public Explorers Explorers { get; private set; }
        public Inspectors Inspectors { get; private set; }

        public NameSpace GetNamespace(string Type)
        {
            return Session;
        }

        public Explorer ActiveExplorer()
        {
            return Explorers.Count > 0 ? Explorers[1] : null;
        }

        /// <summary>
        /// The most recently displayed inspector that is still open, or null.
        /// </summary>
        public Inspector ActiveInspector()
        {
            return Inspectors.Count > 0 ? Inspectors[Inspectors.Count] : null;
        }

        public object CreateItem(OlItemType ItemType)
        {
            if (ItemType == OlItemType.olNoteItem)
            {
                return new NoteItem(Session);
            }
            return new MailItem(Session);
        }

        /// <summary>
        /// Host driving: a mail arrives. It is filed in the Inbox and NewMailEx is raised with its EntryID.
        /// </summary>
        public void DeliverNewMail(MailItem mail)
        {
            DeliverToFolder(mail, Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
            if (NewMailEx != null)
            {
                NewMailEx(mail.EntryID);
            }
        }

        /// <summary>
        /// Host driving: a mail arrives straight into a folder, as a server-side rule files it;
        /// Outlook raises no NewMailEx for it.
        /// </summary>
        public void DeliverToFolder(MailItem mail, MAPIFolder folder)
        {
            mail.Receive(Session.CurrentUser.Name);
            mail.Move(folder);
        }

        /// <summary>
        /// Raises ItemSend; false when a handler cancelled the send.
        /// </summary>
        internal bool RaiseItemSend(object item)
        {
            bool cancel = false;
            if (ItemSend != null)
            {
                ItemSend(item, ref cancel);
            }
            return !cancel;
        }
    }

    /// <summary>
    /// The MAPI session: a store holding the default folders, and items found by EntryID.
    /// </summary>
    public class NameSpace
    {
        private readonly MAPIFolder store;
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> defaultFolders = new Dictionary<OlDefaultFolders, MAPIFolder>();

        internal NameSpace(Application application)
        {
            Application = application;
            CurrentUser = new Recipient("Outlook User", "user@localhost", (int)OlMailRecipientType.olOriginator);
            Folders = new Folders(this, null);
            store = Folders.Add("Personal Folders");
            defaultFolders[OlDefaultFolders.olFolderInbox] = store.Folders.Add("Inbox");
            defaultFolders[OlDefaultFolders.olFolderOutbox] = store.Folders.Add("Outbox");
            defaultFolders[OlDefaultFolders.olFolderSentMail] = store.Folders.Add("Sent Items");
            defaultFolders[OlDefaultFolders.olFolderDrafts] = store.Folders.Add("Drafts");
            defaultFolders[OlDefaultFolders.olFolderDeletedItems] = store.Folders.Add("Deleted Items");
        }

        public Application Application { get; private set; }
        public NameSpace Session { get { return this; } }
        public Folders Folders { get; private set; }

        /// <summary>
        /// The profile's own address; a host may set it.
        /// </summary>
        public Recipient CurrentUser { get; set; }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return defaultFolders[FolderType];
        }

        /// <summary>
        /// Throws as Outlook does when no folder of the session holds an item with that EntryID.
        /// </summary>
        public object GetItemFromID(string EntryIDItem, object EntryIDStore)
        {
            foreach (MAPIFolder folder in AllFolders(Folders))
            {
                foreach (object item in folder.Items)
                {
                    if (EntryIDItem != null && item is MailItem && EntryIDItem == ((MailItem)item).EntryID)
                    {
                        return item;
                    }
                }
            }
            throw new COMException("The item with EntryID " + EntryIDItem + " could not be found.");
        }

        public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore)
        {
            foreach (MAPIFolder folder in AllFolders(Folders))
            {
                if (folder.EntryID == EntryIDFolder)
                {
                    return folder;
                }
            }
            throw new COMException("The folder with EntryID " + EntryIDFolder + " could not be found.");
        }

        internal static string NewEntryID()
        {
            return Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        private static IEnumerable<MAPIFolder> AllFolders(Folders folders)
        {
            foreach (MAPIFolder folder in folders)
            {
                yield return folder;
                foreach (MAPIFolder sub in AllFolders(folder.Folders))
                {
                    yield return sub;
                }
            }
        }
    }

    /// <summary>
    /// A main window showing one folder, with the items the user selected in it.
    /// </summary>
    public class Explorer
    {
        private MAPIFolder currentFolder;

        internal Explorer(MAPIFolder folder)
        {
            currentFolder = folder;
            Selection = new Selection();
            CommandBars = new Microsoft.Office.Core.CommandBars();
        }

        public event ExplorerEvents_10_ActivateEventHandler Activate;

        public Microsoft.Office.Core.CommandBars CommandBars { get; private set; }
        public Selection Selection { get; private set; }

        /// <summary>
        /// Changing the folder clears the selection.
        /// </summary>
        public MAPIFolder CurrentFolder
        {
            get { return currentFolder; }
            set
            {
                currentFolder = value;
                Selection.Clear();
            }
        }

        /// <summary>
        /// Host driving: the user selects an item of the current folder.
        /// </summary>
        public void AddToSelection(object Item)
        {
            Selection.Add(Item);
        }

        /// <summary>
        /// Host driving: the window comes to the front and Activate is raised.
        /// </summary>
        public void Display()
        {
            if (Activate != null)
            {
                Activate();
            }
        }
    }

    /// <summary>
    /// 1-based list of the selected items.
    /// </summary>
    public class Selection : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        public int Count { get { return items.Count; } }
        public object this[object Index] { get { return items[Convert.ToInt32(Index) - 1]; } }

        internal void Add(object item)
        {
            if (!items.Contains(item))
            {
                items.Add(item);
            }
        }

        internal void Clear()
        {
            items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// The open main windows, 1-based.
    /// </summary>
    public class Explorers : IEnumerable
    {
        private readonly List<Explorer> explorers = new List<Explorer>();

        public int Count { get { return explorers.Count; } }
        public Explorer this[object Index] { get { return explorers[Convert.ToInt32(Index) - 1]; } }

        internal void Open(Explorer explorer)
        {
            explorers.Add(explorer);
        }

        public IEnumerator GetEnumerator()
        {
            return explorers.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// A window showing one item.
    /// </summary>
    public class Inspector
    {
        internal Inspector(object item)
        {
            CurrentItem = item;
            CommandBars = new Microsoft.Office.Core.CommandBars();
        }

        public object CurrentItem { get; private set; }
        public Microsoft.Office.Core.CommandBars CommandBars { get; private set; }
    }

    /// <summary>
    /// The open item windows, 1-based; displaying an item raises NewInspector.
    /// </summary>
    public class Inspectors : IEnumerable
    {
        private readonly List<Inspector> inspectors = new List<Inspector>();

        internal Inspectors(Application application)
        {
            Application = application;
        }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public Application Application { get; private set; }
        public int Count { get { return inspectors.Count; } }
        public Inspector this[object Index] { get { return inspectors[Convert.ToInt32(Index) - 1]; } }

        internal void Open(Inspector inspector)
        {
            if (inspectors.Contains(inspector))
            {
                return;
            }
            inspectors.Add(inspector);
            if (NewInspector != null)
            {
                NewInspector(inspector);
            }
        }

        internal void Close(Inspector inspector)
        {
            inspectors.Remove(inspector);
        }

        public IEnumerator GetEnumerator()
        {
            return inspectors.ToArray().GetEnumerator();
        }
    }
}
