/*
 * Shows quantity, discount, weighting and revenue in disabled fields.
 */
using System.Windows.Forms;
using Mesa;

namespace SolvoTro
{
	public partial class Plugin_ProductLineItem : Mesa.WinViewBase
	{
		public Plugin_ProductLineItem():base()
		{
			InitializeComponent();
		}
	}
}
