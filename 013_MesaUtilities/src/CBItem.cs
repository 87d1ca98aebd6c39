using System.Data.SqlClient;
using System.Web;

namespace MesaUtilities
{
	public class CBItem
	{		
		public CBItem() { }

		/// <summary>
		/// Constructor that populates quantity and SKU values
		/// </summary>
		/// <param name="qty"></param>
		/// <param name="sku"></param>
		public CBItem(int qty, string sku)
		{
			this._quantity = qty;
			this._sku = sku;
		}

#region Properties
		/// <summary>
		/// Quantity defaults to zero and SKU to an empty string when the parameterless constructor
		/// is used.
		/// </summary>
		private int _quantity;
		public int Quantity
		{
			get {return this._quantity;}
			set { this._quantity = value; }
		}

		private string _sku = string.Empty;
		public string SKU
		{
			get { return this._sku; }
			set { this._sku = value; }
		}		
#endregion
	}
}
