/*
 * Decides whether a user holds a given UserPermissions right. The system-admin flag overrides
 * everything; after it comes the first row of a permissions DataTable, then fixed defaults that
 * depend on the admin flag. Table columns are named by the enum value's ToString, so a right is
 * found by name. SetRights edits that first row in place. GetChanges and AcceptChanges expose and
 * reset the DataTable's change tracking, so a caller can save only the rights that were edited.
 */
using System;
using System.Data;

using MesaUtilities;

namespace Mesa
{
	/// <summary>
	/// SecurityPermissions contains a list of security rights that are evaluated 
	/// against given permissions
	/// </summary>
	public class SecurityPermissions
	{
		private bool _isSysAdmin = false;
		private bool _isAdmin = false;
		private DataTable _permissionsTable = null;

		public SecurityPermissions(DataTable permissionTable, bool isAdmin, bool isSysAdmin)
		{
			this._isAdmin = isAdmin;
			this._isSysAdmin = isSysAdmin;
			// SetPermissions accepts changes on a non-empty table, so rows start unchanged and
			// GetChanges later reports only edits made through SetRights.
			this.SetPermissions(permissionTable);
		}
		public void SetPermissions(DataTable permissionTable)
		{
			// A null or row-less table is ignored, which leaves any earlier table in place rather
			// than clearing it.
			if(permissionTable != null && permissionTable.Rows.Count > 0)
			{
				this._permissionsTable = permissionTable;
				this.AcceptChanges();
			}
		}
		public bool HasSecurityRights(UserPermissions permission)
		{
			if(this._isSysAdmin)
				return true;
			string securityRight = permission.ToString();
			// Only row 0 is read. A missing column or a DBNull cell falls through to the defaults;
			// for example, ModifyStatuses with no column and isAdmin true returns true.
			if(this._permissionsTable != null && this._permissionsTable.Columns.Contains(securityRight))
			{
				object hasRight = this._permissionsTable.Rows[0][securityRight];
				if(hasRight != System.DBNull.Value)
					return MesaUtilities.MesaUtilsBase.ParseBoolean(hasRight, false);
			}
			return GetDefaultSecurityRights(permission, this._isAdmin);
		}

		/// <summary>
		/// Used when the table gives no answer. Three rights are allowed for everyone, seven only
		/// for admins, and any other value is denied.
		/// </summary>
		public static bool GetDefaultSecurityRights(UserPermissions permission, bool isAdmin)
		{
			switch(permission)
			{
				case UserPermissions.OpenAnyCase:
				case UserPermissions.OpenRestrictedCaseGroup:
				case UserPermissions.ReportingPrinting:
					return true;

				case UserPermissions.AddCasesToRestrictedCaseGroup:
				case UserPermissions.ModifyRestrictedCaseGroups:
				case UserPermissions.ModifyUserGroups:
				case UserPermissions.ModifyStatuses:
				case UserPermissions.ModifyUserSecurity:
				case UserPermissions.PerformWindowsServiceTasks:
				case UserPermissions.AlterStatusImportExportDefaultFolders:
					return isAdmin;

				default:
					return false;
			}
		}

		public void SetRights(UserPermissions permission, bool allowed)
		{
			// Builds a one-row table on demand, so row 0 exists before any column is read or
			// written.
			if(this._permissionsTable == null)
				this._permissionsTable = new DataTable();
			if(this._permissionsTable.Rows.Count == 0)
				this._permissionsTable.Rows.Add();

			string securityRight = permission.ToString();
			if(!this._permissionsTable.Columns.Contains(securityRight))
				this._permissionsTable.Columns.Add(securityRight, typeof(bool));
			object hasRight = this._permissionsTable.Rows[0][securityRight];
			// Equals against a DBNull cell in a new column is false, so the first set always
			// writes; a cell already holding the same bool is left unwritten.
			if(!allowed.Equals(hasRight))
				this._permissionsTable.Rows[0][securityRight] = allowed;
		}

		public DataTable GetChanges()
		{
			if(this._permissionsTable != null)
				return this._permissionsTable.GetChanges();
			return null;
		}
		public void AcceptChanges()
		{
			if(this._permissionsTable != null)
				this._permissionsTable.AcceptChanges();
		}
	}
}
