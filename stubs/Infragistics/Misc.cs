// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012:
// Infragistics.Win.Misc buttons, labels and group boxes over the WinForms ones.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>A push button with an Appearance (colors, font, image).</summary>
    public class UltraButton : Button
    {
        /// <summary>
        /// Gives the WinForms Button and Label an Infragistics-style Appearance and border settings
        /// by mapping them onto WinForms properties.
        /// </summary>
        private readonly AppearanceHolder appearance;
        private Size imageSize;
        public UltraButton() { appearance = new AppearanceHolder(ApplyAppearance); }
        public Appearance Appearance { get => appearance.Value; set => appearance.Value = value; }
        public Color ImageTransparentColor { get; set; }
        /// <summary>The size the appearance image is drawn at (empty: its own size).</summary>
        public Size ImageSize { get => imageSize; set { imageSize = value; ApplyAppearance(); } }

        private void ApplyAppearance()
        {
            if (!appearance.HasValue) return;
            Appearance.ApplyTo(this, ImageList);
            Image img = Appearance.GetImage(ImageList);
            if (img != null && !imageSize.IsEmpty && img.Size != imageSize) Image = new Bitmap(img, imageSize);
        }
        public DefaultableBoolean UseFlatMode { get => FlatStyle == FlatStyle.Flat ? DefaultableBoolean.True : DefaultableBoolean.Default; set => FlatStyle = value == DefaultableBoolean.True ? FlatStyle.Flat : FlatStyle.Standard; }
        public UIElementButtonStyle ButtonStyle
        {
            get => buttonStyle;
            set
            {
                buttonStyle = value;
                FlatStyle = value == UIElementButtonStyle.Flat || value == UIElementButtonStyle.FlatBorderless || value == UIElementButtonStyle.Borderless ? FlatStyle.Flat : FlatStyle.Standard;
                if (value == UIElementButtonStyle.FlatBorderless || value == UIElementButtonStyle.Borderless) FlatAppearance.BorderSize = 0;
            }
        }
        private UIElementButtonStyle buttonStyle;
        public TextRenderingMode TextRenderingMode { get; set; }
        /// <summary>
        /// ShowFocusRect, ShowOutline and UseOsThemes are stored only here, while Infragistics uses
        /// them when it draws the button.
        /// </summary>
        public bool ShowFocusRect { get; set; } = true;
        public bool ShowOutline { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
    }

    /// <summary>A label with an Appearance and inner/outer border styles.</summary>
    public class UltraLabel : Label
    {
        private readonly AppearanceHolder appearance;
        private UIElementBorderStyle outer;
        public UltraLabel() { appearance = new AppearanceHolder(() => Appearance.ApplyTo(this, ImageList)); }
        public Appearance Appearance { get => appearance.Value; set => appearance.Value = value; }
        /// <summary>
        /// Stored only: just the outer style reaches the WinForms border, whereas Infragistics
        /// draws the inner border too.
        /// </summary>
        public UIElementBorderStyle BorderStyleInner { get; set; }
        public UIElementBorderStyle BorderStyleOuter
        {
            get => outer;
            set
            {
                outer = value;
                BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default ? BorderStyle.None
                    : value == UIElementBorderStyle.Solid || value == UIElementBorderStyle.Dashed || value == UIElementBorderStyle.Dotted ? BorderStyle.FixedSingle : BorderStyle.Fixed3D;
            }
        }
        public TextRenderingMode TextRenderingMode { get; set; }
        public bool WrapText { get; set; } = true;
    }

    /// <summary>A group box.</summary>
    public class UltraGroupBox : GroupBox, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }
}
