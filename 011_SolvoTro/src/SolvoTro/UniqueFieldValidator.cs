/*
 * Validator that places itself beside the control it checks; IsValid always reports true and
 * IsValidSilent always reports false.
 */
using System.Windows.Forms;
using Mesa;

namespace SolvoTro
{
    public partial class UniqueFieldValidator : UserControl, IFieldValidator
    {
        public UniqueFieldValidator()
        {
            InitializeComponent();
        }


        private CBControlBase _controlToValidate;

        public CBControlBase ControlToValidate
        {
            get { return _controlToValidate; }
            // The setter needs a non-null control that already has a parent, because it reads the
            // control's bounds and joins its parent's controls.
            set 
            { 
                _controlToValidate = value;

                // Sits 2 pixels right of the target and vertically centred on it: a target at (10,
                // 10) sized 200x21 with a 15-high validator gives (212, 13).
                Location = new System.Drawing.Point(_controlToValidate.Location.X + _controlToValidate.Size.Width + 2, _controlToValidate.Location.Y + (_controlToValidate.Size.Height - Size.Height)/2);

                _controlToValidate.Parent.Controls.Add(this);

            }
        }

        public bool IsValid
        {
            get { return true; }
        }

        public bool IsValidSilent
        {
            get { return false; }
        }
    }
}
