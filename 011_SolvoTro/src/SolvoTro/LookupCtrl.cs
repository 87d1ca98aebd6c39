using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;
using ElneVik;
using Domain;
using MesaApi;
using MesaUtilities;
using Mesa;
using SolvoTro.Properties;

namespace SolvoTro
{
  /// <summary>
  /// Control to manage lookup for a value.
  /// </summary>
  public class LookupCtrl : CBControlBase
  {
    /// <summary>
    /// Value indicating a private relationship.
    /// </summary>
    public static readonly Guid PRIVATEID = new Guid("99999999-9999-9999-9999-999999999999");
    private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
    private bool _allowFromLinked = true;
    private bool _allowGoto = true;
    private bool _readOnly;
    private IFormView _view;
    private MesaApiUi _mesaApiUi;
    private int _lookupType;
    private NameGuidType _value = new NameGuidType();
    private TextBox _textBox;
    private bool _allowHierarchy = true;
    private Infragistics.Win.Appearance appearanceNormal = new Infragistics.Win.Appearance();
    private Infragistics.Win.Appearance appearanceActive = new Infragistics.Win.Appearance();
    private Color _foreColor = Color.White;
    private Color _backColor = Color.White;
    private System.ComponentModel.IContainer components = null;
    private UltraPictureBox _picLookup;
    private UltraPictureBox _picHierarchy;
    private UltraPictureBox _picQuickView;


    /// <summary>
    /// Initializes a new instance of the <see cref="LookupCtrl"/> class.
    /// </summary>
    public LookupCtrl()
    {
      InitializeComponent();

      // The text box is built in code and is read-only, so a value changes only through the
      // lookup, SetValue or Value.
      _textBox = new TextBox();
      _textBox.ReadOnly = true;
      _textBox.BackColor = Color.White;
      _textBox.BorderStyle = BorderStyle.None;
      _textBox.KeyDown += new KeyEventHandler(this.OnKeyDown);
      _textBox.MouseClick += new MouseEventHandler(this.OnTextBoxMouseClick);
      _textBox.MouseMove += new MouseEventHandler(this.OnTextBoxMouseMove);
      _picQuickView.Visible = false;
      _picHierarchy.Visible = true;

      Controls.Add(_textBox);
      Controls.Add(_picQuickView);
      Controls.Add(_picLookup);
      Controls.Add(_picHierarchy);

      // The two appearances swap on mouse enter and leave to give the buttons their hover look.
      appearanceNormal.ImageBackground = Resources.ButtonBgN;
      appearanceActive.ImageBackground = Resources.ButtonBgA;
      this.BackColor = Color.White;
    }

    /// <summary>
    /// Sets the font of the text box based on the type of lookup.
    /// </summary>
    private void SetTextBoxFont()
    {
      // Private values look like plain text; every other value looks like a blue underlined link.
      if (_value != null && _value.GuidId == PRIVATEID)
      {
        _textBox.ForeColor = Color.Black;
        _textBox.Font = new Font(_textBox.Font, FontStyle.Regular);
      }
      else
      {
        _textBox.ForeColor = Color.Blue;
        _textBox.Font = new Font(_textBox.Font, FontStyle.Underline);
      }
    }

    /// <summary>
    /// Occurs when the mouse hovers over the text box.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnTextBoxMouseMove(object sender, MouseEventArgs e)
    {
      if (!_allowGoto)
      {
        _textBox.Cursor = Cursors.IBeam;
      }
      else
      {
        using (var g = _textBox.CreateGraphics())
        {
          // Hand appears only over the drawn text, measured on the trimmed text with at most 250
          // pixels of layout width. Clicks past the end of the text don't navigate.
          var stringSize = g.MeasureString(_textBox.Text.Trim(), _textBox.Font, 250, StringFormat.GenericTypographic);
          var p = _textBox.PointToClient(Cursor.Position);
          if (p.X >= 0 && p.X <= stringSize.Width)
          {
            _textBox.Cursor = Cursors.Hand;
          }
          else
          {
            _textBox.Cursor = Cursors.IBeam;
          }
        }
      }
    }

    /// <summary>
    /// Occurs when a mouse is clicked in the control.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnTextBoxMouseClick(object sender, MouseEventArgs e)
    {
      // The cursor set on mouse move decides whether a click navigates.
      if (_allowGoto && _textBox.Cursor == Cursors.Hand)
      {
        ViewObject();
      }
    }

    /// <summary>
    /// Occurs when the value is changed.
    /// </summary>
    public event EventHandler ValueChanged;

    /// <summary>
    /// Gets the lookup type.
    /// </summary>
    public int LookupType
    {
      get
      {
        return _lookupType;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating the lookup should show the hierarchy icon.
    /// </summary>
    public bool AllowHierarchy
    {
      get
      {
        return _allowHierarchy;
      }
      set
      {
        _allowHierarchy = value;
        _picHierarchy.Visible = _allowHierarchy;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating the lookup allows values from linked items.
    /// </summary>
    public bool AllowFromLinked
    {
      get
      {
        return _allowFromLinked;
      }
      set
      {
        _allowFromLinked = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating if the control should allow navigation.
    /// </summary>
    public bool AllowGoto
    {
      get
      {
        return _allowGoto;
      }
      set
      {
        _allowGoto = value;
      }
    }

    /// <summary>
    /// Gets a reference to the parent object.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal NameGuidType ParentObject
    {
      get
      {
        // Null when the control has no view.
        if (_view != null)
        {
          return _view.Controller.ToNameGuidType();
        }
        else
        {
          return null;
        }
      }
    }

    /// <summary>
    /// Gets the lookup type name.
    /// </summary>
    [ReadOnly(true)]
    [Browsable(true)]
    [Category("Information")]
    [DisplayName("Lookup type")]
    [Description("Item type referenced by the lookup.")]
    public string LookupTypeName
    {
      get
      {
        var typeName = "Unknown";
        if (_mesaApiUi != null)
        {
          // Asks the request manager on every read; returns "Unknown" until initialized with a
          // MesaApiUi.
          var lookupList = _requestManager.GetObjectTypeList(false, new int[] { _lookupType });
          typeName = lookupList[0].SingularName;
        }
        return typeName;
      }
    }

    /// <summary>
    /// Gets the value's Id.
    /// </summary>
    public Guid ValueId
    {
      get
      {
        if (_value != null)
        {
          return _value.GuidId;
        }
        else
        {
          return Guid.Empty;
        }
      }
    }

    /// <summary>
    /// Indicates an item causes a circular reference.
    /// </summary>
    /// <param name="value">The test value.</param>
    /// <returns>True if the value is circular, otherwise false.</returns>
    public bool IsCircularReference(Guid value)
    {
      // No view or no hierarchy means there is nothing to compare against, so every value is
      // accepted.
      if (_view == null)
        return false;

      if (!_allowHierarchy)
        return false;

      // Walks the root path of the candidate item. It is circular when any node on that path has
      // the edited object as its parent.
      var result = _mesaApiUi.LookupGetHierarchyRootPath(value, _itemType);
      if (result != null)
      {
        foreach (DataRow row in result.Tables[0].Rows)
        {
          HierarchyNode hn = new HierarchyNode(row);
          if (hn.ParentID == _view.Controller.ObjectId)
          {
            return true;
          }
        }
      }
      return false;
    }

    #region Fly-out Controllers


    /// <summary>
    /// Occurs when a key down event is received.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.F3:
          FlyQuickView();
          break;
        case Keys.F4:
          // F4 opens the modeless hierarchy flyout. The hierarchy button opens the modal org chart
          // instead.
          if (_allowHierarchy)
            FlyHierarchy();
          break;
        case Keys.F5:
          FlyLookup();
          break;
      }
    }

    /// <summary>
    /// Shows the <see cref="Lookup"/> dialog.
    /// </summary>
    private void FlyLookup()
    {
      // A read-only control can't open the search. Without a view the search gets an empty parent
      // Id.
      if (!ReadOnly)
      {
        var parentId = Guid.Empty;
        if (_view != null)
        {
          parentId = _view.Controller.ObjectId;
        }

        var lookup = new Lookup(_mesaApiUi, parentId, this);

        lookup.AllowFromLinked = _allowFromLinked;
        lookup.RowDoubleClicked += new EventHandler(OnLookupRowDoubleClicked);
        // Modeless and owned by this control; the double-click handler closes it.
        lookup.Show(this);
      }
    }

    /// <summary>
    /// Occurs when a lookup row is double clicked.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnLookupRowDoubleClicked(object sender, System.EventArgs e)
    {
      var lookup = sender as Lookup;
      var selectedRow = lookup.Selected;
      if (IsCircularReference(selectedRow.GuidId))
      {
        // Declining leaves the lookup dialog open so another row can be picked.
        if (DialogResult.No == MesaUtils.ShowMsgBoxQuestionYesNo("This value will cause a circular reference. Do you still want to use it?"))
          return;
      }
      SetValue(selectedRow);
      lookup.Close();
    }

    /// <summary>
    /// Sets the value of the control.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetValue(NameGuidType value)
    {
      // Value must be assigned before Save so the controller saves the new value.
      Value = value;
      if (_view != null)
      {
        // The choice is saved straight away, not when the form is saved.
        _view.Controller.Save();
      }
      ActiveControl = _textBox;
    }

    /// <summary>
    /// Displays an item's information in a flyout.
    /// </summary>
    private void FlyQuickView()
    {
      // There is nothing to preview when no value is set.
      if (ValueId == Guid.Empty)
        return;

      QuickView f = new QuickView(this, _lookupType, _itemType);
      var parentId = Guid.Empty;
      if (_view != null)
      {
        parentId = _view.Controller.ObjectId;
      }

      f.Initialize(_mesaApiUi, parentId, ValueId);
      f.StartPosition = FormStartPosition.Manual;
      // Placed 2 pixels below the control, in screen coordinates taken from the parent.
      f.Location = this.Parent.PointToScreen(new System.Drawing.Point(this.Location.X, this.Location.Y + this.Height + 2));
      // The Goto option is offered only for lookup type 17 and only while navigation is allowed.
      if (_lookupType == 17 && _allowGoto)
      {
        f.ShowGotoOption = true;
      }
      f.Show(this);
    }

    /// <summary>
    /// Displays members of the item's hierarchy in a flyout.
    /// </summary>
    private void FlyHierarchy()
    {
      if (this._view == null) return;
      HierarchyView view = new HierarchyView();
      view.Initialize(_mesaApiUi, _lookupType, ValueId, _view.Controller.ObjectId, _itemType);
      view.StartPosition = FormStartPosition.Manual;
      view.Location = this.Parent.PointToScreen(new System.Drawing.Point(this.Location.X, this.Location.Y + this.Height + 2));
      view.Show(this);
    }

    /// <summary>
    /// Displays members of the item's org chart in a flyout.
    /// </summary>
    private void FlyOrgChart()
    {
      // The org chart is modal and needs the edited object's Id, so it needs a view.
      if (this._view == null) return;
      OrgChartView view = new OrgChartView();
      try
      {
        view.Initialize(this, _mesaApiUi, _lookupType, ValueId, _view.Controller.ObjectId, _itemType);
        view.StartPosition = FormStartPosition.Manual;
        view.Location = this.Parent.PointToScreen(new System.Drawing.Point(this.Location.X, this.Location.Y + this.Height + 2));
        view.ShowDialog(this);
      }
      finally
      {
        // A form shown with ShowDialog isn't disposed on close, so it is disposed here.
        view.Dispose();
      }
    }

    #endregion

    /// <summary>
    /// Prompts to remove information from an <see cref="ElneVik.IFormView"/>.
    /// </summary>
    /// <returns>True if the information was removed, otherwise false.</returns>
    public bool PromptForClear()
    {
      string value = this.Text;
      var parentName = string.Empty;
      var parent = ParentObject;
      if (parent != null)
      {
        parentName = parent.Name;
        // Attribute names are parsed before being shown in the prompt.
        if (parent.Type == (int)MesaUtilities.ObjectType.Attribute)
        {
          parentName = MesaUtilsBase.ParseName(parent.Name, false);
        }
      }
      var fieldName = _requestManager.ItemLabelGet(_objectType, _itemType).ToLower();

      string message = string.Empty;
      if (!string.IsNullOrEmpty(parentName))
      {
        message = string.Format("Are you sure you want to remove the {0} ({1}) from {2}?", fieldName, value, parentName);
      }
      else
      {
        message = string.Format("Are you sure you want to remove the {0} ({1})?", fieldName, value);
      }

      // Only Yes clears. Clear goes through SetValue, so the removal is saved as well.
      if (MesaUtils.ShowMsgBoxQuestionYesNo(message, this.Parent) == DialogResult.Yes)
      {
        Clear();
        return true;
      }

      return false;
    }

    /// <summary>
    /// Gets or sets a value indicating the control is read only.
    /// </summary>
    [DefaultValue(false)]
    [Description("Specifies whether the control is editable.")]
    public override bool ReadOnly
    {
      get
      {
        return _readOnly;
      }
      set
      {
        _readOnly = value;
        if (_readOnly)
        {
          // Color.Empty drops the explicit white so the read-only box no longer looks editable.
          this._textBox.BackColor = Color.Empty;
        }
        else
        {
          this._textBox.BackColor = Color.White;
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of the control.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override object Value
    {
      get
      {
        return _value;
      }
      set
      {
        // Anything that is not a NameGuidType, null included, is ignored without raising
        // ValueChanged.
        if (!(value is NameGuidType))
        {
          return;
        }

        NameGuidType ngt = value as NameGuidType;

        if (ngt == NameGuidType.Empty)
        {
          _value = NameGuidType.Empty;
          _textBox.Text = string.Empty;
          _picQuickView.Visible = false;
        }
        else
        {
          _value = ngt;
          _picQuickView.Visible = true;
          // A private value keeps its real name in _value but shows placeholder text, and quick
          // view and hierarchy are disabled.
          bool isPrivate = ngt.GuidId == PRIVATEID;
          _picQuickView.Enabled = !isPrivate;
          _picHierarchy.Enabled = !isPrivate;
          if (!isPrivate)
          {
            // Only a positive type overrides the lookup type taken from the schema item.
            if (ngt.Type > 0)
            {
              _lookupType = ngt.Type;
            }
            _textBox.Text = ngt.Name;
          }
          else
          {
            _textBox.Text = "Private value";
          }
        }

        SetTextBoxFont();

        if (ValueChanged != null)
        {
          // Handlers run asynchronously on a thread-pool thread, not the UI thread, so they must
          // marshal back before touching controls.
          ValueChanged.BeginInvoke(this, new EventArgs(), null, null);
        }
      }
    }

    /// <summary>
    /// Gets the display text of the control.
    /// </summary>
    public override string Text
    {
      get
      {
        // Returns the stored name, not the displayed text, so a private value still yields its
        // real name.
        return _value.Name;
      }
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    public NameGuidType NameGuidTypeValue
    {
      get
      {
        return _value;
      }
    }

    /// <summary>
    /// Initializes the control.
    /// </summary>
    /// <param name="view">The parent view.</param>
    /// <param name="objectType">The object type.</param>
    /// <param name="dataObject">The data object.</param>
    public override void Initialize(IFormView view, int objectType, object dataObject)
    {
      // _view is stored before base initialization and even when dataObject is not a MesaApiUi.
      _view = view;
      base.Initialize(view, objectType, dataObject);

      if (dataObject is MesaApiUi)
      {
        _mesaApiUi = (MesaApiUi)dataObject;

        //If field ID is empty then see if field
        //ID was provided in the item type
        if (string.IsNullOrEmpty(_fieldId))
        {
          int lookupType = _requestManager.ItemTypeByCtrlName(this.Name, objectType);
          if (lookupType > 0)
          {
            FieldId = MesaSchema.Instance.BuildFieldId(objectType, lookupType);
          }
        }

        SchemaItem item = _requestManager.ItemGet(_objectType, _itemType);
        if (item != null)
        {
          _lookupType = item.LookupType;
          // The schema can only turn hierarchy off here; a false set beforehand stays false.
          if (_allowHierarchy)
            AllowHierarchy = item.IsHierarchyLookup();
        }
        else
        {
          //if item is null then there is a problem.
          AllowHierarchy = false;
          Enabled = false;
        }
      }

      // Runs after AllowHierarchy is settled so the button positions match it.
      CalcLayout();
    }

    /// <summary>
    /// Clears the label value.
    /// </summary>
    public override void Clear()
    {
      this.SetValue(NameGuidType.Empty);
    }

    /// <summary>
    /// Opens an object with the specified Id.
    /// </summary>
    /// <param name="objectID">The object Id.</param>
    public void OpenObject(Guid objectID)
    {
      if (_view != null)
      {
        _view.OpenObject(objectID);
      }
    }

    /// <summary>
    /// Opens the current value in a new presenter.
    /// </summary>
    public void ViewObject()
    {
      if (_view != null && _value != null)
      {
        // Attachments open through their own path; every other type opens as an object.
        if (_value.Type == (int)MesaUtilities.ObjectType.Attachment)
        {
          _view.OpenAttachment(_value.GuidId);
        }
        else
        {
          OpenObject(_value.GuidId);
        }
      }
    }

    /// <summary>
    /// Overrides the OnPaintBackground event.
    /// </summary>
    /// <param name="p">The paint event's arguments.</param>
    /// <seealso cref="OnPaintBackground(PaintEventArgs)"/>
    protected override void OnPaintBackground(PaintEventArgs p)
    {
      Rectangle rect = this.ClientRectangle;
      rect.Inflate(-1, -1);
      // The clip leaves the outer 1-pixel ring to the border drawn in OnPaint.
      p.Graphics.SetClip(rect);
      base.OnPaintBackground(p);
    }

    /// <summary>
    /// Overrides the OnPaint event.
    /// </summary>
    /// <param name="pe">The paint event's arguments.</param>
    protected override void OnPaint(PaintEventArgs pe)
    {
      ControlPaint.DrawBorder(pe.Graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
      base.OnPaint(pe);
    }

    /// <summary>
    /// Performs layout.
    /// </summary>
    private void CalcLayout()
    {
      this.Height = _textBox.Height + 8;
      int BtnHeight = this.Height - 4;
      int BtnWidth = BtnHeight;
      int Position = 1;

      _picLookup.Height = BtnHeight;
      _picLookup.Width = BtnWidth;
      _picLookup.Location = new Point(this.Width - (BtnWidth + 2), 2);
      Position += 1;

      if (_allowHierarchy)
      {
        _picHierarchy.Height = BtnHeight;
        _picHierarchy.Width = BtnWidth;
        _picHierarchy.Location = new Point(this.Width - (BtnWidth * Position + 2 * Position), 2);
        Position += 1;
      }

      _picQuickView.Height = BtnHeight;
      _picQuickView.Width = BtnWidth;
      _picQuickView.Location = new System.Drawing.Point(this.Width - (BtnWidth * Position + 2 * Position), 2);

      // Worked example with a 20-pixel text box: height 28, buttons 24 x 24, lookup at Width-26,
      // hierarchy at Width-52, quick view at Width-78, text box width Width-84. Without hierarchy,
      // quick view sits at Width-52 and the text width is Width-56. The quick view slot is
      // reserved even while that button is hidden.
      _textBox.Width = this.Width - (BtnWidth * Position + 4 * Position);
      _textBox.Location = new System.Drawing.Point(4, (this.Height - _textBox.Height) / 2);
    }

    /// <summary>
    /// Occurs when a layout event fires.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnLayout(object sender, LayoutEventArgs e)
    {
      this.CalcLayout();
    }

    /// <summary>
    /// Occurs when the lookup button is clicked.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnLookupBtnClick(object sender, System.EventArgs e)
    {
      this.FlyLookup();
    }

    /// <summary>
    /// Occurs when the mouse cursor is over the control.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnButtonMouseEnter(object sender, System.EventArgs e)
    {
      var pb = sender as UltraPictureBox;
      if (pb != null)
      {
        pb.Appearance = this.appearanceActive;
      }
    }

    /// <summary>
    /// Occurs when the mouse cursor leaves the control.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnButtonMouseLeave(object sender, System.EventArgs e)
    {
      var pb = sender as UltraPictureBox;
      if (pb != null)
      {
        pb.Appearance = this.appearanceNormal;
      }
    }

    /// <summary>
    /// Occurs when the quick view button is clicked.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnDropDownBtnClick(object sender, EventArgs e)
    {
      FlyQuickView();
    }

    /// <summary>
    /// Occurs when the hierarchy button is clicked.
    /// </summary>
    /// <param name="sender">The sending object.</param>
    /// <param name="e">The event arguments.</param>
    private void OnHierarchyBtnClick(object sender, EventArgs e)
    {
      FlyOrgChart();
    }

    /// <summary>
    /// Overrides the Dispose event.
    /// </summary>
    /// <param name="disposing">A value indicating the object is being disposed.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    #region Component Designer generated code
    private void InitializeComponent()
    {
      Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LookupCtrl));
      Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
      this._picLookup = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
      this._picHierarchy = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
      this._picQuickView = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
      this.SuspendLayout();
      // 
      // _picLookup
      // 
      appearance45.ImageBackground = global::SolvoTro.Properties.Resources.ButtonBgN;
      this._picLookup.Appearance = appearance45;
      this._picLookup.BorderShadowColor = System.Drawing.Color.Empty;
      this._picLookup.Image = ((object)(resources.GetObject("_picLookup.Image")));
      this._picLookup.ImageTransparentColor = System.Drawing.Color.Fuchsia;
      this._picLookup.Location = new System.Drawing.Point(0, 0);
      this._picLookup.Name = "_picLookup";
      this._picLookup.Size = new System.Drawing.Size(100, 50);
      this._picLookup.TabIndex = 0;
      this._picLookup.MouseLeave += new System.EventHandler(this.OnButtonMouseLeave);
      this._picLookup.Click += new System.EventHandler(this.OnLookupBtnClick);
      this._picLookup.MouseEnter += new System.EventHandler(this.OnButtonMouseEnter);
      // 
      // _picHierarchy
      // 
      appearance48.ImageBackground = global::SolvoTro.Properties.Resources.ButtonBgN;
      this._picHierarchy.Appearance = appearance48;
      this._picHierarchy.BorderShadowColor = System.Drawing.Color.Empty;
      this._picHierarchy.Image = ((object)(resources.GetObject("_picHierarchy.Image")));
      this._picHierarchy.ImageTransparentColor = System.Drawing.Color.Fuchsia;
      this._picHierarchy.Location = new System.Drawing.Point(0, 0);
      this._picHierarchy.Name = "_picHierarchy";
      this._picHierarchy.Size = new System.Drawing.Size(100, 50);
      this._picHierarchy.TabIndex = 0;
      this._picHierarchy.MouseLeave += new System.EventHandler(this.OnButtonMouseLeave);
      this._picHierarchy.Click += new System.EventHandler(this.OnHierarchyBtnClick);
      this._picHierarchy.MouseEnter += new System.EventHandler(this.OnButtonMouseEnter);
      // 
      // _picQuickView
      // 
      appearance46.ImageBackground = global::SolvoTro.Properties.Resources.ButtonBgN;
      this._picQuickView.Appearance = appearance46;
      this._picQuickView.BorderShadowColor = System.Drawing.Color.Empty;
      this._picQuickView.Image = ((object)(resources.GetObject("_picQuickView.Image")));
      this._picQuickView.ImageTransparentColor = System.Drawing.Color.Fuchsia;
      this._picQuickView.Location = new System.Drawing.Point(0, 0);
      this._picQuickView.Name = "_picQuickView";
      this._picQuickView.Size = new System.Drawing.Size(100, 50);
      this._picQuickView.TabIndex = 0;
      this._picQuickView.MouseLeave += new System.EventHandler(this.OnButtonMouseLeave);
      this._picQuickView.Click += new System.EventHandler(this.OnDropDownBtnClick);
      this._picQuickView.MouseEnter += new System.EventHandler(this.OnButtonMouseEnter);
      // 
      // LookupCtrl
      // 
      this.Name = "LookupCtrl";
      this.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnLayout);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
