/*
 * Shows a modal dialog for picking a mail merge template for an item type, and exposes the choice
 * through SelectedTemplateId. The form is the view for two presenters: SourcePresenter fills the
 * item type combo through LoadObjectTypes, and TemplatesPresenter, which is given that source
 * presenter, fills templateTabs and calls PageValidated to enable OK. Changing the item type or
 * the hide-public checkbox reloads the templates. OK or a double-click closes with OK only when
 * the presenter's Validate returns true. The Add Template menu instead opens an HtmlEditor and
 * closes this dialog with Cancel.
 */
using CBMailMerge;
using MesaApi;
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mesa
{
    /// <summary>
    /// Open Mail Merge Template Dialog
    /// </summary>
	public class OpenTemplateView : System.Windows.Forms.Form, ISourceView, ITemplatesView
    {
        private MRUFormPosition _mruFormPosition = null;
        /// <summary>
        /// Value read by SingleObjectType; this class keeps it at -1.
        /// </summary>
        private int _singleObjectType = -1;

        private SourcePresenter _sourcePresenter = null;
        private TemplatesPresenter _templatesPresenter = null;
        private MesaApiUi _mesaApiUi = null;

        public int SingleObjectType { get { return _singleObjectType; } }
        public string ViewName { get { return "OpenTemplateView"; } }
        public bool HidePublicTemplates { get { return this.chkHidePublic.Checked; } set { this.chkHidePublic.Checked = value; } }

        public int SelectedTemplateId
        {
            // Read from the presenter rather than from the tab control's current selection.
            get { return _templatesPresenter.TemplateId; }
        }

        #region Constructors, Destructors and Disposal

        /// <summary>
        /// Constructor
        /// </summary>
        public OpenTemplateView(MesaApiUi mesaApiUi)
		{
            // Runs first so every control exists before the presenters, which hold this form as
            // their view, are created and initialized.
            InitializeComponent();

            _sourcePresenter = new SourcePresenter(this);
            _templatesPresenter = new TemplatesPresenter(this);

            _mruFormPosition = new MRUFormPosition(this, "OpenTemplateView");
            _mesaApiUi = mesaApiUi;

            // The source presenter is initialized before the templates presenter receives it, and
            // templateTabs gets its presenter before that presenter is initialized.
            _sourcePresenter.Initialize(mesaApiUi, true, true);
            templateTabs.Initialize(_templatesPresenter);
            _templatesPresenter.Initialize(mesaApiUi, _sourcePresenter);
		}
        #endregion

        #region ISourceView Implementation
        /// <summary>
        /// Rebuilds the combo and selects the item whose ObjectType equals defaultTo. If several
        /// match, the last one wins. With types 3, 7 and 9 and defaultTo 7, the second item ends up
        /// selected.
        /// </summary>
        public void LoadObjectTypes(List<ObjectTypeInfo> objectTypes, int defaultTo)
        {
            try
            {
                cbxObjectType.BeginUpdate();
                cbxObjectType.Items.Clear();

                List<Infragistics.Win.ValueListItem> itemList = new List<Infragistics.Win.ValueListItem>();
                Infragistics.Win.ValueListItem selected = null;

                ObjectTypeInfo data = null;
                Infragistics.Win.ValueListItem item;
                for (int i = 0; i < objectTypes.Count; i++)
                {
                    data = objectTypes[i];

                    item = AddObjectType(data);

                    if (data.ObjectType == defaultTo)
                    {
                        selected = item;
                    }
                }

                // With no match, nothing is selected, because the items were cleared above.
                if (selected != null)
                {
                    cbxObjectType.SelectedItem = selected; 
                }
            }
            finally
            {
                // Runs in finally so the combo resumes painting even if adding an item throws.
                cbxObjectType.EndUpdate();
            }
        }

        /// <summary>
        /// The ObjectTypeInfo itself is the item's value, which is what lets OnObjectTypeChanged
        /// cast cbxObjectType.Value back to it.
        /// </summary>
        private Infragistics.Win.ValueListItem AddObjectType(ObjectTypeInfo data)
        {
            Infragistics.Win.ValueListItem item = cbxObjectType.Items.Add(data);

            // set image
            item.Appearance.Image = data.Image;

            return item;
        }

        /// <summary>
        /// Left empty; the dialog has no stored query control.
        /// </summary>
        public void LoadStoredQueries(List<StoredQueryInfo> storedQueries, StoredQueryInfo selected) 
        {
        }
        #endregion

        #region ITemplatesView Implementation

        // property for template count - proxy to the template tabs object.
        public int TemplateCount { get { return templateTabs.TemplateCount; } }

        public MergeTemplateInfo SelectedTemplate
        {
            get { return templateTabs.GetSelectedTemplate(); }
        }

        public void ShowNoTemplatesMessage(bool show, string message)
        {
            templateTabs.ShowNoTemplatesMessage(show, message);
        }

        public void LoadTemplatesInfo(string section, List<MergeTemplateInfo> templates)
        {
            templateTabs.LoadTemplatesInfo(section, templates);
        }

        public void ClearTemplates() 
        {
            templateTabs.ClearTemplates();
        }
        #endregion

        #region Events
        /// <summary>
        /// Goes through SaveAndClose, so double-clicking does not close the dialog while validation
        /// fails.
        /// </summary>
        private void OnTemplateDoubleClicked(object sender, System.EventArgs e)
        {
            this.SaveAndClose();
        }

        protected void OnSelectedTemplateChanged(object sender, System.EventArgs e)
        {
            _templatesPresenter.Validate();
        }
        #endregion

        #region ITemplatesView members.

        /// <summary>
        /// Both arguments are ignored. The dialog only closes with OK after validation, and the
        /// caller reads the id from SelectedTemplateId.
        /// </summary>
        public void DisplayTemplateEditor(object api, int templateId) 
        {
            this.SaveAndClose();
        }

        public bool SaveTemplate(object api, MergeTemplateInfo templateInfo)
        {
            bool result = FormHelper.ShowSaveTemplateDialog(api, templateInfo);

            return result;
        }

        /// <summary>
        /// Called by the presenter with the result of its validation; it is the only place here
        /// that enables or disables OK.
        /// </summary>
        public void PageValidated(bool valid)
        {
            this.btnOK.Enabled = valid;
        }

        public bool PromptYesNo(string message)
        {
            bool result = (MesaUtils.ShowMsgBoxQuestionYesNo(message) == DialogResult.Yes) ? true : false;
            return result;
        }

        public void PromptError(string message)
        {
            MesaUtils.ShowErrMsg(message);
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// The handlers are attached only here, so selections made in the combo during construction
        /// do not trigger a reload. LoadTemplates then runs once for the starting state.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            cbxObjectType.ValueChanged += OnObjectTypeChanged;
            chkHidePublic.CheckedChanged += delegate { LoadTemplates(); };
            ultraToolbarsManager1.ToolClick += OnAddTemplate;
            LoadTemplates();
        }

        /// <summary>
        /// Add Template: a new template, empty or from an HTML file, opens in the template editor,
        /// and this dialog closes.
        /// </summary>
        private void OnAddTemplate(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            HtmlEditor editor = null;
            // The keys match the ButtonTools created in InitializeComponent. Any other key, or a
            // cancelled file dialog, leaves editor null, and the dialog stays open.
            if (e.Tool.Key == "CreateTemplate")
                editor = new HtmlEditor();
            else if (e.Tool.Key == "UploadTemplate")
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = "HTML files (*.htm;*.html)|*.htm;*.html|All files (*.*)|*.*" })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        editor = new HtmlEditor(System.IO.File.ReadAllText(dialog.FileName));
            // Reached with a null editor when the key is unknown or no file was chosen.
            if (editor == null)
                return;
            editor.MesaApiUi = _mesaApiUi;
            // Shown without blocking and owned by this dialog's owner, since this dialog closes
            // right afterwards. Cancel keeps the caller from treating the close as a template
            // choice.
            editor.Show(Owner);
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnObjectTypeChanged(object sender, System.EventArgs e)
        {
            // The as cast yields null when no item is selected, and then nothing is reloaded.
            ObjectTypeInfo info = cbxObjectType.Value as ObjectTypeInfo;
            if (info != null)
            {
                // Set before the reload, so a load that reads the type from the shared source
                // presenter sees the new one.
                _sourcePresenter.ObjectType = info.ObjectType;
                LoadTemplates();
            }
        }

        private void LoadTemplates()
        {
            try
            {
                _templatesPresenter.LoadTemplates();
            }
            catch (Exception ex)
            {
                // A failed load is reported here instead of escaping the event handler.
                CustomExceptionHandler.HandleException(ex);
            }
            // Runs even after a failed load, so the OK button matches whatever templates are now
            // shown.
            _templatesPresenter.Validate();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.SaveAndClose();
        }
        #endregion

        #region Private

        private void SaveAndClose()
        {
            // A false result leaves the dialog open with its DialogResult unchanged.
            var result = _templatesPresenter.Validate();

            if (result == true)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
       
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("CreateTemplate");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("UploadTemplate");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("buttonDropDown");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("CreateTemplate");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("UploadTemplate");
            this.cbxObjectType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.labelObjectType = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkHidePublic = new System.Windows.Forms.CheckBox();
            this.templateTabs = new Mesa.TemplateTabs();
            this.btnAddTemplate = new Mesa.MesaDropDownButton();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this.OpenTemplateView_Fill_Panel = new System.Windows.Forms.Panel();
            this._OpenTemplateView_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._OpenTemplateView_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._OpenTemplateView_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._OpenTemplateView_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            ((System.ComponentModel.ISupportInitialize)(this.cbxObjectType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.OpenTemplateView_Fill_Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbxObjectType
            // 
            this.cbxObjectType.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this.cbxObjectType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cbxObjectType.Location = new System.Drawing.Point(12, 37);
            this.cbxObjectType.Name = "cbxObjectType";
            this.cbxObjectType.Size = new System.Drawing.Size(207, 21);
            this.cbxObjectType.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cbxObjectType.TabIndex = 1;
            // 
            // labelObjectType
            // 
            this.labelObjectType.AutoSize = true;
            this.labelObjectType.Location = new System.Drawing.Point(12, 21);
            this.labelObjectType.Name = "labelObjectType";
            this.labelObjectType.Size = new System.Drawing.Size(53, 13);
            this.labelObjectType.TabIndex = 0;
            this.labelObjectType.Text = "Item type:";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOK.Location = new System.Drawing.Point(356, 324);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(437, 324);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // chkHidePublic
            // 
            this.chkHidePublic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkHidePublic.AutoSize = true;
            this.chkHidePublic.Location = new System.Drawing.Point(385, 40);
            this.chkHidePublic.Name = "chkHidePublic";
            this.chkHidePublic.Size = new System.Drawing.Size(127, 17);
            this.chkHidePublic.TabIndex = 2;
            this.chkHidePublic.Text = "Hide public templates";
            this.chkHidePublic.UseVisualStyleBackColor = true;
            // 
            // templateTabs
            // 
            this.templateTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.templateTabs.Location = new System.Drawing.Point(12, 81);
            this.templateTabs.Name = "templateTabs";
            this.templateTabs.Size = new System.Drawing.Size(500, 224);
            this.templateTabs.TabIndex = 3;
            this.templateTabs.SelectedTemplateChanged += new System.EventHandler(this.OnSelectedTemplateChanged);
            this.templateTabs.TemplateDoubleClicked += new System.EventHandler(this.OnTemplateDoubleClicked);
            // 
            // btnAddTemplate
            // 
            this.btnAddTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddTemplate.Location = new System.Drawing.Point(12, 324);
            this.btnAddTemplate.Name = "btnAddTemplate";
            this.btnAddTemplate.PopupItemKey = "buttonDropDown";
            this.btnAddTemplate.PopupItemProvider = this.ultraToolbarsManager1;
            this.btnAddTemplate.Size = new System.Drawing.Size(110, 23);
            this.btnAddTemplate.TabIndex = 18;
            this.btnAddTemplate.Text = "Add Template";
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
            buttonTool1.SharedProps.Caption = "Create Template...";
            buttonTool2.SharedProps.Caption = "Upload Template...";
            popupMenuTool1.SharedProps.Caption = "buttonDropDown";
            popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool3,
            buttonTool4});
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            popupMenuTool1});
            // 
            // OpenTemplateView_Fill_Panel
            // 
            this.OpenTemplateView_Fill_Panel.Controls.Add(this.btnAddTemplate);
            this.OpenTemplateView_Fill_Panel.Controls.Add(this.chkHidePublic);
            this.OpenTemplateView_Fill_Panel.Controls.Add(this.btnCancel);
            this.OpenTemplateView_Fill_Panel.Controls.Add(this.btnOK);
            this.OpenTemplateView_Fill_Panel.Controls.Add(this.cbxObjectType);
            this.OpenTemplateView_Fill_Panel.Controls.Add(this.labelObjectType);
            this.OpenTemplateView_Fill_Panel.Controls.Add(this.templateTabs);
            this.OpenTemplateView_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.OpenTemplateView_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OpenTemplateView_Fill_Panel.Location = new System.Drawing.Point(0, 0);
            this.OpenTemplateView_Fill_Panel.Name = "OpenTemplateView_Fill_Panel";
            this.OpenTemplateView_Fill_Panel.Size = new System.Drawing.Size(524, 359);
            this.OpenTemplateView_Fill_Panel.TabIndex = 0;
            // 
            // _OpenTemplateView_Toolbars_Dock_Area_Left
            // 
            this._OpenTemplateView_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._OpenTemplateView_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._OpenTemplateView_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._OpenTemplateView_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._OpenTemplateView_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 0);
            this._OpenTemplateView_Toolbars_Dock_Area_Left.Name = "_OpenTemplateView_Toolbars_Dock_Area_Left";
            this._OpenTemplateView_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 359);
            this._OpenTemplateView_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _OpenTemplateView_Toolbars_Dock_Area_Right
            // 
            this._OpenTemplateView_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._OpenTemplateView_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._OpenTemplateView_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._OpenTemplateView_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._OpenTemplateView_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(524, 0);
            this._OpenTemplateView_Toolbars_Dock_Area_Right.Name = "_OpenTemplateView_Toolbars_Dock_Area_Right";
            this._OpenTemplateView_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 359);
            this._OpenTemplateView_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _OpenTemplateView_Toolbars_Dock_Area_Top
            // 
            this._OpenTemplateView_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._OpenTemplateView_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._OpenTemplateView_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._OpenTemplateView_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._OpenTemplateView_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._OpenTemplateView_Toolbars_Dock_Area_Top.Name = "_OpenTemplateView_Toolbars_Dock_Area_Top";
            this._OpenTemplateView_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(524, 0);
            this._OpenTemplateView_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _OpenTemplateView_Toolbars_Dock_Area_Bottom
            // 
            this._OpenTemplateView_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._OpenTemplateView_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._OpenTemplateView_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._OpenTemplateView_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._OpenTemplateView_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 359);
            this._OpenTemplateView_Toolbars_Dock_Area_Bottom.Name = "_OpenTemplateView_Toolbars_Dock_Area_Bottom";
            this._OpenTemplateView_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(524, 0);
            this._OpenTemplateView_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // OpenTemplateView
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(524, 359);
            this.Controls.Add(this.OpenTemplateView_Fill_Panel);
            this.Controls.Add(this._OpenTemplateView_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._OpenTemplateView_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._OpenTemplateView_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._OpenTemplateView_Toolbars_Dock_Area_Bottom);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(383, 323);
            this.Name = "OpenTemplateView";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Open Template";
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.cbxObjectType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.OpenTemplateView_Fill_Panel.ResumeLayout(false);
            this.OpenTemplateView_Fill_Panel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Controls declarations

        private IContainer components = null;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cbxObjectType;
        private Label labelObjectType;
        private Button btnOK;
        private Button btnCancel;
        private CheckBox chkHidePublic;
        private TemplateTabs templateTabs;
        private Mesa.MesaDropDownButton btnAddTemplate;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private System.Windows.Forms.Panel OpenTemplateView_Fill_Panel;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _OpenTemplateView_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _OpenTemplateView_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _OpenTemplateView_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _OpenTemplateView_Toolbars_Dock_Area_Bottom;
        #endregion

    }
}
