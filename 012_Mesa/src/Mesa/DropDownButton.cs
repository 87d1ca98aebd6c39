/*
 * Shows a grid of (display text, value) rows under an editor button and preselects the row that
 * matches the editor's current value when the list opens. The rows live in a DataTable that is
 * bound to the grid, and the button hides itself whenever that table has no rows. Before the list
 * opens, the selected row is chosen by a DataTable filter built from the match mode, and the grid
 * is resized to the calling control and at most seven rows. A loading flag separates that
 * programmatic selection from a user's pick. Only a user's pick writes the row's hidden value into
 * the editor and closes the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using System.Windows.Forms;
using System.Data;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// A drop down button whose contents are match the value in the editor
    /// </summary>
    public class DropDownButton : DropDownEditorButton
    {

        #region Members

        /// <summary>
        /// Grid shown as the button's drop-down control; it is created in InitializeComponent and
        /// bound to dataSource in BuildTable.
        /// </summary>
        private UltraDropDown dropDown;
        private MatchType matchType = MatchType.ExactMatch;
        public MatchType MatchType
        {
            get
            {
                return matchType;
            }
            set
            {
                matchType = value;
            }
        }

        /// <summary>
        /// True while BeforeDropDown selects a row, so dropDown_RowSelected ignores that selection
        /// instead of writing to the editor and closing.
        /// </summary>
        private bool loading = false;

        /// <summary>
        /// Backing rows with a "display" and a "val" column; AddItem and Clear change it, and
        /// GetSelectedRowIndex filters it.
        /// </summary>
        private DataTable dataSource = new DataTable();

        #endregion
        public DropDownButton(MatchType matchType)
            : base()
        {
            this.matchType = matchType;
            // InitializeComponent must run first, because BuildTable binds the grid it creates.
            this.InitializeComponent();
            this.BuildTable();
        }


        private void InitializeComponent()
        {
            this.dropDown = new UltraDropDown();
            ((System.ComponentModel.ISupportInitialize)(this.dropDown)).BeginInit();
            // 
            // dropDown
            // 
            this.dropDown.DisplayLayout.Override.HeaderStyle = HeaderStyle.WindowsXPCommand;
            this.dropDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropDown.Location = new System.Drawing.Point(3, 144);
            this.dropDown.Name = "dropDown";
            this.dropDown.Size = new System.Drawing.Size(424, 147);
            this.dropDown.TabIndex = 1;
            this.dropDown.Visible = false;
            this.dropDown.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.dropDown_InitializeLayout);
            this.dropDown.MouseEnter += new System.EventHandler(this.dropDown_MouseEnter);
            this.dropDown.RowSelected += new Infragistics.Win.UltraWinGrid.RowSelectedEventHandler(this.dropDown_RowSelected);
            // 
            // DropDownButton
            // 

            this.Control = this.dropDown;
            this.BeforeDropDown += new BeforeEditorButtonDropDownEventHandler(this.DropDownButton_BeforeDropDown);
            ((System.ComponentModel.ISupportInitialize)(this.dropDown)).EndInit();
        }

        private void dropDown_MouseEnter(object sender, EventArgs e)
        {
            // Drops the row preselected in BeforeDropDown once the pointer enters the list,
            // leaving the hot-track colours as the only highlight.
            this.dropDown.SelectedRow = null;
        }

        private void BuildTable()
        {
            this.dataSource.Columns.Add("display", typeof(string));
            this.dataSource.Columns.Add("val", typeof(object));
            this.dropDown.DataSource = this.dataSource;
            this.SetVisible();
        }

        private void SetVisible()
        {
            // Called after every change to the rows, so the button shows only while there is at
            // least one item.
            this.Visible = this.dataSource != null && this.dataSource.Rows.Count > 0;
        }

        public void Clear()
        {
            this.dataSource.Rows.Clear();
            this.SetVisible();
        }

        public void Load(List<SchemaItemValue> values)
        {
            if (values != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    // The label serves as both the stored value and the shown text.
                    this.AddItem(values[i].Label, values[i].Label);
                }
            }
        }

        public void Load(ValueList values)
        {
            if (values != null)
            {
                for (int i = 0; i < values.ValueListItems.Count; i++)
                {
                    // DataValue goes in as the value and DisplayText as the shown text.
                    this.AddItem(values.ValueListItems[i].DataValue, values.ValueListItems[i].DisplayText);
                }
            }
        }

        public void AddItem(object value)
        {
            AddItem(value, string.Empty);
        }

        public void AddItem(object value, string displayText)
        {
            object tempVal = null;
            // In Number mode the value is stored as a decimal, and a value that fails to parse
            // adds no row at all; in other modes only a null value is skipped.
            if (MatchType == MatchType.Number)
            {
                bool success = false;
                decimal parsedValue = MesaUtilsBase.ParseDecimal(value, out success);
                if (success)
                {
                    tempVal = parsedValue;
                }
            }
            else
            {
                tempVal = value;
            }

            if (tempVal != null)
            {
                // With no display text, the row shows the string form of the stored value.
                if (string.IsNullOrEmpty(displayText))
                {
                    displayText = MesaUtilsBase.ParseString(tempVal);
                }
                this.dataSource.Rows.Add(new object[] {displayText, tempVal});
            }
            this.SetVisible();
        }

        /// <summary>
        /// Returns an index into dataSource.Rows, or -1 if the table is empty, the editor value is
        /// empty, nothing matches, or Number mode cannot parse the text.
        /// </summary>
        private int GetSelectedRowIndex()
        {
            int s = -1;
            if (this.dataSource.Rows.Count > 0)
            {
                string value = MesaUtilsBase.ParseString(this.Editor.Value);
                if (!string.IsNullOrEmpty(value))
                {

                    string strfilter = string.Empty;
                    string strorder = "val";
                    // Doubles single quotes so the text stays one filter literal, e.g. O'Neil
                    // becomes 'O''Neil'.
                    string filterValue = value.Replace("'", "''");

                    if (this.matchType == MatchType.ExactMatch)
                    {
                        strfilter = string.Format("val = '{0}'", filterValue);
                    }
                    else if (this.matchType == MatchType.LessThanValue)
                    {
                        // Sorting descending makes the first hit the largest value not above the
                        // editor value. GreaterThanValue keeps ascending order, so its first hit
                        // is the smallest value not below it.
                        strfilter = string.Format("val <= '{0}'", filterValue);
                        strorder = "val DESC";
                    }
                    else if (this.matchType == MatchType.GreaterThanValue)
                    {
                        strfilter = string.Format("val >= '{0}'", filterValue);
                    }
                    else if (this.matchType == MatchType.Number)
                    {
                        bool parsed = false;
                        decimal number = MesaUtilsBase.ParseDecimal(value, out parsed);
                        // Invariant culture keeps '.' as the decimal point in the expression, e.g.
                        // "val = 2.5" on any locale; a null filter skips the lookup.
                        strfilter = parsed ? string.Format(CultureInfo.InvariantCulture, "val = {0}", number) : null;
                    }

                    if (strfilter != null)
                    {
                        DataRow[] selectedRows = this.dataSource.Select(strfilter, strorder);
                        if (selectedRows.Length > 0)
                        {
                            // The index is later used on dropDown.Rows, which relies on the grid
                            // rows being in the same order as the table rows.
                            s = this.dataSource.Rows.IndexOf(selectedRows[0]);
                        }
                    }
                }
            }
            return s;
        }

        private void DropDownButton_BeforeDropDown(object sender, BeforeEditorButtonDropDownEventArgs e)
        {
            // Restores the earlier flag value at the end instead of forcing false.
            bool lastLoading = this.loading;
            this.loading = true;

            int i = this.GetSelectedRowIndex();
            if (i >= 0)
            {
                UltraGridRow row = this.dropDown.Rows[i];
                // Activating and selecting raise RowSelected, which the loading flag suppresses.
                row.Activate();
                row.Selected = true;
            }
            else
            {
                this.dropDown.SelectedRow = null;
            }

            //update the width to match the calling control
            Control ctrl = e.Context as Control;
            if (ctrl != null)
            {
                this.dropDown.Width = ctrl.Width;
            }

            //update the height to match the rows within it
            if (this.dropDown.Rows.Count > 0)
            {
                // Caps the height at seven rows: with 10 rows of height 20 the height is 20 * 7 +
                // 5 = 145, and with 3 rows it is 65.
                int visibleRows = this.dropDown.Rows.Count;
                if (this.dropDown.Rows.Count > 7)
                {
                    visibleRows = 7;
                }
                this.dropDown.Height = this.dropDown.Rows[0].Height * visibleRows + 5;
            }
            this.loading = lastLoading;
        }



        private void dropDown_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            this.dropDown.DisplayLayout.Bands[0].ColHeadersVisible = false;
            // The value column stays hidden, so only the display text is shown.
            this.dropDown.DisplayLayout.Bands[0].Columns["val"].Hidden = true;
            this.dropDown.DisplayLayout.Appearance.BackColor = Color.White;
            this.dropDown.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            this.dropDown.DisplayLayout.BorderStyle = UIElementBorderStyle.Solid;
            this.dropDown.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
            this.dropDown.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.dropDown.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            this.dropDown.DisplayLayout.Override.HotTrackRowAppearance.BackColor = Color.FromKnownColor(KnownColor.Highlight);
            this.dropDown.DisplayLayout.Override.HotTrackRowAppearance.ForeColor = Color.FromKnownColor(KnownColor.HighlightText);


            e.Layout.Override.BorderStyleRow = UIElementBorderStyle.None;
            e.Layout.Override.BorderStyleCell = UIElementBorderStyle.None;


            // Scrollbars appear only above the same seven-row cap used for the height.
            if (this.dropDown.Rows.Count > 7)
            {
                this.dropDown.DisplayLayout.Scrollbars = Scrollbars.Automatic;
            }
            else
            {
                this.dropDown.DisplayLayout.Scrollbars = Scrollbars.None;
            }
        }


        void dropDown_RowSelected(object sender, RowSelectedEventArgs e)
        {
            if (!this.loading)
            {
                if (e.Row != null)
                {
                    // Writes the hidden value into the editor (a decimal in Number mode), then
                    // closes the list.
                    this.Editor.Value = e.Row.Cells["val"].Value;
                    this.CloseUp();
                }
            }
        }
    }
}
