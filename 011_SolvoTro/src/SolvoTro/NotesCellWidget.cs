using System.Drawing;
using System.Windows.Forms;

using Infralution.Controls.VirtualTree;

namespace SolvoTro
{
    /// <summary>
    /// Notes cell whose editor is drawn larger than the cell, so longer text can be edited in
    /// place.
    /// </summary>
    class NotesCellWidget : CellWidget
    {
       #region Constructors
        /// <summary>
        /// Creates a new instance of NotesCellWidget
        /// </summary>
        /// <param name="rowWidget">the row widget this entry will belong to</param>
        /// <param name="column">the column for this entry</param>
        public NotesCellWidget(RowWidget rowWidget, Column column) : base(rowWidget, column)
        {
        } // ctor for column

        /// <summary>
        /// Custom laying out of the editor control for this cell - we want to set the location
        /// of the editor independent of the actual size and location of the cell.
        /// </summary>
        protected override void LayoutEditor()
        {
            // Layout is suspended so the base layout and the resize below are applied together.
            Tree.SuspendLayout();
            base.LayoutEditor();
            if (EditorControl != null)
            {
                bool visible = Row.Visible && Column.Visible && Bounds != Rectangle.Empty;
                // With WhenEditing display, the editor is shown only while the cell is being
                // edited.
                if (CellData.Editor.DisplayMode == CellEditorDisplayMode.WhenEditing)
                    visible &= Editing;

                if (visible)
                {
                    EditorControl.Location = new Point(Bounds.X, Bounds.Y);
                    // Example: a 120 by 18 cell with a 13-pixel font gives a 220 by 109 editor.
                    EditorControl.Width = Bounds.Width + 100;
                    EditorControl.Height = Bounds.Height + (Tree.Font.Height * 7);  //make the editor control 7 lines high when showing
                    EditorControl.Update();
                }
                // Set even when the cell is hidden, so a scrolled-out or collapsed cell hides its
                // editor.
                EditorControl.Visible = visible;
            }

            Tree.ResumeLayout();
        } // LayoutEditor
        #endregion Constructors
    } // NotesCellWidget
} // namespace SolvoTro
