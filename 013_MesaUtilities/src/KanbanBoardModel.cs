using System;

namespace MesaUtilities
{
	/// <summary>
	/// Represents a Kanban board in MVC models, used for communication
	/// between front- and back-end.
	/// </summary>
	public class KanbanBoardModel
	{
		/// <summary>
		/// Unique ID of the board.
		/// </summary>
		public Guid BoardId { get; set; }

		/// <summary>
		/// Name of the board.
		/// </summary>
		public String BoardName { get; set; }

		/// <summary>
		/// The background color of the board in Hex format.
		/// </summary>
		public String BackgroundColorHex { get; set; }

		/// <summary>
		/// The permission level of the currently logged in user.
		/// </summary>
		public MesaUtilities.KanbanPermissionLevel CurrentUserPermissionLevel { get; set; }

         //eReact Support
        public bool IsLastVisited { get; set; }
	}

	/// <summary>
	/// Represents a user in relation with a Kanban board, used for MVC
	/// communication between front- and back-end.
	/// </summary>
	public class KanbanUserModel
	{
		/// <summary>
		/// Unique ID of the user.
		/// </summary>
		public Guid UserId { get; set; }

		/// <summary>
		/// Name of the user.
		/// </summary>
		public String UserName { get; set; }

		/// <summary>
		/// Kanban permission level of the user. (Whether this user
		/// is an owner of the board, an editor, etc.)
		/// </summary>
		public MesaUtilities.KanbanPermissionLevel PermissionLevel { get; set; }

		/// <summary>
		/// Whether this user represents a group or an individual user.
		/// Should always be Group or CBUser.
		/// </summary>
		public int ObjectType { get; set; }
	}
}
