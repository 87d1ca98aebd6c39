/*
 * A rich text box that swallows the Return key: ProcessCmdKey reports it as handled, so Enter
 * inserts no line break, while all other keys follow the base handling.
 */
#region Namespace Inclusions

using System.Windows.Forms;

#endregion

namespace SolvoTro
{
    class RichTextBoxEx : RichTextBox
    {
        public RichTextBoxEx()
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {           
            if (msg.Msg == 0x100/*WM_KEYDOWN*/)
            {
                Keys key = keyData & Keys.KeyCode;
                Keys modifiers = keyData & Keys.Modifiers;
                // Modifiers are masked off before this test, so Shift or Ctrl with Return is
                // swallowed too.
                if (key == Keys.Return)
                    return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
