/*
 * A fixed-height user control that pairs a MergeTextBox with a small picture-box button that opens
 * the box's field list. ObjectType, Text, ReadOnly and MesaApiUi all pass straight through to the
 * inner box. Text converts between the box's content and its argument string through
 * ToReportingArgs and FromArgs. The Layout handler pins the height to 21 pixels and places the
 * text box and a square button inside a one-pixel border drawn by OnPaint. Hovering swaps the
 * button between two shared appearances.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Infragistics.Win;
using System.Collections.Generic;
using Infragistics.Win.UltraWinEditors;

namespace Mesa
{
  /// <summary>
  /// Summary description for MergeTextBoxCtrl.
  /// </summary>
  public class MergeTextBoxCtrl : System.Windows.Forms.UserControl
  {
      /// <summary>
      /// Background appearances that the mouse enter and leave handlers swap onto the button; both
      /// objects are reused rather than created for each event.
      /// </summary>
      private Infragistics.Win.Appearance _appearanceActive;
      private Infragistics.Win.Appearance _appearanceNormal;

    private MergeTextBox _mergeTextBox;
    private UltraPictureBox _picDropDown;

    [DefaultValue(-1), Description("Specifies the object type for the merge text box control")]
    public int ObjectType
    {
      get
      {
        return _mergeTextBox.ObjectType;
      }
      set
      {
        _mergeTextBox.ObjectType = value;
      }
    }

    [DefaultValue(""), Description("Specifies the merge text with codes")]
    public override string Text
    {
      get
      {
        // Each read converts the inner box's content anew, so the value is not cached.
        return _mergeTextBox.ToReportingArgs();
      }
      set
      {
        _mergeTextBox.FromArgs(value);
      }
    }

    [DefaultValue(false), Description("Specifies whether text in the text box is read-only.")]
    public bool ReadOnly
    {
      get 
      {
        return _mergeTextBox.ReadOnly;
      }
      set 
      {
        _mergeTextBox.ReadOnly = value;
      }
    }

    /// <summary>
    /// Walks every &lt;&lt;...&gt;&gt; code in Text from left to right with a non-greedy match, so
    /// "Hi &lt;&lt;A&gt;&gt; and &lt;&lt;B&gt;&gt;" yields "&lt;&lt;A&gt;&gt;" and then
    /// "&lt;&lt;B&gt;&gt;". Empty text, or text with no codes, returns true; false is returned only
    /// when a matched code lacks either delimiter.
    /// </summary>
    public bool IsValid()
    {
      List<int> chainCodedFields = new List<int>();

      // validate those fields with a chain
      Match m;
      Regex re = new Regex("<<(.*?)>>");

      // find items in text matching something enclosed by < >
      string text = Text;
      int pos = 0;
      do
      {
        m = re.Match(text, pos);
        if (m.Success)
        {
          string code = text.Substring(m.Index, m.Length);
          // Each search restarts just past the previous match, so the loop advances by at least
          // the four delimiter characters each time.
          pos = m.Index + m.Length;
          if (!code.Contains("<<") || !code.Contains(">>"))
            return false;
        }
      }
      while (m.Success);

      return true;
    }

    /// <summary>
    /// In order to use the MergeTextBoxCtrl on a form provide it with access to the MesaApi.
    /// </summary>
    public object MesaApiUi
    {
      get
      {
        return _mergeTextBox.MesaApiUi;
      }
      set
      {
        // A value that is not a MesaApiUi reaches the inner box as null because of the as cast.
        _mergeTextBox.MesaApiUi = value as MesaApiUi;
      }
    }

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// InitializeComponent only sets the size and hooks OnLayout; the child controls are built in
    /// code afterwards, and their sizes and positions come from OnLayout.
    /// </summary>
    public MergeTextBoxCtrl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      _mergeTextBox = new MergeTextBox();
      _picDropDown = new UltraPictureBox();
      // The initial appearance is a separate object with the same normal background as
      // _appearanceNormal; the first hover replaces it permanently.
      Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
      appearance.ImageBackground = Mesa.Properties.Resources.ButtonBgN;
      this._picDropDown.Appearance = appearance;
      this._picDropDown.BorderShadowColor = System.Drawing.Color.Empty;
      this._picDropDown.Image = Mesa.Properties.Resources.Field;
      // Fuchsia pixels in the field image are drawn transparent.
      this._picDropDown.ImageTransparentColor = System.Drawing.Color.Fuchsia;
      this._picDropDown.Location = new System.Drawing.Point(0, 0);
      this._picDropDown.Name = "_picDropDown";
      this._picDropDown.TabIndex = 1;
      this._picDropDown.MouseLeave += new System.EventHandler(OnButtonMouseLeave);
      this._picDropDown.Click += new System.EventHandler(OnDropDownBtnClick);
      this._picDropDown.MouseEnter += new System.EventHandler(this.OnButtonMouseEnter);
     
      this.Controls.Add(_mergeTextBox);
      this.Controls.Add(_picDropDown);

      _appearanceActive = new Infragistics.Win.Appearance();
      _appearanceNormal = new Infragistics.Win.Appearance();
      _appearanceNormal.ImageBackground = Mesa.Properties.Resources.ButtonBgN;
      _appearanceActive.ImageBackground = Mesa.Properties.Resources.ButtonBgA;
      this.BackColor = SystemColors.Window; 
    }

      
    private void OnButtonMouseEnter(object sender, EventArgs e)
      {
          Infragistics.Win.UltraWinEditors.UltraPictureBox button = sender as Infragistics.Win.UltraWinEditors.UltraPictureBox;
          if (button != null)
          {
              button.Appearance = _appearanceActive;
          }
      }


      private void OnButtonMouseLeave(object sender, EventArgs e)
      {
          Infragistics.Win.UltraWinEditors.UltraPictureBox button = sender as Infragistics.Win.UltraWinEditors.UltraPictureBox;
          if (button != null)
          {
              button.Appearance = _appearanceNormal; 
          }
      }


    private void OnDropDownBtnClick(object sender, EventArgs e)
    {
      _mergeTextBox.DisplayFields();
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
      // A one-pixel border around the whole client area; OnPaintBackground keeps its fill inside
      // this border.
      ControlPaint.DrawBorder(pe.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
      base.OnPaint(pe);
    }

    protected override void OnPaintBackground(PaintEventArgs p)
    {
      // draw a clip around the area that the field button is going to be so that the background color can be drawn
      // around it

      Rectangle r = ClientRectangle;
      // Shrinking the rectangle by one pixel on each side keeps the background fill off the border
      // ring.
      r.Inflate(-1, -1);
      p.Graphics.SetClip(r);
      base.OnPaintBackground (p);
    }

    private void OnLayout(object sender, LayoutEventArgs e)
    {
      // The height is forced to 21 on every layout, whatever size the designer sets.
      Size = new Size(Size.Width, 21);
      _mergeTextBox.Location = new Point(0 + 2, 0 + 3);
      // With a height of 21, the button is 17x17 at (Width - 19, 2) and the text box sits at (2,
      // 3) with size (Width - 21, 15); at the default width of 234 that gives a 213-pixel box and
      // a button starting at x 215.
      int fieldLocation = Height - 4;
      int buttonSize = fieldLocation;
      _mergeTextBox.Size = new Size(Size.Width - buttonSize - 4, Height - 6);
      _picDropDown.Height = fieldLocation;
      _picDropDown.Width = buttonSize;
      _picDropDown.Location = new Point(Width - (buttonSize + 2), 2);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // MergeTextBoxCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "MergeTextBoxCtrl";
      this.Size = new System.Drawing.Size(234, 21);
      this.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnLayout);
      this.ResumeLayout(false);

    }
  }
}
