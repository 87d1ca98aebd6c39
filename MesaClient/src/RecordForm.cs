using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Mesa;
using MesaApi;
using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// The record form the main window opens for an item: the fields of its object type's form
    /// (QuickViewGetFields) in a CBTableLayout, loaded with the item and saved through its
    /// presenter.
    /// </summary>
    public class RecordForm : Form, ISolvoTroForm
    {
        private readonly CBTableLayout tableLayout = new CBTableLayout();
        private readonly NameGuidType _item;

        public RecordForm(MesaApiUi mesaApiUi, IMainForm mainForm, NameGuidType item)
        {
            _item = item;
            Text = item.Name;
            ClientSize = new Size(520, 400);
            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Items.Add("Save", null, delegate { tableLayout.Save(); });
            toolStrip.Items.Add("Close", null, delegate { Close(); });
            tableLayout.Dock = DockStyle.Fill;
            tableLayout.DesignedForObjectType = item.Type;
            tableLayout.MainForm = mainForm;
            Controls.Add(tableLayout);
            Controls.Add(toolStrip);

            int tabIndex = 0;
            DataSet fields = mesaApiUi.QuickViewGetFields(item.Type, QuickFormType.QuickView);
            if (fields != null && fields.Tables.Count > 0)
            {
                foreach (DataRow row in fields.Tables[0].Rows)
                {
                    string fieldId = MesaUtilsBase.ParseString(row["fieldid"]);
                    tableLayout.AddRow(FieldLabelText(fieldId), 120, fieldId, tabIndex++);
                }
            }
            if (tabIndex == 0)
                tableLayout.AddRow("Name", 120, MesaSchema.Instance.BuildFieldId(item.Type, (int)ObjectField.Name), tabIndex++);
            tableLayout.Initialize(mesaApiUi);
            tableLayout.SetCurrentItem(item.GuidId);
        }

        public NameGuidType ShowingNameType
        {
            get { return _item; }
        }

        private static string FieldLabelText(string fieldId)
        {
            SchemaItem schemaItem = OutlookRequestManager.Instance.ItemGetFromFieldId(fieldId);
            return schemaItem != null ? schemaItem.Label : fieldId;
        }
    }
}
