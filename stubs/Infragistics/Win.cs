// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012:
// the shared pieces of Infragistics.Win (appearances, value lists, enums, data filters).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }
    public enum Alpha { Default, UseAlphaLevel, Opaque, Transparent }
    public enum AutoCompleteMode { None, Append, Suggest, SuggestAppend }
    public enum ButtonDisplayStyle { Always, Never, OnMouseEnter, WhenFocused }
    public enum ConversionDirection { EditorToDisplay, DisplayToEditor }
    public enum DropDownStyle { Default, DropDown, DropDownList }
    public enum GradientAlignment { Default, Element }
    public enum GradientStyle { Default, Vertical, Horizontal }
    public enum HAlign { Default, Left, Center, Right }
    public enum VAlign { Default, Middle }
    public enum HeaderStyle { Default, XPThemed, WindowsXPCommand }
    public enum TextRenderingMode { Default, GDI }
    public enum TextTrimming { Default, None, EllipsisCharacter }
    public enum ToolTipDisplayStyle { Default, BalloonTip }
    public enum UIElementBorderStyle { Default, None, Solid, Dashed, Dotted, Etched }
    public enum UIElementButtonStyle { Default, Button, Flat, FlatBorderless, Borderless, Button3DAutoFlat }
    public enum ValueListSortStyle { None, Ascending }

    /// <summary>Font settings of an appearance; applied to the control's font.</summary>
    public class FontData
    {
        internal event EventHandler Changed;
        /// <summary>
        /// Only bold and underline are kept in this stub; the Infragistics FontData also carries
        /// the font name, size in points, italic and strikeout.
        /// </summary>
        private DefaultableBoolean bold, underline;
        public DefaultableBoolean Bold { get => bold; set { bold = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public DefaultableBoolean Underline { get => underline; set { underline = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public string UnderlineAsString { get => underline.ToString(); set => Underline = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value, true); }

        internal Font Apply(Font font)
        {
            if (font == null) return null;
            FontStyle style = font.Style;
            style = Set(style, FontStyle.Bold, bold);
            style = Set(style, FontStyle.Underline, underline);
            return style == font.Style ? font : new Font(font, style);
        }

        private static FontStyle Set(FontStyle style, FontStyle flag, DefaultableBoolean value) =>
            value == DefaultableBoolean.True ? style | flag : value == DefaultableBoolean.False ? style & ~flag : style;
    }

    /// <summary>Colors, image and font of a control or element; controls apply it when it changes.</summary>
    public class Appearance
    {
        internal event EventHandler Changed;
        private Color backColor = Color.Empty, foreColor = Color.Empty, borderColor = Color.Empty, backColor2 = Color.Empty;
        private object image;
        private FontData fontData;

        public Color BackColor { get => backColor; set { backColor = value; OnChanged(); } }
        public Color BackColor2 { get => backColor2; set { backColor2 = value; OnChanged(); } }
        public Color ForeColor { get => foreColor; set { foreColor = value; OnChanged(); } }
        public Color BorderColor { get => borderColor; set { borderColor = value; OnChanged(); } }
        public Color BorderColor2 { get; set; } = Color.Empty;
        /// <summary>An Image, or an index/key into the owner's image list.</summary>
        public object Image { get => image; set { image = value; OnChanged(); } }
        public Image ImageBackground { get => imageBackground; set { imageBackground = value; OnChanged(); } }
        private Image imageBackground;
        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public HAlign TextHAlign { get => textHAlign; set { textHAlign = value; OnChanged(); } }
        public VAlign TextVAlign { get => textVAlign; set { textVAlign = value; OnChanged(); } }
        private HAlign textHAlign;
        private VAlign textVAlign;
        public string TextHAlignAsString { get => TextHAlign.ToString(); set => TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value, true); }
        public string TextVAlignAsString { get => TextVAlign.ToString(); set => TextVAlign = (VAlign)Enum.Parse(typeof(VAlign), value, true); }
        public Alpha BackColorAlpha { get; set; }
        public Alpha BorderAlpha { get; set; }
        public Alpha ThemedElementAlpha { get; set; }
        public Alpha ForegroundAlpha { get; set; }
        public int AlphaLevel { get; set; }
        /// <summary>
        /// The alpha, gradient, BackColor2 and border settings are only stored in this stub, and
        /// ApplyTo never reads them; Infragistics draws an element's gradient, transparency and
        /// border from them.
        /// </summary>
        public GradientStyle BackGradientStyle { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public TextTrimming TextTrimming { get; set; }
        public FontData FontData
        {
            get
            {
                if (fontData == null) { fontData = new FontData(); fontData.Changed += (s, e) => OnChanged(); }
                return fontData;
            }
        }

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        /// <summary>The image as a bitmap, looking an index or key up in the given image list.</summary>
        internal Image GetImage(ImageList images)
        {
            if (image is Image img) return img;
            if (images != null)
            {
                if (image is int i && i >= 0 && i < images.Images.Count) return images.Images[i];
                if (image is string k && images.Images.ContainsKey(k)) return images.Images[k];
            }
            return null;
        }

        /// <summary>Puts the set colors, font and image on a control.</summary>
        internal void ApplyTo(Control control, ImageList images = null)
        {
            if (control == null) return;
            if (backColor != Color.Empty)
            {
                try { control.BackColor = backColor; }
                catch (ArgumentException) { } // a see-through color on a control that cannot show one
            }
            if (foreColor != Color.Empty) control.ForeColor = foreColor;
            if (fontData != null) control.Font = fontData.Apply(control.Font);
            Image img = GetImage(images);
            if (img != null)
            {
                if (control is ButtonBase b) b.Image = img;
                else if (control is Label l) l.Image = img;
            }
            if (TextHAlign == HAlign.Default && TextVAlign == VAlign.Default) return;
            if (control is Label label) label.TextAlign = Align(label.TextAlign);
            else if (control is ButtonBase button) button.TextAlign = Align(button.TextAlign);
        }

        /// <summary>The alignment with the set horizontal and vertical parts put in.</summary>
        private ContentAlignment Align(ContentAlignment current)
        {
            int bit = 0;
            while ((1 << bit) != (int)current && bit < 11) bit++;
            int row = TextVAlign == VAlign.Middle ? 1 : bit / 4;
            int col = TextHAlign == HAlign.Left ? 0 : TextHAlign == HAlign.Center ? 1 : TextHAlign == HAlign.Right ? 2 : bit % 4;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }

    /// <summary>Holds an appearance and tells its control when it or its content changes.</summary>
    internal sealed class AppearanceHolder
    {
        private readonly Action changed;
        private Appearance appearance;
        public AppearanceHolder(Action changed) { this.changed = changed; }
        public Appearance Value
        {
            get
            {
                if (appearance == null) Value = new Appearance();
                return appearance;
            }
            set
            {
                if (appearance != null) appearance.Changed -= OnChanged;
                appearance = value;
                if (appearance != null) appearance.Changed += OnChanged;
                changed();
            }
        }
        public bool HasValue => appearance != null;
        private void OnChanged(object sender, EventArgs e) => changed();
    }

    /// <summary>An item of a value list: the stored value and the text shown for it.</summary>
    public class ValueListItem
    {
        private Appearance appearance;
        public ValueListItem(object dataValue) : this(dataValue, dataValue?.ToString()) { }
        public ValueListItem(object dataValue, string displayText) { DataValue = dataValue; DisplayText = displayText; }

        public object DataValue { get; set; }
        public string DisplayText { get; set; }
        public object Tag { get; set; }
        public Appearance Appearance { get => appearance ?? (appearance = new Appearance()); set => appearance = value; }
        internal bool HasAppearance => appearance != null;
        public override string ToString() => DisplayText ?? DataValue?.ToString() ?? string.Empty;
    }

    /// <summary>The items of a value list or combo editor.</summary>
    public class ValueListItemsCollection : IEnumerable<ValueListItem>, IEnumerable
    {
        private readonly List<ValueListItem> items = new List<ValueListItem>();
        internal event EventHandler Changed;

        public int Count => items.Count;
        public ValueListItem this[int index] => items[index];

        public ValueListItem Add(ValueListItem item)
        {
            items.Add(item);
            OnChanged();
            return item;
        }
        public ValueListItem Add(object dataValue) => Add(new ValueListItem(dataValue));
        public ValueListItem Add(object dataValue, string displayText) => Add(new ValueListItem(dataValue, displayText));
        public void RemoveAt(int index) { items.RemoveAt(index); OnChanged(); }
        public void Clear() { items.Clear(); OnChanged(); }
        public bool Contains(ValueListItem item) => items.Contains(item);
        public int IndexOf(ValueListItem item) => items.IndexOf(item);
        internal void Sort(ValueListSortStyle style)
        {
            if (style == ValueListSortStyle.None) return;
            items.Sort((a, b) => string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase));
        }
        internal ValueListItem FindByValue(object value)
        {
            foreach (var i in items) if (Equals(i.DataValue, value)) return i;
            return null;
        }
        internal ValueListItem FindByText(string text)
        {
            foreach (var i in items) if (string.Equals(i.ToString(), text, StringComparison.CurrentCultureIgnoreCase)) return i;
            return null;
        }
        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
        public IEnumerator<ValueListItem> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A list of values with display texts, shown by combo editors and combo tools.</summary>
    public class ValueList
    {
        public ValueList(int id) { }
        public ValueListItemsCollection ValueListItems { get; } = new ValueListItemsCollection();
        public ValueListSortStyle SortStyle { get; set; }
        internal ValueListItem FindByDataValue(object value) => ValueListItems.FindByValue(value);
    }

    /// <summary>Converts values between the owner, the editor and the display.</summary>
    public interface IEditorDataFilter
    {
        object Convert(EditorDataFilterConvertArgs conversionArgs);
    }

    public class EditorDataFilterConvertArgs
    {
        public EditorDataFilterConvertArgs(object value, ConversionDirection direction) { Value = value; Direction = direction; }
        public object Value { get; }
        public ConversionDirection Direction { get; }
        public bool Handled { get; set; }
    }

    /// <summary>Design-time editor of a format provider property (no design surface here: returns the value).</summary>
    public class FormatProviderEditor : UITypeEditor { }

    /// <summary>A piece of a control's surface found by a point.</summary>
    public class UIElement
    {
        internal UIElement(Control control, Rectangle rect) { Control = control; Rect = rect; }
        internal Control Control { get; }
        internal Rectangle Rect { get; }
        /// <summary>
        /// This stub has no child elements, so a point gives the element itself or null; the
        /// Infragistics UIElement returns the innermost child element under the point.
        /// </summary>
        public virtual UIElement ElementFromPoint(Point point) => Rect.Contains(point) ? this : null;
    }

    /// <summary>A popup (menu or drop-down) that opens against a source control.</summary>
    public interface IPopupItem
    {
        bool IsDisplayed { get; }
        void Show(PopupInfo info);
        void Close();
        Control SourceControl { get; }
        event EventHandler Closed;
    }

    /// <summary>Where a popup opens: the control it drops from.</summary>
    public class PopupInfo
    {
        public PopupInfo(Control sourceControl) { SourceControl = sourceControl; }
        public Control SourceControl { get; }
    }
}
