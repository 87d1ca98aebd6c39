// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012:
// UltraComboEditor, a ComboBox whose items are ValueListItems (data value + display text).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraComboEditor : ComboBox, System.ComponentModel.ISupportInitialize
    {
        private readonly AppearanceHolder appearance;
        private ValueListSortStyle sortStyle;
        private bool readOnly, rebuilding;
        private int lastIndex = -1;

        public UltraComboEditor()
        {
            appearance = new AppearanceHolder(() => Appearance.ApplyTo(this));
            Items = new ValueListItemsCollection();
            Items.Changed += (s, e) => Rebuild();
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public new ValueListItemsCollection Items { get; }
        public Appearance Appearance { get => appearance.Value; set => appearance.Value = value; }
        /// <summary>
        /// Stored but never read when items are drawn, unlike Infragistics, where ItemAppearance
        /// sets the look of the items in the drop-down list.
        /// </summary>
        public Appearance ItemAppearance { get; set; } = new Appearance();
        public ImageList ImageList { get; set; }
        /// <summary>
        /// Only stored: the ordinary WinForms drop-down button always shows, whereas in
        /// Infragistics this setting decides when the editor's drop-down button appears.
        /// </summary>
        public ButtonDisplayStyle DropDownButtonDisplayStyle { get; set; }
        public int DropDownListWidth { get => DropDownWidth; set { if (value > 0) DropDownWidth = value; } }
        public bool ReadOnly { get => readOnly; set => readOnly = value; }
        /// <summary>
        /// Only stored: no indicator appears when the text does not fit, while Infragistics shows
        /// one when this is true.
        /// </summary>
        public bool ShowOverflowIndicator { get; set; }

        public ValueListSortStyle SortStyle { get => sortStyle; set { sortStyle = value; Rebuild(); } }

        public new DropDownStyle DropDownStyle
        {
            get => base.DropDownStyle == ComboBoxStyle.DropDownList ? Win.DropDownStyle.DropDownList : Win.DropDownStyle.DropDown;
            set => base.DropDownStyle = value == Win.DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }

        public new AutoCompleteMode AutoCompleteMode
        {
            get
            {
                switch (base.AutoCompleteMode)
                {
                    case System.Windows.Forms.AutoCompleteMode.Append: return Win.AutoCompleteMode.Append;
                    case System.Windows.Forms.AutoCompleteMode.Suggest: return Win.AutoCompleteMode.Suggest;
                    case System.Windows.Forms.AutoCompleteMode.SuggestAppend: return Win.AutoCompleteMode.SuggestAppend;
                    default: return Win.AutoCompleteMode.None;
                }
            }
            set
            {
                AutoCompleteSource = AutoCompleteSource.ListItems;
                base.AutoCompleteMode = value == Win.AutoCompleteMode.Append ? System.Windows.Forms.AutoCompleteMode.Append
                    : value == Win.AutoCompleteMode.Suggest ? System.Windows.Forms.AutoCompleteMode.Suggest
                    : value == Win.AutoCompleteMode.SuggestAppend ? System.Windows.Forms.AutoCompleteMode.SuggestAppend
                    : System.Windows.Forms.AutoCompleteMode.None;
            }
        }

        public new ValueListItem SelectedItem
        {
            get => base.SelectedItem as ValueListItem;
            set => SelectedIndex = value == null ? -1 : base.Items.IndexOf(value);
        }

        /// <summary>The data value of the selected item (the typed text when nothing matches in DropDown style).</summary>
        public object Value
        {
            get
            {
                if (SelectedItem != null) return SelectedItem.DataValue;
                return DropDownStyle == Win.DropDownStyle.DropDown && Text.Length > 0 ? Text : null;
            }
            set
            {
                ValueListItem item = Items.FindByValue(value);
                if (item != null) { SelectedItem = item; return; }
                SelectedIndex = -1;
                if (DropDownStyle == Win.DropDownStyle.DropDown) Text = value?.ToString() ?? string.Empty;
            }
        }

        public event EventHandler ValueChanged;
        public event EventHandler SelectionChanged;

        public void BeginInit() { }
        public void EndInit() { }

        private void Rebuild()
        {
            ValueListItem selected = base.SelectedItem as ValueListItem;
            rebuilding = true;
            try
            {
                Items.Sort(sortStyle);
                base.Items.Clear();
                foreach (ValueListItem item in Items) base.Items.Add(item);
                if (selected != null && Items.Contains(selected)) base.SelectedItem = selected;
            }
            finally { rebuilding = false; }
            if (SelectedIndex != lastIndex) OnSelectedIndexChanged(EventArgs.Empty);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (rebuilding) return;
            if (readOnly && SelectedIndex != lastIndex && Focused) { SelectedIndex = lastIndex; return; }
            lastIndex = SelectedIndex;
            base.OnSelectedIndexChanged(e);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!rebuilding && DropDownStyle == Win.DropDownStyle.DropDown && SelectedIndex < 0) ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            if (readOnly) BeginInvoke((Action)(() => DroppedDown = false));
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (readOnly) e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < base.Items.Count)
            {
                var item = base.Items[e.Index] as ValueListItem;
                var bounds = e.Bounds;
                Image img = item != null && item.HasAppearance ? item.Appearance.GetImage(ImageList) : null;
                if (img != null)
                {
                    int size = Math.Min(bounds.Height, 16);
                    e.Graphics.DrawImage(img, new Rectangle(bounds.X + 1, bounds.Y + (bounds.Height - size) / 2, size, size));
                    bounds.X += size + 3;
                    bounds.Width -= size + 3;
                }
                Color fore = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText
                    : item != null && item.HasAppearance && !item.Appearance.ForeColor.IsEmpty ? item.Appearance.ForeColor : e.ForeColor;
                TextRenderer.DrawText(e.Graphics, base.Items[e.Index].ToString(), e.Font, bounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
            e.DrawFocusRectangle();
        }
    }
}
