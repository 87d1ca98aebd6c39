using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// The field type of a control placed on a form, as the form designer lists it.
    /// </summary>
    public static class DesignerFields
    {
        public static FieldType GetFieldType(Control control)
        {
            CBFieldControl field = control as CBFieldControl;
            if (field != null)
                return field.ControlType;
            if (control is WinViewBase)
                return FieldType.PlugIn;
            if (control is ButtonBase && !(control is CheckBox) && !(control is RadioButton))
                return FieldType.Button;
            if (control is CheckBox)
                return FieldType.YesNo;
            if (control is Label || control is CBLabel)
                return FieldType.Label;
            if (control is TextBoxBase)
                return ((TextBoxBase)control).Multiline ? FieldType.Memo : FieldType.Text;
            return FieldType.Invalid;
        }
    }

    /// <summary>
    /// Dialogs the mail-merge screens open on behalf of their views.
    /// </summary>
    public static class FormHelper
    {
        /// <summary>Names and saves a template; true when it was saved.</summary>
        public static bool ShowSaveTemplateDialog(object api, MergeTemplateInfo templateInfo)
        {
            using (SaveTemplateView view = new SaveTemplateView((MesaApiUi)api, templateInfo))
            {
                return view.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
