/*
 * Builds one label and one data field per address item in a loop, stacked 23 pixels apart. For
 * example, the third pair (City) sits at y 46 with tab indexes 4 and 5, so the tab order runs
 * label then field, row by row.
 */
namespace SolvoTro
{
    using System.Drawing;
    using System.Windows.Forms;
    using Mesa;
    using MesaUtilities;

    /// <summary>
    /// Address panel of a record form (object type 53): street lines, city, state, zip and
    /// country, one labelled field each.
    /// </summary>
    public class Plugin_AddressDetail : WinViewBase
    {
        private static readonly int[] AddressItems =
        {
            AddressFields.Line1, AddressFields.Line2, AddressFields.City,
            AddressFields.State, AddressFields.Zip, AddressFields.Country
        };
        /// <summary>
        /// Matched by index to AddressItems. The blank second label leaves the second street line
        /// under the "Address" label.
        /// </summary>
        private static readonly string[] AddressLabels = { "Address", "", "City", "State", "Zip", "Country" };

        public Plugin_AddressDetail()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            for (int i = 0; i < AddressItems.Length; i++)
            {
                FieldLabel label = new FieldLabel();
                label.ItemType = AddressItems[i];
                label.Location = new Point(0, i * 23);
                label.Size = new Size(90, 21);
                label.Text = AddressLabels[i];
                label.TabIndex = i * 2;
                CBFieldControl field = new CBFieldControl();
                field.FieldId = MesaSchema.Instance.BuildFieldId(AddressFields.ObjectType, AddressItems[i]);
                field.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                field.Location = new Point(96, i * 23);
                field.Size = new Size(211, 21);
                field.TabIndex = i * 2 + 1;
                this.Controls.Add(label);
                this.Controls.Add(field);
            }
            this.BackColor = Color.Transparent;
            this.DesignedForObjectType = AddressFields.ObjectType;
            this.Name = "Plugin_AddressDetail";
            this.PagerControl = true;
            this.Size = new Size(307, AddressItems.Length * 23);
            this.ResumeLayout(false);
        }
    }
}
