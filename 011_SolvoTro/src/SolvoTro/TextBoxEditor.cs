/*
 * Wraps a single docked multiline text box that accepts Return, and passes this control's Text
 * straight through to it.
 */
using System.Windows.Forms;

namespace SolvoTro
{
    public partial class TextBoxEditor : UserControl
    {
        public TextBoxEditor()
        {
            InitializeComponent();
        }

        public override string Text
        {
            get
            {
                return textBox.Text;
            }
            set
            {
                textBox.Text = value;
            }
        }
    }
}
