// Stand-in for the Outlook host (Microsoft.Office.Interop.Outlook), written from the add-in's
// calls: folders and their items, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// A folder of the session's store; its StoreID is its store's.
    /// </summary>
    public class MAPIFolder
    {
        internal MAPIFolder(NameSpace session, MAPIFolder parent, string name)
        {
            Session = session;
            Parent = parent;
            Name = name;
            EntryID = NameSpace.NewEntryID();
            StoreID = parent == null ? EntryID : parent.StoreID;
            DefaultItemType = OlItemType.olMailItem;
            Items = new Items(this);
            Folders = new Folders(session, this);
        }

        public string Name { get; set; }
        public string EntryID { get; private set; }
        public string StoreID { get; private set; }
        public OlItemType DefaultItemType { get; private set; }
        public Items Items { get; private set; }
        public Folders Folders { get; private set; }
        public object Parent { get; private set; }
        public NameSpace Session { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The sub-folders of a folder (or the stores of the session), 1-based or by name.
    /// </summary>
    public class Folders : IEnumerable
    {
        private readonly List<MAPIFolder> folders = new List<MAPIFolder>();
        private readonly NameSpace session;
        private readonly MAPIFolder parent;

        internal Folders(NameSpace session, MAPIFolder parent)
        {
            this.session = session;
            this.parent = parent;
        }

        public int Count { get { return folders.Count; } }

        public MAPIFolder this[object Index]
        {
            get
            {
                string name = Index as string;
                // A name that matches no folder gives null in this stub, unlike Outlook, which
                // throws.
                return name != null ? folders.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                                    : folders[Convert.ToInt32(Index) - 1];
            }
        }

        public MAPIFolder Add(string Name, object Type = null)
        {
            // Type is ignored, so every new folder keeps the mail item type. In Outlook, Type
            // picks the folder's kind and with it its DefaultItemType.
            MAPIFolder folder = new MAPIFolder(session, parent, Name);
            folders.Add(folder);
            return folder;
        }

        public IEnumerator GetEnumerator()
        {
            return folders.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// The items of a folder, 1-based.
    /// </summary>
    public class Items : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        internal Items(MAPIFolder folder)
        {
            Parent = folder;
        }

        public MAPIFolder Parent { get; private set; }
        public int Count { get { return items.Count; } }
        public object this[object Index] { get { return items[Convert.ToInt32(Index) - 1]; } }

        internal void Put(object item)
        {
            if (!items.Contains(item))
            {
                items.Add(item);
            }
        }

        internal void Take(object item)
        {
            items.Remove(item);
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToArray().GetEnumerator();
        }
    }
}
