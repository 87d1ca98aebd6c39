/*
 * A two-list field picker. OnLoad asks the server for the fields already saved for this object
 * type and form type, lists the fields the type owns directly, and splits them into available and
 * chosen. The arrow buttons move single entries between the lists, and OnOK saves the chosen list
 * in the order shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// Chooses the fields a quick form shows: the object type's fields on the left, the chosen
    /// ones (in order) on the right; OK saves them with QuickViewSaveFields.
    /// </summary>
    public class QuickColumns : Form
    {
        private readonly MesaApiUi _mesaApiUi;
        private readonly int _objectType;
        private readonly QuickFormType _formType;
        private readonly ListBox lstAvailable = new ListBox();
        private readonly ListBox lstChosen = new ListBox();

        public QuickColumns(MesaApiUi mesaApiUi, int objectType, QuickFormType formType)
        {
            _mesaApiUi = mesaApiUi;
            _objectType = objectType;
            _formType = formType;
            Text = "Choose Fields";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(440, 300);
            lstAvailable.SetBounds(10, 10, 180, 245);
            lstChosen.SetBounds(250, 10, 180, 245);
            Button btnAdd = new Button { Text = ">" };
            btnAdd.SetBounds(200, 90, 40, 23);
            btnAdd.Click += delegate { Move(lstAvailable, lstChosen); };
            Button btnRemove = new Button { Text = "<" };
            btnRemove.SetBounds(200, 120, 40, 23);
            btnRemove.Click += delegate { Move(lstChosen, lstAvailable); };
            Button btnOK = new Button { Text = "OK" };
            btnOK.SetBounds(274, 265, 75, 23);
            btnOK.Click += OnOK;
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(355, 265, 75, 23);
            Controls.AddRange(new Control[] { lstAvailable, lstChosen, btnAdd, btnRemove, btnOK, btnCancel });
            // No AcceptButton is set, so Enter does not save.
            CancelButton = btnCancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            List<string> chosen = new List<string>();
            DataSet ds = _mesaApiUi.QuickViewGetFields(_objectType, _formType);
            // If there is no data set, no table or no fieldid column, nothing counts as chosen
            // yet.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Columns.Contains("fieldid"))
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                    chosen.Add(MesaUtilsBase.ParseString(row["fieldid"]));
            }
            FindObject.FindObject find = new FindObject.FindObject(_objectType, _mesaApiUi);
            Dictionary<string, FindObject.Field> byId = new Dictionary<string, FindObject.Field>();
            foreach (FindObject.Field field in find.Fields)
            {
                // Fields reached through a chain are left out, and a field id already seen is
                // skipped, so each field appears once.
                if (field.Chain != string.Empty || byId.ContainsKey(field.FieldId))
                    continue;
                byId[field.FieldId] = field;
                // Fields already chosen are held back here and listed on the right below, in their
                // saved order.
                if (!chosen.Contains(field.FieldId))
                    lstAvailable.Items.Add(field);
            }
            foreach (string id in chosen)
            {
                FindObject.Field field;
                // Saved ids that match no direct field are not shown, and they are dropped when OK
                // saves the right-hand list.
                if (byId.TryGetValue(id, out field))
                    lstChosen.Items.Add(field);
            }
        }

        private static void Move(ListBox from, ListBox to)
        {
            object item = from.SelectedItem;
            // With nothing selected the button does nothing.
            if (item == null)
                return;
            from.Items.Remove(item);
            // The item goes to the end of the target list, so added fields are appended to the
            // chosen order.
            to.Items.Add(item);
        }

        private void OnOK(object sender, EventArgs e)
        {
            List<string> fields = new List<string>();
            foreach (FindObject.Field field in lstChosen.Items)
                fields.Add(field.FieldId);
            // Sends the ids in the order shown; an empty right-hand list saves an empty field
            // list.
            _mesaApiUi.QuickViewSaveFields(_objectType, _formType, fields);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
