/*
 * Dialog that passes a list of field descriptions to its designer-built Control_Fields panel to
 * load, and closes with OK when the button is pressed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenreZo
{
    public partial class ControlFieldsForm : Form
    {
        Mesa.MesaApiUi _mesaApiUi;
        public int FieldsHeight { get; private set; }
        private List<MesaUtilities.FieldInformation> _Fields;
        const int LABELWIDTH = 140;
        const int PADDING = 6;
        const int RIGHTPADDING = 16;

        public ControlFieldsForm(List<MesaUtilities.FieldInformation> fields)
        {
            // The designer controls must exist before LoadControls is called, so
            // InitializeComponent runs first.
            InitializeComponent();
            control_Fields1.LoadControls(fields);
        }

        private void saveBtn_Click(object sender, EventArgs e)
        {
            // ShowDialog then returns OK; closing the window any other way gives Cancel.
            DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
