using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SolvoTro
{
    /// <summary>
    /// At design time this draws a dashed outline, but only when the designed component is a
    /// TabularViewBaseSlim whose BorderStyle is None.
    /// </summary>
    internal class OrgChartDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        /// <summary>
        /// The view being designed.
        /// </summary>
        private TabularViewBaseSlim tabularView;

        /// <summary>
        /// Border color.
        /// </summary>
        private Color BorderColor
        {
            get
            {
                Color color = base.Control.BackColor;
                // Dark backgrounds, with brightness under 0.5, get a lighter shade and light ones
                // a darker shade, so the outline stays visible.
                return ((color.GetBrightness() < 0.5) ? ControlPaint.Light(color) : ControlPaint.Dark(color));
            }
        }

        /// <summary>
        /// Initializes this member with the specified component.
        /// </summary>
        /// <param name="component">The component to designer.</param>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            this.tabularView = component as TabularViewBaseSlim;
        }

        /// <summary>
        /// Handles the painting event.
        /// </summary>
        /// <param name="pe">Arguments for the event.</param>
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            // The outline is drawn before the base adornments so that those adornments paint over
            // it.
            this.DrawBorder(pe, Point.Empty);
            base.OnPaintAdornments(pe);
        }

        /// <summary>
        /// Draws the border of the display area of this designer.
        /// </summary>
        /// <param name="pe">Arguments for the event.</param>
        /// <param name="borderOrigin">Point indicating the upper left hand corner of the Border.</param>
        internal void DrawBorder(PaintEventArgs pe, Point borderOrigin)
        {
            if (this.tabularView != null)
            {
                if (this.tabularView.BorderStyle == BorderStyle.None)
                {
                    using (Pen pen = new Pen(this.BorderColor))
                    {
                        pen.DashStyle = DashStyle.Dash;
                        Rectangle rect = new Rectangle(borderOrigin, Control.ClientSize);
                        // DrawRectangle covers width + 1 pixels, so one is subtracted. A 100 x 50
                        // client area is outlined from 0 to 99 and 0 to 49.
                        rect.Width -= 1;
                        rect.Height -= 1;
                        pe.Graphics.DrawRectangle(pen, rect);
                    }
                }
            }
        }
    }
}
