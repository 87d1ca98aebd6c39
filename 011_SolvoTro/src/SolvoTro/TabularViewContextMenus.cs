/*
 * Builds context menus for tabular views according to object type. TabularViewContextMenuBuilder
 * maps each registered object type to a builder class and a handler class, falls back to the
 * default pair under key -1, creates both by reflection and has the builder make the menu around
 * the handler. ContextMenuCreatorBase forwards menu events to a handler. ContextMenuHandlerBase
 * gives handlers a cache of the menu's items keyed by tag and a small pool of reusable separators
 * for rebuilding the menu.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolvoTro
{
    class TabularViewContextMenuBuilder
    {
        #region Members
        private TabularViewBase _tabularView;

        private int _objectType;

        /// <summary>
        /// Both maps use the same keys: Activity, Attachment, Note, and -1 for the default pair.
        /// </summary>
        private Dictionary<int, Type> _contextMnuBuilder = new Dictionary<int, Type>();
        private Dictionary<int, Type> _contextMnuHandler = new Dictionary<int, Type>();
        #endregion //Members

        #region Constructor
        public TabularViewContextMenuBuilder(TabularViewBase tabularView, int objectType)
        {
            _contextMnuBuilder.Add((int)MesaUtilities.ObjectType.Activity, typeof(ActivityContextMenuBuilder));
            _contextMnuHandler.Add((int)MesaUtilities.ObjectType.Activity, typeof(ActivityContextMenuHandler));

            _contextMnuBuilder.Add((int)MesaUtilities.ObjectType.Attachment, typeof(AttachmentsContextMenuBuilder));
            _contextMnuHandler.Add((int)MesaUtilities.ObjectType.Attachment, typeof(AttachmentsContextMenuHandler));

            _contextMnuBuilder.Add((int)MesaUtilities.ObjectType.Note, typeof(NotesContextMenuBuilder));
            _contextMnuHandler.Add((int)MesaUtilities.ObjectType.Note, typeof(NotesContextMenuHandler));

            _contextMnuBuilder.Add(-1, typeof(DefaultContextMenuBuilder));
            _contextMnuHandler.Add(-1, typeof(DefaultContextMenuHandler));

            _tabularView = tabularView;
            _objectType = objectType;
        }
        #endregion //Constructor

        #region Public Methods
        public ContextMenuStrip CreateContextMenu(Mesa.MesaApiUi mesaApiUi, int relatedToType)
        {
            // Example: a Note view gets the Notes pair, while an unregistered type such as 99 gets
            // the -1 pair, yet the builder still receives 99 as the object type.
            int keyContextMenuBuilder = -1;

            if (_contextMnuBuilder.ContainsKey(_objectType) && _contextMnuHandler.ContainsKey(_objectType))
            {
                keyContextMenuBuilder = _objectType;
            }
            try
            {
                Type builderType = _contextMnuBuilder[keyContextMenuBuilder];
                Type handlerType = _contextMnuHandler[keyContextMenuBuilder];

                // The builder needs a parameterless constructor and the handler a constructor
                // accepting the tabular view. Any failure here, including a failed cast, goes to
                // the exception handler and null is returned.
                IContextMenuBuilder contextMnuBuilder = (IContextMenuBuilder)Activator.CreateInstance(builderType);
                IContextMenuHandler contextMnuHandler = (IContextMenuHandler)Activator.CreateInstance(handlerType, new object[] { _tabularView });

                return contextMnuBuilder.CreateContextMenu(mesaApiUi, relatedToType, _objectType, contextMnuHandler);
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex);
            }
            return null;
        }
        #endregion //Public Methods
    }

    class ContextMenuCreatorBase
    {
        #region Members
        protected IContextMenuHandler _handler;
        protected int _objectType;
        #endregion //Members

        #region Protected Methods
        protected virtual void OnOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The handler receives the CancelEventArgs, so it can cancel the opening.
            _handler.OnOpening(sender, e);
        }

        protected virtual void OnOptionSelected(object sender, EventArgs e)
        {
            // Selections are ignored when no handler is attached.
            if (_handler == null)
            {
                return;
            }
            _handler.OnContextMenuOptionSelected(sender, e);
        }
        #endregion //Protected Methods
    }

    class ContextMenuHandlerHelper
    {
        #region Static methods
        /// <summary>
        /// Checks only the menu's top-level items and skips entries that are not menu items, such
        /// as separators. Returns the first item whose tag reads as the key, or null.
        /// </summary>
        public static ToolStripMenuItem GetMenuItem(ContextMenuStrip contextMenu, string key)
        {
            ToolStripMenuItem item = null;

            for (int i = 0; i < contextMenu.Items.Count; i++)
            {
                item = contextMenu.Items[i] as ToolStripMenuItem;

                if (item == null)
                {
                    continue;
                }

                if (MesaUtilities.MesaUtilsBase.ParseString(item.Tag) == key)
                {
                    return item;
                }
            }
            return null;
        }
        #endregion //Static methods
    }

    class ContextMenuHandlerBase
    {
        #region Members
        protected TabularViewBase _tabularView;

        private int _indexSeparator = 0;

        /// <summary>
        /// Menu items keyed by their tag text; null until CreateItemsCollection runs, and the add,
        /// enable and text methods need it built first.
        /// </summary>
        private Dictionary<string, ToolStripMenuItem> _itemDictionary;

        /// <summary>
        /// Five separators reused across rebuilds; _indexSeparator counts how many have been handed
        /// out since the last reset.
        /// </summary>
        private List<ToolStripSeparator> _stockToolStripSeparator = new List<ToolStripSeparator>();
        #endregion //Members

        #region Constructor
        public ContextMenuHandlerBase()
        {
            _stockToolStripSeparator.Add(new ToolStripSeparator());
            _stockToolStripSeparator.Add(new ToolStripSeparator());
            _stockToolStripSeparator.Add(new ToolStripSeparator());
            _stockToolStripSeparator.Add(new ToolStripSeparator());
            _stockToolStripSeparator.Add(new ToolStripSeparator());
        }
        #endregion //Constructor

        #region Protected methods
        /// <summary>
        /// Builds the cache only on the first call; later calls return at once, even for a
        /// different menu. Two items with the same tag text make Dictionary.Add throw.
        /// </summary>
        protected void CreateItemsCollection(ContextMenuStrip contextMenu)
        {
            if (_itemDictionary != null)
            {
                return;
            }

            _itemDictionary = new Dictionary<string, ToolStripMenuItem>();

            for (int i = 0; i < contextMenu.Items.Count; i++)
            {
                if (!(contextMenu.Items[i] is ToolStripMenuItem))
                {
                    continue;
                }

                ToolStripMenuItem item = contextMenu.Items[i] as ToolStripMenuItem;

                if (item != null)
                {
                    _itemDictionary.Add(MesaUtilities.MesaUtilsBase.ParseString(item.Tag), item);
                }
            }
        }

        /// <summary>
        /// Adds the cached item for the key to the menu and reports whether the key was known.
        /// </summary>
        protected bool AddMenuItem(ContextMenuStrip contextMenu, string mnuKey)
        {
            if (_itemDictionary.ContainsKey(mnuKey))
            {
                contextMenu.Items.Add(_itemDictionary[mnuKey]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unknown keys are ignored here and in SetMenuItemText.
        /// </summary>
        protected void EnableMenuItem(ContextMenuStrip contextMenu, string mnuKey, bool enable)
        {
            if (_itemDictionary.ContainsKey(mnuKey))
            {
                _itemDictionary[mnuKey].Enabled = enable;
            }
        }

        protected void SetMenuItemText(string mnuKey, string text)
        {
            if (_itemDictionary.ContainsKey(mnuKey))
            {
                _itemDictionary[mnuKey].Text = text;
            }
        }

        /// <summary>
        /// Hands out the next pooled separator; after five calls without ResetMenuSeparators it
        /// adds nothing and returns false.
        /// </summary>
        protected bool AddMenuSeparator(ContextMenuStrip contextMenu)
        {
            if (_indexSeparator >= _stockToolStripSeparator.Count)
            {
                return false;
            }

            contextMenu.Items.Add(_stockToolStripSeparator[_indexSeparator]);
            _indexSeparator++;
            return true;
        }

        /// <summary>
        /// Call before rebuilding the menu so the separators are handed out again from the first
        /// one.
        /// </summary>
        protected void ResetMenuSeparators()
        {
            _indexSeparator = 0;
        }
        #endregion //Protected methods
    }
}
