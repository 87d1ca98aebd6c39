using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Mesa;
using MesaApi;
using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// Creates an item of an object type from its quick-new fields (QuickViewGetFields with
    /// QuickFormType.QuickNew, which adds the required fields), linked to relatedTo when one is
    /// given. Fields can be preset with SetValue; after OK, CreatedItem is the new item and
    /// FieldsToSave the values it was saved with.
    /// </summary>
    public class QuickNew : Form
    {
        private readonly int _objectType;
        private readonly NameGuidType _relatedTo;
        private readonly bool _profileDoc;
        private readonly CBTableLayout tableLayout = new CBTableLayout();
        private MesaApiUi _mesaApiUi;
        private Dictionary<string, object> _fieldsToSave = new Dictionary<string, object>();
        private NameGuidType _createdItem;
        private bool _preset;

        public QuickNew(int objectType, NameGuidType relatedTo) : this(objectType, relatedTo, false)
        {
        }

        public QuickNew(int objectType, bool profileDoc) : this(objectType, null, profileDoc)
        {
        }

        private QuickNew(int objectType, NameGuidType relatedTo, bool profileDoc)
        {
            _objectType = objectType;
            _relatedTo = relatedTo;
            _profileDoc = profileDoc;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(400, 300);
            tableLayout.SetBounds(10, 10, 380, 245);
            tableLayout.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Button btnSave = new Button { Text = "Save" };
            btnSave.SetBounds(234, 265, 75, 23);
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.Click += OnSave;
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(315, 265, 75, 23);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { tableLayout, btnSave, btnCancel });
            AcceptButton = btnSave;
            CancelButton = btnCancel;
        }

        /// <summary>Builds the field rows over a placeholder; the item is made on Save, so Cancel leaves none.</summary>
        public void Initialize(MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;
            SchemaObject schemaObject = OutlookRequestManager.Instance.GetSchemaObject(_objectType);
            Text = "New " + (schemaObject != null ? schemaObject.Name : string.Empty);
            tableLayout.DesignedForObjectType = _objectType;
            tableLayout.QuickNew = this;
            // The placeholder gives no edit right; the fields stay editable when presets reload them.
            tableLayout.ForceEditRights = true;
            int tabIndex = 0;
            DataSet fields = mesaApiUi.QuickViewGetFields(_objectType, QuickFormType.QuickNew);
            if (fields != null && fields.Tables.Count > 0)
            {
                foreach (DataRow row in fields.Tables[0].Rows)
                {
                    string fieldId = MesaUtilsBase.ParseString(row["fieldid"]);
                    tableLayout.AddRow(FieldLabelText(fieldId), 120, fieldId, tabIndex++);
                }
            }
            if (tabIndex == 0)
                tableLayout.AddRow("Name", 120, MesaSchema.Instance.BuildFieldId(_objectType, (int)ObjectField.Name), tabIndex++);
            tableLayout.RecalcLayout();
            tableLayout.Initialize(mesaApiUi);
            tableLayout.Controller.NewPlaceholder(_objectType);
        }

        private static string FieldLabelText(string fieldId)
        {
            SchemaItem item = OutlookRequestManager.Instance.ItemGetFromFieldId(fieldId);
            return item != null ? item.Label : fieldId;
        }

        /// <summary>Presets a field of the new item.</summary>
        public void SetValue(int itemType, object value)
        {
            _preset = true;
            tableLayout.Controller.SetValue(itemType, value, true);
            // That reloads only the controls of the type's own fields; a phone or e-mail field's control
            // is bound to its row's type (58, 7), so the controls are reloaded all.
            tableLayout.LoadControls();
        }

        public bool ProfileDoc
        {
            get { return _profileDoc; }
        }

        public object FieldsToSave
        {
            get { return _fieldsToSave; }
        }

        public NameGuidType CreatedItem
        {
            get { return _createdItem; }
        }

        private void OnSave(object sender, EventArgs e)
        {
            _fieldsToSave = tableLayout.FieldsToSave();
            // As a form's Save without changes did, nothing is made (the dialog stays) when no field
            // was entered; a preset value counts as entered.
            bool entered = _preset;
            foreach (object value in _fieldsToSave.Values)
                entered |= !MesaUtilsBase.ValueIsEmpty(value);
            if (!entered)
                return;
            tableLayout.Closing = true;
            try
            {
                // New and NewAndLink make the item from the placeholder with the form's values.
                if (_relatedTo != null && _relatedTo.GuidId != Guid.Empty)
                    tableLayout.NewAndLink(_relatedTo.GuidId, _relatedTo.Type);
                else
                    tableLayout.New();
            }
            catch (SecurityException ex)
            {
                // A type the user may not create (e.g. Billing Entries): the API's refusal is shown.
                tableLayout.Closing = false;
                MesaUtils.ShowErrMsg(ex.Message);
                return;
            }
            _createdItem = tableLayout.LoadedItem;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
