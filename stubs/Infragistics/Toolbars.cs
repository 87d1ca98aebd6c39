// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012:
// Infragistics.Win.UltraWinToolbars. The manager keeps the tools by key and shows its toolbars,
// menus and ribbon as WinForms ToolStrips/MenuStrips in the dock areas of its container.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// Mirrors the UltraWinToolbars object model and renders it once, at EndInit, as WinForms
    /// strips. Each tool creates ToolStripItems that register on the root tool of its key. Changes
    /// to shared properties, checked state or values then refresh every registered item. All
    /// toolbars dock at the top, and the ribbon becomes a TabControl of tool strips.
    /// </summary>
    public enum DockedPosition { Left, Right, Top, Bottom }
    public enum RibbonToolSize { Default, Normal, Large }
    public enum RuntimeCustomizationOptions { Default, None }
    public enum StateButtonToolbarDisplayStyle { Default, Glyph }
    public enum ToolDisplayStyle { Default, ImageAndText }
    public enum ToolbarStyle { Default, OfficeXP }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
    public delegate void ToolEventHandler(object sender, ToolEventArgs e);
    public delegate void BeforeToolDropdownEventHandler(object sender, BeforeToolDropdownEventArgs e);

    public class ToolEventArgs : EventArgs
    {
        public ToolEventArgs(ToolBase tool) { Tool = tool; }
        public ToolBase Tool { get; }
    }

    public class ToolClickEventArgs : ToolEventArgs
    {
        public ToolClickEventArgs(ToolBase tool) : base(tool) { }
    }

    public class BeforeToolDropdownEventArgs : CancelEventArgs
    {
        public BeforeToolDropdownEventArgs(ToolBase tool) { Tool = tool; }
        public ToolBase Tool { get; }
    }

    /// <summary>An appearance slot (small or large image set) of a tool.</summary>
    public class AppearancesHolder
    {
        private Appearance appearance;
        internal event EventHandler Changed;
        public Appearance Appearance
        {
            get => appearance ?? (Appearance = new Appearance());
            set { appearance = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
        internal Image Image => appearance?.GetImage(null);
    }

    /// <summary>What all instances of a tool with one key share: caption, enabled, visible, images.</summary>
    public class SharedProps
    {
        private string caption;
        private bool enabled = true, visible = true;
        internal event EventHandler Changed;

        public SharedProps()
        {
            AppearancesSmall.Changed += (s, e) => OnChanged();
            AppearancesLarge.Changed += (s, e) => OnChanged();
        }

        public string Caption { get => caption; set { caption = value; OnChanged(); } }
        public bool Enabled { get => enabled; set { enabled = value; OnChanged(); } }
        public bool Visible { get => visible; set { visible = value; OnChanged(); } }
        public string Category { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public AppearancesHolder AppearancesSmall { get; } = new AppearancesHolder();
        public AppearancesHolder AppearancesLarge { get; } = new AppearancesHolder();
        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>What belongs to one placement of a tool (in one toolbar, group or menu).</summary>
    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
        public RibbonToolSize PreferredSizeOnRibbon { get; set; }
        public RibbonToolSize MinimumSizeOnRibbon { get; set; }
        public string ButtonGroup { get; set; }
        public int Width { get; set; }
    }

    /// <summary>
    /// A tool. The manager's Tools hold the root tool of each key; toolbars, groups and menus
    /// hold instances whose shared properties and state are those of the root tool.
    /// </summary>
    public abstract class ToolBase
    {
        private readonly SharedProps sharedProps = new SharedProps();
        internal readonly List<ToolStripItem> Items = new List<ToolStripItem>();

        protected ToolBase(string key)
        {
            Key = key;
            sharedProps.Changed += (s, e) => Refresh();
        }

        public string Key { get; }
        public object Tag { get; set; }
        public SharedProps SharedProps => Root.sharedProps;
        public SharedProps SharedPropsInternal => sharedProps;
        public InstanceProps InstanceProps { get; } = new InstanceProps();
        internal UltraToolbarsManager ToolbarsManager => Owner?.Manager;

        internal ToolsCollection Owner { get; set; }
        internal ToolBase Root
        {
            get
            {
                var m = Owner?.Manager;
                if (m == null || m.Tools == Owner) return this;
                return m.Tools.Find(Key) ?? this;
            }
        }

        /// <summary>Makes the WinForms item that shows this tool in a toolbar or a menu.</summary>
        internal virtual ToolStripItem CreateItem(bool inMenu, bool large)
        {
            ToolStripItem item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            item.Click += (s, e) => OnUserClick();
            return Register(item, large);
        }

        internal ToolStripItem Register(ToolStripItem item, bool large)
        {
            ToolBase root = Root;
            item.Tag = large;
            root.Items.Add(item);
            root.Apply(item);
            return item;
        }

        internal virtual void OnUserClick() => ToolbarsManager?.RaiseToolClick(Root);

        /// <summary>Shows the current properties on every item of this tool (items dropped from their menus are forgotten).</summary>
        internal void Refresh()
        {
            Items.RemoveAll(i => i.Owner == null);
            foreach (var item in Items) Apply(item);
        }

        internal virtual void Apply(ToolStripItem item)
        {
            SharedProps p = sharedProps;
            bool large = item.Tag is bool b && b;
            item.Text = p.Caption ?? Key;
            item.Enabled = p.Enabled;
            item.Visible = p.Visible;
            Image img = (large ? p.AppearancesLarge.Image : null) ?? p.AppearancesSmall.Image ?? p.AppearancesLarge.Image;
            item.Image = img;
            if (!(item is ToolStripMenuItem))
            {
                item.DisplayStyle = img == null || large || p.DisplayStyle == ToolDisplayStyle.ImageAndText ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
                item.TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
                if (large) item.ImageScaling = ToolStripItemImageScaling.None;
            }
        }
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
    }

    /// <summary>A button that stays down; buttons of one option set exclude each other.</summary>
    public class StateButtonTool : ToolBase
    {
        private bool isChecked;

        public StateButtonTool(string key, string optionSetKey) : base(key) { OptionSetKey = optionSetKey; }

        public string OptionSetKey { get; set; }
        public StateButtonToolbarDisplayStyle ToolbarDisplayStyle { get; set; }

        /// <summary>
        /// Setting Checked from code raises no event here, because only a user click raises
        /// ToolClick, whereas Infragistics raises ToolClick when code changes Checked too.
        /// </summary>
        public bool Checked
        {
            get => ((StateButtonTool)Root).isChecked;
            set
            {
                var root = (StateButtonTool)Root;
                if (root.isChecked == value) return;
                var set = string.IsNullOrEmpty(OptionSetKey) ? null : ToolbarsManager?.OptionSets[OptionSetKey];
                if (!value && user && set != null && !set.AllowAllUp) { root.Refresh(); return; }
                root.isChecked = value;
                if (value && set != null)
                    foreach (ToolBase t in ToolbarsManager.Tools)
                        if (t != root && t is StateButtonTool s && s.OptionSetKey == OptionSetKey && s.isChecked) { s.isChecked = false; s.Refresh(); }
                root.Refresh();
            }
        }
        private bool user;

        internal override void OnUserClick()
        {
            user = true;
            try { Checked = !Checked; } finally { user = false; }
            base.OnUserClick();
        }

        internal override void Apply(ToolStripItem item)
        {
            base.Apply(item);
            if (item is ToolStripButton b) b.Checked = isChecked;
            else if (item is ToolStripMenuItem m) m.Checked = isChecked;
        }
    }

    /// <summary>A menu of tools, shown as a drop-down button or a submenu.</summary>
    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key) : base(key) { Tools = new ToolsCollection(this); }
        public ToolsCollection Tools { get; }

        /// <summary>The tools to show: the root tool's, else this instance's.</summary>
        internal ToolsCollection ShownTools => ((PopupMenuTool)Root).Tools.Count > 0 ? ((PopupMenuTool)Root).Tools : Tools;

        internal override ToolStripItem CreateItem(bool inMenu, bool large)
        {
            ToolStripDropDownItem item = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            item.DropDownItems.Add(new ToolStripSeparator());
            item.DropDownOpening += (s, e) => Fill(item.DropDownItems);
            return Register(item, large);
        }

        /// <summary>Raises BeforeToolDropdown and fills the menu anew; false when cancelled.</summary>
        internal bool Fill(ToolStripItemCollection items)
        {
            var m = ToolbarsManager;
            if (m != null && !m.RaiseBeforeToolDropdown(Root)) return false;
            items.Clear();
            foreach (ToolBase t in ShownTools)
            {
                if (t.InstanceProps.IsFirstInGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(t.CreateItem(true, false));
            }
            return true;
        }
    }

    /// <summary>A combo box tool over a value list; a change raises ToolValueChanged.</summary>
    public class ComboBoxTool : ToolBase
    {
        private ValueList valueList;
        private object value;
        private string text;

        public ComboBoxTool(string key) : base(key) { }

        public ValueList ValueList
        {
            get
            {
                var root = (ComboBoxTool)Root;
                if (root.valueList == null) root.ValueList = new ValueList(0);
                return root.valueList;
            }
            set
            {
                var root = (ComboBoxTool)Root;
                root.valueList = value;
                if (value != null) value.ValueListItems.Changed += (s, e) => root.Refresh();
                root.Refresh();
            }
        }

        public object Value
        {
            get => ((ComboBoxTool)Root).value;
            set
            {
                var root = (ComboBoxTool)Root;
                if (Equals(root.value, value)) return;
                root.value = value;
                root.text = ValueList.FindByDataValue(value)?.DisplayText ?? value?.ToString();
                root.Refresh();
                ToolbarsManager?.RaiseToolValueChanged(root);
            }
        }

        public string Text
        {
            get => ((ComboBoxTool)Root).text ?? string.Empty;
            set
            {
                var root = (ComboBoxTool)Root;
                ValueListItem item = ValueList.ValueListItems.FindByText(value);
                if (item != null) { Value = item.DataValue; return; }
                root.text = value;
                root.value = string.IsNullOrEmpty(value) ? null : value;
                root.Refresh();
                ToolbarsManager?.RaiseToolValueChanged(root);
            }
        }

        internal override ToolStripItem CreateItem(bool inMenu, bool large)
        {
            var combo = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            if (InstanceProps.Width > 0) combo.Width = InstanceProps.Width;
            combo.SelectedIndexChanged += (s, e) =>
            {
                if (applying) return;
                if (combo.SelectedItem is ValueListItem item) Value = item.DataValue;
            };
            return Register(combo, large);
        }
        private bool applying;

        internal override void Apply(ToolStripItem item)
        {
            bool visible = SharedPropsInternal.Visible;
            item.Enabled = SharedPropsInternal.Enabled;
            item.Visible = visible;
            item.ToolTipText = SharedPropsInternal.Caption;
            if (!(item is ToolStripComboBox combo)) return;
            applying = true;
            try
            {
                combo.Items.Clear();
                valueList?.ValueListItems.Sort(valueList.SortStyle);
                if (valueList != null) foreach (ValueListItem i in valueList.ValueListItems) combo.Items.Add(i);
                combo.SelectedItem = valueList?.FindByDataValue(value);
            }
            finally { applying = false; }
        }
    }

    /// <summary>An item of a gallery tool.</summary>
    public class GalleryToolItem
    {
        public GalleryToolItem(string key, string title) { Key = key; Title = title; }
        public string Key { get; }
        public string Title { get; set; }
    }

    /// <summary>The items of a gallery, found by key or index.</summary>
    public class GalleryToolItemCollection : IEnumerable<GalleryToolItem>, IEnumerable
    {
        private readonly List<GalleryToolItem> items = new List<GalleryToolItem>();
        public int Count => items.Count;
        public GalleryToolItem this[string key] => items.Find(i => i.Key == key);
        public GalleryToolItem Add(GalleryToolItem item) { items.Add(item); return item; }
        public bool Exists(string key) => items.Exists(i => i.Key == key);
        public void Clear() => items.Clear();
        public IEnumerator<GalleryToolItem> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A drop-down list of gallery items; picking one makes it the selected item and raises ToolClick.</summary>
    public class PopupGalleryTool : ToolBase
    {
        private readonly GalleryToolItemCollection items = new GalleryToolItemCollection();
        public PopupGalleryTool(string key) : base(key) { }
        public GalleryToolItemCollection Items => ((PopupGalleryTool)Root).items;
        /// <summary>
        /// Stored only: the gallery here is a plain drop-down menu of item titles with no preview
        /// or item images, unlike the Infragistics gallery.
        /// </summary>
        public bool ShowPreviewInRibbon { get; set; }
        public GalleryToolItem SelectedItem { get; set; }

        internal override ToolStripItem CreateItem(bool inMenu, bool large)
        {
            ToolStripDropDownItem item = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            item.DropDownItems.Add(new ToolStripSeparator());
            item.DropDownOpening += (s, e) =>
            {
                item.DropDownItems.Clear();
                foreach (GalleryToolItem g in Items)
                {
                    var gi = new ToolStripMenuItem(g.Title ?? g.Key) { Tag = g, Checked = ((PopupGalleryTool)Root).SelectedItem == g };
                    gi.Click += (s2, e2) =>
                    {
                        ((PopupGalleryTool)Root).SelectedItem = (GalleryToolItem)gi.Tag;
                        ToolbarsManager?.RaiseToolClick(Root);
                    };
                    item.DropDownItems.Add(gi);
                }
            };
            return Register(item, large);
        }
    }

    /// <summary>State buttons that exclude each other.</summary>
    public class OptionSet
    {
        public OptionSet(string key) { Key = key; }
        public string Key { get; }
        public bool AllowAllUp { get; set; } = true;
    }

    public class OptionSetCollection : IEnumerable<OptionSet>, IEnumerable
    {
        private readonly List<OptionSet> sets = new List<OptionSet>();
        internal OptionSet this[string key] => sets.Find(s => s.Key == key);
        public int Add(OptionSet set) { sets.Add(set); return sets.Count - 1; }
        public IEnumerator<OptionSet> GetEnumerator() => sets.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => sets.GetEnumerator();
    }

    /// <summary>Tools found by key or index; owned by the manager, a toolbar, a ribbon group or a popup menu.</summary>
    public class ToolsCollection : IEnumerable<ToolBase>, IEnumerable
    {
        private readonly List<ToolBase> tools = new List<ToolBase>();
        private readonly object owner;
        internal ToolsCollection(object owner) { this.owner = owner; }

        internal UltraToolbarsManager Manager =>
            owner is UltraToolbarsManager m ? m
            : owner is UltraToolbar t ? t.Manager
            : owner is RibbonGroup g ? g.Manager
            : owner is ToolBase tool ? tool.ToolbarsManager : null;

        public int Count => tools.Count;
        public ToolBase this[string key] => Find(key) ?? throw new ArgumentException("No tool with key " + key);
        public bool Exists(string key) => Find(key) != null;
        internal ToolBase Find(string key) => tools.Find(t => t.Key == key);

        public int Add(ToolBase tool) { tool.Owner = this; tools.Add(tool); return tools.Count - 1; }
        public void AddRange(ToolBase[] range) { foreach (var t in range) Add(t); }
        public IEnumerator<ToolBase> GetEnumerator() => tools.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => tools.GetEnumerator();

    }

    public class UltraToolbarSettings
    {
        public DefaultableBoolean FillEntireRow { get; set; }
    }

    /// <summary>A toolbar (or the main menu bar) of the manager.</summary>
    public class UltraToolbar
    {
        public UltraToolbar(string key) { Key = key; Tools = new ToolsCollection(this); }
        public string Key { get; }
        public string Text { get; set; }
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public bool IsMainMenuBar { get; set; }
        public UltraToolbarSettings Settings { get; } = new UltraToolbarSettings();
        public ToolsCollection Tools { get; }
        public ToolsCollection NonInheritedTools => Tools;
        internal UltraToolbarsManager Manager { get; set; }
    }

    public class ToolbarsCollection : IEnumerable<UltraToolbar>, IEnumerable
    {
        private readonly List<UltraToolbar> toolbars = new List<UltraToolbar>();
        private readonly UltraToolbarsManager manager;
        internal ToolbarsCollection(UltraToolbarsManager manager) { this.manager = manager; }
        public int Add(UltraToolbar toolbar) { toolbar.Manager = manager; toolbars.Add(toolbar); return toolbars.Count - 1; }
        public void AddRange(UltraToolbar[] range) { foreach (var t in range) Add(t); }
        public IEnumerator<UltraToolbar> GetEnumerator() => toolbars.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => toolbars.GetEnumerator();
    }

    /// <summary>A group of tools on a ribbon tab.</summary>
    public class RibbonGroup
    {
        public RibbonGroup(string key) { Key = key; Tools = new ToolsCollection(this); }
        public string Key { get; }
        public string Caption { get; set; }
        public ToolsCollection Tools { get; }
        internal RibbonTab Tab { get; set; }
        internal UltraToolbarsManager Manager => Tab?.Ribbon?.Manager;
    }

    public class RibbonGroupCollection : IEnumerable<RibbonGroup>, IEnumerable
    {
        private readonly List<RibbonGroup> groups = new List<RibbonGroup>();
        private readonly RibbonTab tab;
        internal RibbonGroupCollection(RibbonTab tab) { this.tab = tab; }
        public int Add(RibbonGroup group) { group.Tab = tab; groups.Add(group); return groups.Count - 1; }
        public void AddRange(RibbonGroup[] range) { foreach (var g in range) Add(g); }
        public IEnumerator<RibbonGroup> GetEnumerator() => groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => groups.GetEnumerator();
    }

    public class RibbonTab
    {
        public RibbonTab(string key) { Key = key; Groups = new RibbonGroupCollection(this); }
        public string Key { get; }
        public string Caption { get; set; }
        public RibbonGroupCollection Groups { get; }
        internal Ribbon Ribbon { get; set; }
    }

    public class RibbonTabCollection : IEnumerable<RibbonTab>, IEnumerable
    {
        private readonly List<RibbonTab> tabs = new List<RibbonTab>();
        private readonly Ribbon ribbon;
        internal RibbonTabCollection(Ribbon ribbon) { this.ribbon = ribbon; }
        public int Count => tabs.Count;
        public int Add(RibbonTab tab) { tab.Ribbon = ribbon; tabs.Add(tab); return tabs.Count - 1; }
        public void AddRange(RibbonTab[] range) { foreach (var t in range) Add(t); }
        public IEnumerator<RibbonTab> GetEnumerator() => tabs.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => tabs.GetEnumerator();
    }

    public class RibbonPart
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>The ribbon: its tabs are shown as tab pages holding a strip of their groups' tools.</summary>
    public class Ribbon
    {
        private string caption;
        internal Ribbon(UltraToolbarsManager manager) { Manager = manager; NonInheritedRibbonTabs = new RibbonTabCollection(this); }
        internal UltraToolbarsManager Manager { get; }
        public bool Visible { get; set; }
        /// <summary>The caption the ribbon shows over the form: the form's title.</summary>
        public string Caption
        {
            get => caption;
            set { caption = value; if (Visible) { Form f = Manager.DockWithinContainer?.FindForm(); if (f != null) f.Text = value; } }
        }
        public RibbonTabCollection NonInheritedRibbonTabs { get; }
        /// <summary>
        /// Both parts are stored only, so the ribbon built here has no quick access toolbar or
        /// application menu, whereas Infragistics shows them when Visible is true.
        /// </summary>
        public RibbonPart QuickAccessToolbar { get; } = new RibbonPart();
        public RibbonPart ApplicationMenu { get; } = new RibbonPart();
    }

    /// <summary>A docked edge of the container where the manager shows its toolbars.</summary>
    public class UltraToolbarsDockArea : Panel
    {
        private DockedPosition position;
        public UltraToolbarsManager ToolbarsManager { get; set; }
        public int InitialResizeAreaExtent { get; set; }
        public DockedPosition DockedPosition
        {
            get => position;
            set
            {
                position = value;
                Dock = value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right
                    : value == DockedPosition.Bottom ? DockStyle.Bottom : DockStyle.Top;
            }
        }

        /// <summary>Sizes the area to the strips in it (none: zero).</summary>
        internal void FitContent()
        {
            bool horizontal = Dock == DockStyle.Top || Dock == DockStyle.Bottom;
            int extent = 0;
            foreach (Control c in Controls) extent += horizontal ? c.Height : c.Width;
            if (horizontal) Height = extent; else Width = extent;
        }
    }

    /// <summary>
    /// Keeps the tools by key, shows the toolbars, menus and ribbon in its container and raises
    /// ToolClick, ToolValueChanged and BeforeToolDropdown when the user acts on them.
    /// </summary>
    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly List<Control> shown = new List<Control>();

        public UltraToolbarsManager() { Tools = new ToolsCollection(this); Toolbars = new ToolbarsCollection(this); Ribbon = new Ribbon(this); }
        public UltraToolbarsManager(IContainer container) : this() { container?.Add(this); }

        public ToolsCollection Tools { get; }
        public ToolbarsCollection Toolbars { get; }
        public Ribbon Ribbon { get; }
        public OptionSetCollection OptionSets { get; } = new OptionSetCollection();
        public Control DockWithinContainer { get; set; }
        public Type DockWithinContainerBaseType { get; set; }
        public int DesignerFlags { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public bool Office2007UICompatibility { get; set; }
        public Color ImageTransparentColor { get; set; }
        /// <summary>
        /// LockToolbars, RuntimeCustomizationOptions and ShowQuickCustomizeButton are stored only,
        /// and the strips here can never be moved or customized, whereas Infragistics uses these
        /// settings to allow or lock toolbar moving and customizing.
        /// </summary>
        public bool LockToolbars { get; set; }
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
        public bool ShowQuickCustomizeButton { get; set; }
        public ToolbarStyle Style { get; set; }
        /// <summary>A custom painter the caller may hand in; the WinForms strips paint themselves.</summary>
        public object DrawFilter { get; set; }

        public event ToolClickEventHandler ToolClick;
        public event ToolEventHandler ToolValueChanged;
        public event BeforeToolDropdownEventHandler BeforeToolDropdown;

        internal void RaiseToolClick(ToolBase tool) => ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
        internal void RaiseToolValueChanged(ToolBase tool) => ToolValueChanged?.Invoke(this, new ToolEventArgs(tool));
        internal bool RaiseBeforeToolDropdown(ToolBase tool)
        {
            var e = new BeforeToolDropdownEventArgs(tool);
            BeforeToolDropdown?.Invoke(this, e);
            return !e.Cancel;
        }

        /// <summary>Gives the control a context menu showing the popup menu tool with this key.</summary>
        public void SetContextMenuUltra(Control control, string key)
        {
            if (control == null) return;
            if (string.IsNullOrEmpty(key)) { control.ContextMenuStrip = null; return; }
            var menu = new ContextMenuStrip();
            menu.Items.Add(new ToolStripSeparator());
            menu.Opening += (s, e) =>
            {
                var popup = Tools.Find(key) as PopupMenuTool;
                e.Cancel = popup == null || !popup.Fill(menu.Items) || menu.Items.Count == 0;
            };
            control.ContextMenuStrip = menu;
        }

        public void BeginInit() { }
        /// <summary>
        /// Strips are built only here, so toolbars, tools and tabs added after EndInit stay unshown
        /// until EndInit runs again, whereas Infragistics shows them as they are added.
        /// </summary>
        public void EndInit() => Build();

        /// <summary>Puts the toolbars and the ribbon into the container's dock areas.</summary>
        private void Build()
        {
            Control container = DockWithinContainer;
            if (container == null) return;
            foreach (Control c in shown) c.Parent?.Controls.Remove(c);
            shown.Clear();

            // Toolbars go to the top, in row and column order, under the ribbon.
            var strips = new List<Control>();
            if (Ribbon.Visible && Ribbon.NonInheritedRibbonTabs.Count > 0) strips.Add(BuildRibbon());
            // Every toolbar goes to the top here, since UltraToolbar has no docked position; the
            // manager's other dock areas stay empty and FitContent shrinks them to zero, whereas
            // Infragistics docks toolbars on any edge.
            var bars = new List<UltraToolbar>(Toolbars);
            bars.Sort((a, b) => a.DockedRow != b.DockedRow ? a.DockedRow.CompareTo(b.DockedRow) : a.DockedColumn.CompareTo(b.DockedColumn));
            foreach (UltraToolbar bar in bars)
            {
                ToolStrip strip = bar.IsMainMenuBar ? new MenuStrip() : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
                strip.Text = bar.Text;
                AddTools(strip, bar.Tools, false);
                strips.Add(strip);
            }
            if (Ribbon.Visible && Ribbon.Caption != null) Ribbon.Caption = Ribbon.Caption;

            // Later controls dock outside earlier ones, so add in reverse to keep the first on top.
            UltraToolbarsDockArea area = FindArea(container, DockedPosition.Top);
            for (int i = strips.Count - 1; i >= 0; i--)
            {
                Control strip = strips[i];
                strip.Dock = DockStyle.Top;
                (area ?? container).Controls.Add(strip);
                if (area == null) strip.SendToBack();
                shown.Add(strip);
            }
            foreach (Control c in container.Controls)
                if (c is UltraToolbarsDockArea a && a.ToolbarsManager == this) a.FitContent();
            if (container is Form form && bars.Count > 0)
                foreach (Control c in shown) if (c is MenuStrip ms) form.MainMenuStrip = ms;
        }

        private UltraToolbarsDockArea FindArea(Control container, DockedPosition position)
        {
            foreach (Control c in container.Controls)
                if (c is UltraToolbarsDockArea a && a.ToolbarsManager == this && a.DockedPosition == position) return a;
            return null;
        }

        private static void AddTools(ToolStrip strip, ToolsCollection tools, bool large)
        {
            foreach (ToolBase t in tools)
            {
                if (t.InstanceProps.IsFirstInGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                bool big = large && t.InstanceProps.PreferredSizeOnRibbon == RibbonToolSize.Large;
                strip.Items.Add(t.CreateItem(strip is MenuStrip, big));
            }
        }

        private Control BuildRibbon()
        {
            var tabs = new TabControl { Height = 100 };
            foreach (RibbonTab tab in Ribbon.NonInheritedRibbonTabs)
            {
                // Group captions are not shown: the groups of a tab are only split by separators
                // in one strip, whereas the Infragistics ribbon draws each group with its caption.
                var page = new TabPage(tab.Caption ?? tab.Key);
                var strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Fill, AutoSize = false, ImageScalingSize = new Size(32, 32) };
                foreach (RibbonGroup group in tab.Groups)
                {
                    if (strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                    AddTools(strip, group.Tools, true);
                }
                page.Controls.Add(strip);
                tabs.TabPages.Add(page);
            }
            return tabs;
        }
    }
}
