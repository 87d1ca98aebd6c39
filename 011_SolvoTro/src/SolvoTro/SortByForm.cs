/*
 * A dialog that lets the user pick one report column and an ascending or descending order. The
 * constructor splits the semicolon-separated sortBy and sortOrder strings and indexes the fields
 * by key; the combo boxes are filled on Load, and only the first entry of each string is used for
 * preselection. After the dialog closes, the caller reads SortBy and SortOrder, which return
 * strings in the same form the constructor parsed, so a sort can round-trip through the form.
 */
#region Namespace Inclusions

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MesaUtilities;

#endregion

namespace SolvoTro {
    public class SortByForm : Form {
        #region Private Fields
        /// <summary>
        /// Keyed by ReportField.Key; when two fields share a key, the first one is kept.
        /// </summary>
        private Dictionary<string, GartaTec.ReportField> _dictionary = new Dictionary<string, GartaTec.ReportField>();
        private int _objectType;
        private Mesa.MesaApiUi _mesaApiUi;
        private Dictionary<string, TabularViewColumnDetail> _columnDetail;
        private List<GartaTec.ReportField> _fields;
        /// <summary>
        /// Split always yields at least one element, so index 0 is always present; an empty string
        /// gives one empty entry.
        /// </summary>
        private string[] _sortBy, _sortOrder;

        private Label label1;
        private ComboBox cbxColumn;
        private Button btnCancel;
        private Button btnOK;
        private Label label2;
        private ComboBox cbxOrder;

        private System.ComponentModel.IContainer components = null;
        #endregion Private Fields

        #region Constructor
        public SortByForm(Mesa.MesaApiUi mesaApiUi, int objectType, List<GartaTec.ReportField> fields, Dictionary<string, TabularViewColumnDetail> colDetail, string sortBy, string sortOrder) {
            _objectType = objectType;
            _mesaApiUi = mesaApiUi;
            _fields = fields;
            _columnDetail = colDetail;

            _sortBy = sortBy.Split(';');
            _sortOrder = sortOrder.Split(';');

            for (int i = 0; i < fields.Count; i++) {
                if (!_dictionary.ContainsKey(fields[i].Key)) {
                    _dictionary.Add(fields[i].Key, fields[i]);
                }
            }

            InitializeComponent();
        }
        #endregion Constructor

        #region Public Properties
        public string SortBy {
            get {
                GartaTec.ReportField @field = cbxColumn.SelectedItem as GartaTec.ReportField;
                if (@field == null) {
                    return string.Empty;
                }
                else if (_objectType == 2) {
                    return @field.ActivityColumnName;
                }

                // Object type 2 is matched by ActivityColumnName and all others by their reporting
                // arguments, the same tests LoadFieldColumns uses to preselect.
                return @field.ToReportingArgs();
            }
        }

        public string SortOrder {
            get {
                // The order index gets a trailing semicolon, so Descending gives "1;"; with no
                // column chosen both properties are empty.
                return (SortBy == string.Empty) ? string.Empty : string.Format("{0};", cbxOrder.SelectedIndex);
            }
        }
        #endregion Public Members

        #region Supporting Methods

        private void LoadColumns() {
            try {
                cbxColumn.BeginUpdate();
                cbxColumn.Items.Clear();

                int selectedIndex = 0;
                selectedIndex = LoadFieldColumns();

                // Index 0 is the empty placeholder, which stays selected when no column matches
                // the incoming sort.
                cbxColumn.SelectedIndex = selectedIndex;
            }
            finally {
                cbxColumn.EndUpdate();
            }
        }

        private int LoadFieldColumns() {
            int selectedIndex = 0;

            FindObject.FindObject findObject = new FindObject.FindObject(_objectType, _mesaApiUi);
            cbxColumn.Items.Add(FindObject.Field.Empty);

            // Items follow the enumeration order of the column details and leave out columns with
            // no matching field; if several match the first sortBy entry, the last one is
            // selected.
            foreach (KeyValuePair<string, TabularViewColumnDetail> kvp in _columnDetail) {
                if (_dictionary.ContainsKey(kvp.Value.Key)) {
                    GartaTec.ReportField field = _dictionary[kvp.Value.Key];
                    int itemIndex = cbxColumn.Items.Add(field);
                    if (_objectType == 2) {
                        if (_sortBy[0] == field.ActivityColumnName) {
                            selectedIndex = itemIndex;
                        }
                    }
                    else {
                        if (_sortBy[0] == field.ToReportingArgs()) {
                            selectedIndex = itemIndex;
                        }
                    }
                }
            }

            return selectedIndex;
        }

        private void LoadSortOrder() {
            try {
                cbxOrder.BeginUpdate();
                cbxOrder.Items.Clear();

                cbxOrder.Items.Add("Ascending");
                cbxOrder.Items.Add("Descending");

                int order = MesaUtilities.MesaUtilsBase.ParseInteger(_sortOrder[0], 0);
                // Index 0 is Ascending and 1 is Descending; a negative value leaves the order
                // unselected, and a value above 1 is out of range for the two items.
                if (order >= 0) {
                    cbxOrder.SelectedIndex = order;
                }
            }
            finally {
                cbxOrder.EndUpdate();
            }
        }
        #endregion Supporting Methods

        #region Events
        /// <summary>
        /// Runs when the form first loads, after the constructor has filled the dictionary and
        /// split the strings.
        /// </summary>
        private void OnLoad(object sender, EventArgs e) {
            LoadColumns();
            LoadSortOrder();
        }
        #endregion Events

        #region Component Code
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK and Cancel carry DialogResult values and are set as AcceptButton and CancelButton, so
        /// Enter and Escape close the dialog with those results.
        /// </summary>
        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.cbxColumn = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cbxOrder = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Column:";
            // 
            // cbxColumn
            // 
            this.cbxColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxColumn.FormattingEnabled = true;
            this.cbxColumn.Location = new System.Drawing.Point(67, 10);
            this.cbxColumn.Name = "cbxColumn";
            this.cbxColumn.Size = new System.Drawing.Size(156, 21);
            this.cbxColumn.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(148, 81);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(67, 81);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Order:";
            // 
            // cbxOrder
            // 
            this.cbxOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxOrder.FormattingEnabled = true;
            this.cbxOrder.Location = new System.Drawing.Point(67, 41);
            this.cbxOrder.Name = "cbxOrder";
            this.cbxOrder.Size = new System.Drawing.Size(156, 21);
            this.cbxOrder.TabIndex = 3;
            // 
            // SortByForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(235, 115);
            this.Controls.Add(this.cbxOrder);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cbxColumn);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SortByForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sort By";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Component Code
    }
}
