/*
 * Shows a user's name and description in disabled, always read-only fields.
 */
using System.Windows.Forms;
using Mesa;

namespace SolvoTro
{
	public partial class Plugin_User : Mesa.WinViewBase
	{
		public Plugin_User()
		{
			InitializeComponent();
		}
	}
}
