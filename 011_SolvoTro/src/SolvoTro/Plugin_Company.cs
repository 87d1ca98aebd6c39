/*
 * Company view made up of phone, fax, address and e-mail detail sub-views.
 */
using System.Windows.Forms;

using MesaUtilities;
using Mesa;
using ElneVik;
namespace SolvoTro
{
    public partial class Plugin_Company : WinViewBase
    {
        public Plugin_Company()
        {
            InitializeComponent();
        }
    }
}
