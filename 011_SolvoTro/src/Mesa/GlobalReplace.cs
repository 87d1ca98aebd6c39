/*
 * Shows a modal dialog that writes one value into one field of every object in a caller-supplied
 * list. On load, the combo is filled with the fields of the object type that pass ValidField.
 * Choosing a field rebuilds a one-row input table for it. OK checks the value, or asks before
 * blanking, and then runs a BackgroundWorker. The worker joins object GUIDs into comma-separated
 * batches and sends each batch through SetFieldValues, reporting progress to the bar and label.
 * Callers must set ObjectType before the form loads and SelectedObjects before OK is pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Domain;
using MesaApi;
using MesaUtilities;

namespace Mesa
{
    public class GlobalReplace : Form
    {
        private Infragistics.Win.Misc.UltraLabel ultraLabel8;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboItemType;
        private Infragistics.Win.Misc.UltraButton ultrabtnCancel;
        private Infragistics.Win.Misc.UltraButton ultrabtnOK;
        private Infragistics.Win.UltraWinProgressBar.UltraProgressBar progress;
        private System.Windows.Forms.CheckBox chkResetToNothing;
        private Infragistics.Win.Misc.UltraLabel lblStatus;
        private SolvoTro.CBTableLayout tableLayout;
        private System.Windows.Forms.PictureBox picFlower;

        /// <summary>
        /// Used to look up schema items, control types and to split field ids.
        /// </summary>
        private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
        private LookupData _selectedObjects = null;
        private int _objectType          = 0;
        private string _fieldId          = string.Empty;
        /// <summary>
        /// Set from the selected field id in cboItemType_ValueChanged, then possibly overridden for
        /// phone or email parents; zero blocks the replace.
        /// </summary>
        private int _itemType            = 0;
        private int _parentItemType      = 0;
        private MesaApiUi _mesaApiUi     = null;
        private BackgroundWorker _worker = null;
        /// <summary>
        /// Written by the worker loop and read by the completed handler to report how far a
        /// cancelled run got.
        /// </summary>
        private int _curIndex            = -1;
        private System.ComponentModel.IContainer components = null;

        public LookupData SelectedObjects
        {
            get
            {
                var ret = _selectedObjects;
                return ret;
            }
            set
            {
                _selectedObjects = value;
            }
        }

        public int ObjectType
        {
            get
            {
                var ret = _objectType;
                return ret;
            }
            set
            {
                _objectType = value;
            }
        }

        /// <summary>
        /// Read-only to callers; it reflects whatever the combo last selected.
        /// </summary>
        public string FieldId
        {
            get
            {
                var ret = _fieldId;
                return ret;
            }
        }

        public int ItemType
        {
            get
            {
                var ret = _itemType;
                return ret;
            }
        }

        public int ParentItemType
        {
            get
            {
                var ret = _parentItemType;
                return ret;
            }
            set
            {
                _parentItemType = value;
            }
        }

        /// <summary>
        /// False until the first OK, because the worker is created lazily.
        /// </summary>
        public bool IsWorking
        {
            get
            {
                bool ret = _worker != null ? _worker.IsBusy : false;
                return ret;
            }
        }

        public GlobalReplace(MesaApiUi mesaApiUi)
        {
            InitializeComponent();
            _mesaApiUi = mesaApiUi;

            tableLayout.AutoScroll = false;
        }

        /// <summary>
        /// Sets the layout's object type before Initialize, so ObjectType must already be assigned
        /// by the caller.
        /// </summary>
        private void GlobalReplace_Load(object sender, EventArgs e)
        {
            tableLayout.DesignedForObjectType = _objectType;
            tableLayout.Initialize(_mesaApiUi);

            try
            {
                LoadItemTypeList(ObjectType);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        /// <summary>
        /// BeginUpdate and EndUpdate wrap the refill, and EndUpdate sits in finally so the combo is
        /// never left suspended if FindObject throws.
        /// </summary>
        private void LoadItemTypeList(int objectType)
        {
            try
            {
                this.cboItemType.BeginUpdate();

                this.cboItemType.Text = string.Empty;
                this.cboItemType.Items.Clear();

                var findObject = new FindObject.FindObject(objectType, _mesaApiUi);
                foreach (var field in findObject.Fields)
                {
                    bool validField = ValidField(field);
                    if (validField)
                    {
                        this.cboItemType.Items.Add(field.FieldId, field.FullLabel);
                    }
                }

                //Select the Nothing level
                string fieldId = MesaSchema.Instance.BuildFieldId(objectType, 1026);
                // Assigning Value goes through the ValueChanged handler wired in
                // InitializeComponent, which builds the input row for the default field.
                this.cboItemType.Value = fieldId;
            }
            finally
            {
                this.cboItemType.EndUpdate();
            }
        }
        /// <summary>
        /// Only direct fields qualify: TopObjectType must equal ObjectType and Chain must be empty.
        /// Item types 1026 and 2 are accepted outright. Types above 100 are accepted unless they
        /// carry a formula or are tagged. Anything else, for example item type 50, is rejected, and
        /// so is a null field.
        /// </summary>
        private bool ValidField(FindObject.Field field)
        {
            bool ret = false;

            bool objectTypesMatch = field != null && field.TopObjectType == field.ObjectType;
            if (objectTypesMatch && string.IsNullOrEmpty(field.Chain))
            {
                bool fieldIsAnItem = field.ItemType == 1026 || field.ItemType == 2;
                if (fieldIsAnItem)
                {
                    ret = true;
                }
                else if (field.ItemType > 100)
                {
                    bool hasFormula = _mesaApiUi.FieldHasFormula(field.ObjectType, field.ItemType);
                    if (hasFormula)
                        ret = false;
                    else
                    {
                        bool fieldIsTag = FieldIsTag(field.ObjectType, field.ItemType);
                        if (fieldIsTag)
                            ret = false;
                        else
                            ret = true;
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// A missing schema item counts as not tagged.
        /// </summary>
        private bool FieldIsTag(int objectType, int itemType)
        {
            SchemaItem item = _requestManager.ItemGet(objectType, itemType);
            bool ret = item != null ? (item.TaggingType > (int)ObjectTaggingTypes.None) : false;
            return ret;
        }

        /// <summary>
        /// ResumeLayout and Refresh sit after the catch, so layout resumes even when building the
        /// row fails, since the handler does not rethrow.
        /// </summary>
        private void TableLayoutBuild()
        {
            this.tableLayout.SuspendLayout();

            try
            { 
                tableLayout.RemoveAllControls();
                // The row is bound to _fieldId, which GetValue later reads back from the table.
                tableLayout.AddRow("Enter new value:", 135, _fieldId, tableLayout.TabIndex + 1);

                tableLayout.ReInitialize(_mesaApiUi);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }

            this.tableLayout.ResumeLayout();
            this.tableLayout.Refresh();
        }

        private void cboItemType_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                _fieldId = this.cboItemType.Value.ParseString();
                int fieldObjectType, fieldParentItem;
                // Only _itemType is kept from the parsed id; the object type and parent outputs
                // are discarded.
                _requestManager.ParseFieldId(_fieldId, out fieldObjectType, out _itemType, out fieldParentItem);

                tableLayout.RemoveAllControls();

                //If a tag is selected adjust the top level _itemType accordingly
                if (_parentItemType > 0)
                {
                    // The control type is looked up on the parent item, not on the chosen field.
                    ItemCtrlType ctrlType = (ItemCtrlType)_requestManager.ItemCtrlTypeGet(_objectType, _parentItemType);
                    if (ctrlType == ItemCtrlType.Phone)
                        _itemType = 1035;
                    else if (ctrlType == ItemCtrlType.Email)
                        _itemType = 1259;
                }

                TableLayoutBuild();
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        private void chkResetToNothing_CheckedChanged(object sender, EventArgs e)
        {
            // While reset is checked, the input row is disabled, and GetValue returns DBNull
            // instead of reading it.
            this.tableLayout.Enabled = !chkResetToNothing.Checked;
        }

        private void ultrabtnOK_Click(object sender, EventArgs e)
        {
            ExecuteReplaceAsync();
        }
        /// <summary>
        /// A non-empty value passes without a prompt. A blank value, or a checked reset box, needs
        /// a Yes to the confirmation. Any exception counts as a refusal.
        /// </summary>
        private bool ValidRequest()
        {
            try
            {
                if (!chkResetToNothing.Checked)
                {
                    object val = this.GetValue();

                    string sval = val.ParseString();
                    if (!string.IsNullOrEmpty(sval))
                        return true;
                }

                var result = MesaUtils.ShowMsgBoxQuestionYesNo("Are you sure you want to set this item to a blank value");
                return (result == DialogResult.Yes);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }

            return false;
        }
        private object GetValue()
        {
            object val = !chkResetToNothing.Checked ? tableLayout.GetValue(_fieldId) : DBNull.Value;
            return val;
        }
        /// <summary>
        /// The worker and its three handlers are created once and reused on later clicks, so
        /// handlers are never attached twice.
        /// </summary>
        private void ExecuteReplaceAsync()
        {
            try
            {
                if (ValidRequest() && _itemType > 0)
                {
                    if (_worker == null)
                    {
                        _worker = new BackgroundWorker();
                        _worker.WorkerReportsProgress = true;
                        _worker.WorkerSupportsCancellation = true;
                        _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
                        _worker.ProgressChanged += new ProgressChangedEventHandler(_worker_ProgressChanged);
                        _worker.DoWork += new DoWorkEventHandler(_worker_DoWork);
                    }

                    if (!this.IsWorking)
                    {
                        // The value is read here on the UI thread and handed to the worker as its
                        // argument, so the worker never reads the input control.
                        object val = this.GetValue();
                        _worker.RunWorkerAsync(val);
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            ExecuteReplace(e.Argument);
            // Setting Cancel from CancellationPending makes RunWorkerCompleted see Cancelled after
            // an early return from ExecuteReplace.
            e.Cancel = _worker.CancellationPending;
        }
        void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string message = e.UserState.ParseString();
            UpdateProgress(e.ProgressPercentage, message);
        }
        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // IsBusy is already false here, so EnableButtons re-enables OK, and the final
            // UpdateProgress hides the busy image. Its empty message leaves the label text alone.
            try
            {
                EnableButtons();

                if (e.Error != null)
                {
                    CustomExceptionHandler.HandleException(e.Error, false, true);
                }
                else if (e.Cancelled)
                {
                    // _curIndex is zero-based, so one is added for the count shown.
                    string message = string.Format("CANCELLED: {0:N0} of {1:N0} items updated", (_curIndex + 1), _selectedObjects.Count);
                    UpdateProgress(-1, message);
                }
                else
                {
                    int iRet = e.Result.ParseInteger();
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            finally
            {
                this.UpdateProgress(-1, string.Empty);
            }
        }

        /// <summary>
        /// GUIDs are appended as 36-character strings with commas between them. A batch is sent
        /// once the text reaches 7900 characters, which takes 214 GUIDs, because 214 × 36 + 213
        /// commas = 7917. Null items and empty GUIDs are skipped. Cancellation is checked before
        /// each item and before each send, so a cancel stops before the next batch. A batch already
        /// sent is not undone.
        /// </summary>
        private void ExecuteReplace(object val)
        {
            var strBuilder = new StringBuilder();
            int maxRecords = _selectedObjects.Count;
            ReportProgress(0, maxRecords);

            if (_objectType > 0 && _itemType > 0)
            {
                NameGuidType item = null;
                Guid curGuid      = Guid.Empty;

                try
                {
                    for (_curIndex = 0; _curIndex < maxRecords; ++_curIndex)
                    {
                        if (_worker.CancellationPending)
                            return;

                        item = _selectedObjects[_curIndex];
                        if (item != null && item.GuidId != Guid.Empty)
                        {
                            if (strBuilder.Length > 0)
                                strBuilder.Append(",");

                            strBuilder.Append(item.GuidId);
                        }

                        if (strBuilder.Length >= 7900)
                        {
                            if (_worker.CancellationPending)
                                return;

                            _mesaApiUi.SetFieldValues(strBuilder.ToString(), _objectType, _parentItemType, _itemType, val);

                            strBuilder.Length = 0;
                            ReportProgress(_curIndex, maxRecords);
                        }
                    }

                    // Sends the remainder that never reached the batch threshold.
                    if (strBuilder.Length > 0)
                    {
                        if (_worker.CancellationPending)
                            return;

                        _mesaApiUi.SetFieldValues(strBuilder.ToString(), _objectType, _parentItemType, _itemType, val);
                    }
                }
                catch (Exception ex)
                {
                    CustomExceptionHandler.HandleException(ex, true);
                }
            }
            else
            {
                throw new ArgumentException("Unable to determine the field to update");
            }

            // After a full loop _curIndex equals maxRecords. ReportProgress increments it past the
            // maximum, so it reports 100 and "All items have been updated".
            ReportProgress(_curIndex, maxRecords);
        }
        /// <summary>
        /// Index 0 posts only the starting message. Any other index is made one-based before
        /// reporting. For example, 213 with 1000 records becomes "214 of 1,000 items updated". A
        /// count at or past the maximum reports 100. An empty list reaches only the index 0 branch.
        /// </summary>
        private void ReportProgress(int curIndex, int maxRecords)
        {
            if (_worker != null)
            {
                if (curIndex == 0)
                {
                    _worker.ReportProgress(0, "Setting field values");
                }
                else
                {
                    ++curIndex;

                    if (curIndex < maxRecords)
                    {
                        int progress = MesaUtilsBase.GetPercent(curIndex, maxRecords);

                        string message = string.Format("{0:N0} of {1:N0} items updated", curIndex, maxRecords);
                        _worker.ReportProgress(progress, message);
                    }
                    else
                    {
                        //At the max
                        _worker.ReportProgress(100, "All items have been updated");
                    }
                }
            }
        }
        /// <summary>
        /// A message that is null or empty keeps the current label text. Callers pass -1 to change
        /// only the label, which leaves the bar untouched as long as its Minimum is at least -1.
        /// Values above Maximum are clamped. The busy image follows IsWorking.
        /// </summary>
        private void UpdateProgress(int percentComplete, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                lblStatus.Visible = true;
                lblStatus.Text = message;
            }

            if (percentComplete > progress.Minimum)
            {
                if (percentComplete > progress.Maximum)
                    percentComplete = progress.Maximum;

                progress.Value = percentComplete;
            }

            picFlower.Visible = IsWorking;
        }
        private void EnableButtons()
        {
            this.ultrabtnOK.Enabled = !this.IsWorking;
            this.ultrabtnCancel.Enabled = true;
        }

        private void ultrabtnCancel_Click(object sender, EventArgs e)
        {
            // Disabled at once so a second click cannot start another cancel; EnableButtons turns
            // it back on when the worker completes.
            this.ultrabtnCancel.Enabled = false;

            if (IsWorking)
            {
                UpdateProgress(-1, "CANCELLING...");
                // The dialog stays open after a cancel; the completed handler shows the partial
                // count.
                _worker.CancelAsync();
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls and wires the handlers that drive the dialog: form Load,
        /// combo ValueChanged, the reset checkbox and both buttons.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.ultraLabel8 = new Infragistics.Win.Misc.UltraLabel();
            this.cboItemType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultrabtnCancel = new Infragistics.Win.Misc.UltraButton();
            this.ultrabtnOK = new Infragistics.Win.Misc.UltraButton();
            this.progress = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this.chkResetToNothing = new System.Windows.Forms.CheckBox();
            this.lblStatus = new Infragistics.Win.Misc.UltraLabel();
            this.picFlower = new System.Windows.Forms.PictureBox();
            this.tableLayout = new SolvoTro.CBTableLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboItemType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFlower)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraLabel8
            // 
            appearance1.AlphaLevel = ((short)(60));
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            appearance1.BackColorAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance1.BorderAlpha = Infragistics.Win.Alpha.Opaque;
            appearance1.ForegroundAlpha = Infragistics.Win.Alpha.Opaque;
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Middle";
            this.ultraLabel8.Appearance = appearance1;
            this.ultraLabel8.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraLabel8.Location = new System.Drawing.Point(12, 12);
            this.ultraLabel8.Name = "ultraLabel8";
            this.ultraLabel8.Size = new System.Drawing.Size(131, 21);
            this.ultraLabel8.TabIndex = 0;
            this.ultraLabel8.Text = "Select field to change:";
            // 
            // cboItemType
            // 
            this.cboItemType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboItemType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboItemType.Location = new System.Drawing.Point(149, 12);
            this.cboItemType.Name = "cboItemType";
            this.cboItemType.Size = new System.Drawing.Size(206, 21);
            this.cboItemType.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboItemType.TabIndex = 1;
            this.cboItemType.ValueChanged += new System.EventHandler(this.cboItemType_ValueChanged);
            // 
            // ultrabtnCancel
            // 
            this.ultrabtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultrabtnCancel.Location = new System.Drawing.Point(280, 152);
            this.ultrabtnCancel.Name = "ultrabtnCancel";
            this.ultrabtnCancel.Size = new System.Drawing.Size(75, 23);
            this.ultrabtnCancel.TabIndex = 7;
            this.ultrabtnCancel.Text = "&Cancel";
            this.ultrabtnCancel.Click += new System.EventHandler(this.ultrabtnCancel_Click);
            // 
            // ultrabtnOK
            // 
            this.ultrabtnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultrabtnOK.Location = new System.Drawing.Point(199, 152);
            this.ultrabtnOK.Name = "ultrabtnOK";
            this.ultrabtnOK.Size = new System.Drawing.Size(75, 23);
            this.ultrabtnOK.TabIndex = 6;
            this.ultrabtnOK.Text = "&OK";
            this.ultrabtnOK.Click += new System.EventHandler(this.ultrabtnOK_Click);
            // 
            // progress
            // 
            this.progress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progress.Location = new System.Drawing.Point(12, 95);
            this.progress.Name = "progress";
            this.progress.Size = new System.Drawing.Size(343, 23);
            this.progress.TabIndex = 4;
            this.progress.Text = "[Percent]";
            // 
            // chkResetToNothing
            // 
            this.chkResetToNothing.AutoSize = true;
            this.chkResetToNothing.Location = new System.Drawing.Point(149, 72);
            this.chkResetToNothing.Name = "chkResetToNothing";
            this.chkResetToNothing.Size = new System.Drawing.Size(138, 17);
            this.chkResetToNothing.TabIndex = 3;
            this.chkResetToNothing.Text = "Reset this field to empty";
            this.chkResetToNothing.UseVisualStyleBackColor = true;
            this.chkResetToNothing.CheckedChanged += new System.EventHandler(this.chkResetToNothing_CheckedChanged);
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance2.TextVAlignAsString = "Middle";
            this.lblStatus.Appearance = appearance2;
            this.lblStatus.Location = new System.Drawing.Point(34, 124);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(321, 16);
            this.lblStatus.TabIndex = 5;
            this.lblStatus.Text = "Setting field values";
            this.lblStatus.Visible = false;
            // 
            // picFlower
            // 
            this.picFlower.Image = SolvoTro.Properties.Resources.flower;
            this.picFlower.Location = new System.Drawing.Point(12, 124);
            this.picFlower.Name = "picFlower";
            this.picFlower.Size = new System.Drawing.Size(16, 16);
            this.picFlower.TabIndex = 8;
            this.picFlower.TabStop = false;
            this.picFlower.Visible = false;
            // 
            // tableLayout
            // 
            this.tableLayout.AlternateRowBackColor = false;
            this.tableLayout.AutoScroll = true;
            this.tableLayout.BackColor = System.Drawing.Color.Transparent;
            this.tableLayout.Border = false;
            this.tableLayout.Caption = "";
            this.tableLayout.CellPadding = 0;
            this.tableLayout.CellSpacing = 0;
            this.tableLayout.Closing = false;
            this.tableLayout.Controller = null;
            this.tableLayout.DataChanged = false;
            this.tableLayout.DesignedForObjectType = 0;
            this.tableLayout.DesignerName = "";
            this.tableLayout.FormDataHolderId = 0;
            this.tableLayout.FormDataId = 0;
            this.tableLayout.Location = new System.Drawing.Point(12, 39);
            this.tableLayout.ManualUpdates = false;
            this.tableLayout.MoreFieldValues = null;
            this.tableLayout.Name = "tableLayout";
            this.tableLayout.PagerControl = false;
            this.tableLayout.PrimarySubType = 0;
            this.tableLayout.QuickNew = null;
            this.tableLayout.RowBackColor = System.Drawing.Color.Transparent;
            this.tableLayout.RowBackColor2 = System.Drawing.Color.Transparent;
            this.tableLayout.Size = new System.Drawing.Size(343, 27);
            this.tableLayout.SubType = 0;
            this.tableLayout.TabIndex = 2;
            this.tableLayout.WatchingObjectType = 0;
            // 
            // GlobalReplace
            // 
            this.AcceptButton = this.ultrabtnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(367, 187);
            this.Controls.Add(this.picFlower);
            this.Controls.Add(this.tableLayout);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.ultrabtnCancel);
            this.Controls.Add(this.ultrabtnOK);
            this.Controls.Add(this.ultraLabel8);
            this.Controls.Add(this.cboItemType);
            this.Controls.Add(this.chkResetToNothing);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(306, 213);
            this.Name = "GlobalReplace";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Replace Fields";
            this.Load += new System.EventHandler(this.GlobalReplace_Load);
            ((System.ComponentModel.ISupportInitialize)(this.cboItemType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFlower)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
