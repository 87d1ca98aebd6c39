using System;

namespace MesaUtilities
{
	/// <summary>
	/// Information about a user.
	/// </summary>
	public class CBUser
	{

		/// <summary>
		/// Gets or sets information about the type of the object
		/// </summary>
		/// <value>The type of the object.</value>
		public int ObjectType { get; set; }

		/// <summary>
		/// Gets or sets user id.
		/// </summary>
		/// <value>The user id.</value>
		public System.Guid UserId { get; set; }

		/// <summary>
		/// Gets or sets username.
		/// </summary>
		/// <value>The user name.</value>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the primary contact id for the user
		/// </summary>
		public System.Guid ContactId { get; set; }

		/// <summary>
		/// ContactName and ContactDisplayName belong to the contact given by ContactId.
		/// </summary>
		public string ContactName { get; set; }

		public string ContactDisplayName { get; set; }

		/// <summary>
		/// Gets or sets the display name when the user is a web user.
		/// </summary>
		public string WebDisplayName { get; set; }

		/// <summary>
		/// Gets or sets indicating whether the user is an Admin user or not.
		/// </summary>
		/// <value><c>true</c> if the user is an Admin user; otherwise, <c>false</c>.</value>
		/// <remarks>This means the user is an admin over the application.</remarks>
		public bool IsAdmin { get; set; }

		//eReact Support
		/// <summary>
		/// Sql Id of the user
		/// </summary>
		public int SqlId { get; set; }
	}
}
