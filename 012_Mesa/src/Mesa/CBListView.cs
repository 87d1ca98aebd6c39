using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mesa
{
    /// <summary>
    /// A list view with one column that fills its width; ColumnText is that column's header.
    /// </summary>
    public class CBListView : ListView
    {
        private ColumnHeader column;

        public CBListView()
        {
            column = new ColumnHeader();
            Columns.Add(column);
            HeaderStyle = ColumnHeaderStyle.Nonclickable;
        }

        [DefaultValue("")]
        public string ColumnText
        {
            get { return column.Text; }
            set { column.Text = value; }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            column.Width = Math.Max(0, ClientSize.Width - 4);
        }
    }
}
