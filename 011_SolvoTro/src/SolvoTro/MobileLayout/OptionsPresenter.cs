/*
 * Drives a two-level options menu and decides which settings view to show. The constructor fills
 * the main menu and the list submenu and maps menu keys to view names. GetChildren feeds the tree,
 * OptionDidChange shows the mapped view, and editors call UpdateDirtyState so the Apply button
 * follows the view's overall dirty state. Changing ObjectType while dirty asks the view to confirm
 * saving before the switch.
 */
using System;
using System.Collections.Generic;

using MesaUtilities;

namespace SolvoTro.MobileLayout
{
    /// <summary>
    /// Menu entry whose ToString returns the description, so list and tree controls display that
    /// text, while Key identifies the entry in the view map.
    /// </summary>
    public class MenuOption
    {
        public int ObjectType;                              // object Type not used
        private string _key;
        private string _description;

        public MenuOption(string key, string description)
        {
            _key = key;
            _description = description;
        }

        public override string ToString()
        {
            return _description;
        }

        public string Key
        {
            get { return _key; }
        }
    }

    public class OptionsPresenter
    {
        public const string VIEW_TYPES = "Types";
        public const string VIEW_FORM = "Form";
        public const string VIEW_DESCLINE = "DescLine";
        public const string VIEW_SUBTITLE = "SubTitle";
        public const string VIEW_SORTBY = "SORTBY";
        public const string VIEW_NONE = "";
        const string MNU_TYPES = "mnuItems";
        const string MNU_LIST = "mnuList";
        const string MNU_FORM = "mnuForm";
        const string MNU_LIST_DESCRIPTION = "mnuListDesc";
        const string MNU_LIST_SUBTITLEFORM = "mnuListSubtitle";
        const string MNU_LIST_SORTBY = "mnuListSortOrder";

        private bool _dirty = false;

        private List<MenuOption> _mainOptions = new List<MenuOption>();
        private List<MenuOption> _listOptions = new List<MenuOption>();

        Dictionary<string, string> _optionViewMap = new Dictionary<string, string>();

        int _objectType;
        // outside presenter editors for option viewers
        IOptionsView _view;

        public OptionsPresenter(IOptionsView view)
        {
            _view = view;

            _mainOptions.Add(new MenuOption(MNU_TYPES, "Item Types"));
            _mainOptions.Add(new MenuOption(MNU_LIST, "List Customization"));
            _mainOptions.Add(new MenuOption(MNU_FORM, "Form Fields"));

            _listOptions.Add(new MenuOption(MNU_LIST_DESCRIPTION, "Description Line"));
            _listOptions.Add(new MenuOption(MNU_LIST_SUBTITLEFORM, "Subtitle"));
            _listOptions.Add(new MenuOption(MNU_LIST_SORTBY, "Sort Order"));

            _optionViewMap.Add(MNU_TYPES, VIEW_TYPES);
            // The list parent and its description entry both map to the description line view, so
            // selecting the parent shows that editor.
            _optionViewMap.Add(MNU_LIST, VIEW_DESCLINE);
            _optionViewMap.Add(MNU_LIST_DESCRIPTION, VIEW_DESCLINE);
            _optionViewMap.Add(MNU_LIST_SUBTITLEFORM, VIEW_SUBTITLE);
            _optionViewMap.Add(MNU_LIST_SORTBY, VIEW_SORTBY);
            _optionViewMap.Add(MNU_FORM, VIEW_FORM);
            // Goes through the property. _objectType starts at 0 and _dirty is false, so no saving
            // prompt happens here.
            ObjectType = 4;
        }

        public bool Dirty
        {
            get { return _dirty; }
        }

        public void UpdateDirtyState()
        {
            // Dirty mirrors the view's answer rather than any single editor's flag.
            _dirty = _view.IsDirty();
            _view.EnableApply(_dirty);
        }

        public System.Collections.IList DataSource
        {
            get { return _mainOptions; }
        }

        public int ObjectType
        {
            get { return _objectType; }
            set
            { 
                // Setting the same type does nothing. A new type triggers ConfirmSaving first only
                // when dirty, and the type changes in either case.
                if (_objectType != value)
                {
                    if (_dirty)
                        _view.ConfirmSaving();
                    _objectType = value;
                }
            }
        }

        public System.Collections.IList GetChildren(int rowIndex, object rowItem)
        {
            System.Collections.IList options;

            // Row 0 gets the main options. Only the list option has children, and null means a
            // node has none; for example, the "Form Fields" item returns null.
            if (rowIndex == 0)
                options = _mainOptions;
            else if (rowItem is MenuOption)
            {
                MenuOption option = (MenuOption)rowItem;
                if (option.Key == MNU_LIST)
                    options = _listOptions;
                else
                    options = null;
            }
            else
                options = null;

            return options;
        }

        public void OptionDidChange()
        {
            // the user clicked on a new option
            MenuOption option = _view.GetSelectedOption();
            // Expects an option to be selected. The list parent is also expanded so its three
            // children appear, and keys without a map entry leave the view unchanged.
            if (option.Key == MNU_LIST)
            {
                _view.ExpandSelectedOption();
            }

            string key = option.Key;
            if (_optionViewMap.ContainsKey(key))
                _view.DisplayView(_optionViewMap[key]);
        }
    }
}
