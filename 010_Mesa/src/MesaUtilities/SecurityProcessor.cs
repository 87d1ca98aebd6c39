/*
 * Static helpers that read and build role-rights bitmasks and per-role security tables. The
 * Allowed checks combine a positive-value test, the matching Denied check and an allow bit.
 * GetSecurity builds masks from SecurityRights values, and GetSecurityByAccessLevel uses those
 * masks to build a roleid and rolerights table for an access level, comparing it with the caller's
 * previous table. ConvertSecurityTableToString flattens such a table, deleted rows included, into
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using Mesa;

namespace MesaUtilities
{

    public class SecurityProcessor
    {
        // They both use bit wise comparisons to see if permission exists within the value

        // View = 1, MayRelate = 4, Edit = 16, Delete = 64    
        public static bool AllowedToView(int rolerights)
        {
            bool rc = false;
            // A right is granted only when rolerights is positive, the matching deny bit is clear
            // and the allow bit is set. Zero or negative rights always give false here and in
            // every other check.
            if (rolerights > 0 && !DeniedView(rolerights))
                rc = (((int)SecurityRights.View & rolerights) != 0);
            return rc;
        }
        /// <summary>
        /// Each deny check tests only its own bit, so a value can carry both the allow and deny
        /// bits; the deny then wins in AllowedToView.
        /// </summary>
        public static bool DeniedView(int rolerights)
        {
            bool rc = false;
            if (rolerights > 0)
                rc = (((int)SecurityRights.DenyView & rolerights) != 0);
            return rc;
        }
        public static bool AllowedToEdit(int rolerights)
        {
            bool rc = false;
            if (rolerights > 0 && !DeniedEdit(rolerights))
                rc = (((int)SecurityRights.Edit & rolerights) != 0);
            return rc;
        }
        public static bool DeniedEdit(int rolerights)
        {
            bool rc = false;
            if (rolerights > 0)
                rc = (((int)SecurityRights.DenyEdit & rolerights) != 0);
            return rc;
        }
        public static bool AllowedToDelete(int rolerights)
        {
            bool rc = false;
            if (rolerights > 0 && !DeniedDelete(rolerights))
                rc = (((int)SecurityRights.Delete & rolerights) != 0);
            return rc;
        }
        public static bool DeniedDelete(int rolerights)
        {
            bool rc = false;
            if (rolerights > 0)
                rc = (((int)SecurityRights.DenyDelete & rolerights) != 0);
            return rc;
        }

        public static bool AllowedToRelate(int rolerights)
        {
            bool rc = false;
            if (rolerights > 0 && !DeniedRelate(rolerights))
                rc = (((int)SecurityRights.Relate & rolerights) != 0);
            return rc;
        }
        public static bool DeniedRelate(int rolerights)
        {
            bool rc = false;
            if (rolerights > 0)
                rc = (((int)SecurityRights.DenyRelate & rolerights) != 0);
            return rc;
        }

		/// <summary>
		/// Skips zero or negative values, and adds each remaining value only if it shares no bit
		/// with the mask so far. For example, inputs 1, 16, 1 give 0, then 1, then 17, with the
		/// repeated 1 skipped. A 3 after a 1 would also be skipped entirely. A null or empty array
		/// gives 0.
		/// </summary>
		public static int GetSecurity(params SecurityRights[] values)
		{
            int rc = 0;

			if (values != null && values.Length > 0)
			{
                int nvalue = -1;

				for (int i=0;i<values.Length;i++)
				{
                    nvalue = (int)values[i];
					if (nvalue > 0)
					{
                        // If value has already been added, don't add it again
                        if ((nvalue & rc) == 0)
                            rc += nvalue;
					} 
				}  
			}

			return rc;
		}

		/// <summary>
		/// Uses no owner and returns the new table. It returns null for Private or Inherit, because
		/// the overload then leaves the reference as it was.
		/// </summary>
		public static DataTable GetSecurityByAccessLevel(AccessLevel accessLevel)
		{
			DataTable securityTable = null;
			SecurityProcessor.GetSecurityByAccessLevel(accessLevel, -1, ref securityTable);

			return securityTable;
		}

		/// <summary>
		/// Replaces securityTable with a new roleid/rolerights table and reports the outcome. It
		/// returns false in three cases: for Private and Inherit, with the table left unchanged;
		/// for Custom with no previous rows; and when the previous rows minus the owner are one
		/// fewer than the new rows while the level is Custom or the old role-0 row already held the
		/// same rights.
		/// </summary>
		public static bool GetSecurityByAccessLevel(AccessLevel accessLevel, int ownerSqlId, ref DataTable securityTable)
		{
			if (accessLevel == AccessLevel.Private || accessLevel == AccessLevel.Inherit)
				return false;

			bool res = true;
            DataTable oldSecurityTable = null;
			
			// The caller's table is copied, so removing the owner row below never touches the
			// caller's rows; the reference is replaced at the end.
			if (securityTable != null)
                oldSecurityTable = securityTable.Copy();// should be a copy to keep the original intact

			DataTable newSecurityTable = new DataTable();
			newSecurityTable.Columns.Add("roleid",  typeof(int)); 
			newSecurityTable.Columns.Add("rolerights", typeof(int));
			newSecurityTable.AcceptChanges();

			int fullAccessRights = SecurityProcessor.GetSecurity(SecurityRights.View, SecurityRights.Edit, SecurityRights.Relate, SecurityRights.Delete);
			int readonlyAccessRights = SecurityProcessor.GetSecurity(SecurityRights.View);

			// A non-negative owner id gets a full-access row first; the -1 passed by the short
			// overload adds none.
			if (ownerSqlId >= 0)
				newSecurityTable.Rows.Add(ownerSqlId, fullAccessRights);

			// Role 0 gets full rights for Public or view rights for ReadOnly, and Custom adds no
			// role-0 row. For example, owner 7 with Public gives rows (7, full) and (0, full).
			if (accessLevel == AccessLevel.Public)
				newSecurityTable.Rows.Add(0, fullAccessRights);
			else if (accessLevel == AccessLevel.ReadOnly) 
				newSecurityTable.Rows.Add(0, readonlyAccessRights);

			// With no previous rows, only Custom reports false; it yields at most the owner row.
			if (oldSecurityTable == null || oldSecurityTable.Rows.Count <= 0) // no rows
			{
				if (accessLevel == AccessLevel.Custom)
					res = false;
			}
			else
			{
                // Find accesslevel rights
				int findAccessRights = -1;
				// findAccessRights stays -1 for Custom, so a role-0 row can match it only if it
				// stores -1.
				if (accessLevel == AccessLevel.Public)
					findAccessRights = fullAccessRights;
				else if (accessLevel == AccessLevel.ReadOnly)
					findAccessRights = readonlyAccessRights;

                DataRow drOld = null;
				int roleId = -1;
				bool found = false;

				// check if we already have the same value:
				for (int i=oldSecurityTable.Rows.Count - 1; i >= 0; i--)
				{
					// The loop runs backward, so removing the owner's row does not shift rows
					// still to be visited. found is reassigned at every role-0 row, so the role-0
					// row with the lowest index decides it.
					drOld = oldSecurityTable.Rows[i];
					roleId = MesaUtilsBase.ParseInteger(drOld["roleid"], -1);

                    if (roleId == 0)
                    {
                        // Int32.Equals(object) is true only for a boxed Int32 of equal value, so a
                        // rolerights cell stored as another numeric type never matches.
                        found = findAccessRights.Equals(drOld["rolerights"]);
                    }
                    else if (ownerSqlId >= 0 && roleId == ownerSqlId)
                    {
                        // Remove Owner from old Security rows as it already exists in the new one
                        oldSecurityTable.Rows.Remove(drOld);
                    }
				}
				// C# binds == before | and | before &&, so this reads: the counts differ by one
				// AND (the level is Custom OR found). Example: old rows (7, full) and (0, full)
				// leave one row once owner 7 is removed. Public builds two new rows and found is
				// true, so res becomes false.
				if (oldSecurityTable.Rows.Count == newSecurityTable.Rows.Count - 1 && 
					accessLevel == AccessLevel.Custom | found)
					res = false;

			} // end else

			securityTable = newSecurityTable;
			return res;
		}

		/// <summary>
		/// Writes rows as roleid,rights pairs joined by semicolons; for example, rows (7, 85) and
		/// (0, 1) give 7,85;0,1. A null or empty table gives an empty string.
		/// </summary>
		public static string ConvertSecurityTableToString(DataTable securityTable)
		{
			string ret = string.Empty;

			if (securityTable != null && securityTable.Rows.Count > 0)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder(8 * securityTable.Rows.Count);

				DataRow row = null;

				int rowId = -1, rights = 0;
				for (int index = 0; index < securityTable.Rows.Count; index++)
				{
					row = securityTable.Rows[index];
					// Deleted rows can be read only through their Original version; they still
					// appear in the output, with rights 0.
					if (row.RowState == DataRowState.Deleted)
					{
						rowId = MesaUtilsBase.ParseInteger(row["roleid",DataRowVersion.Original], -1);
						rights = 0;
					}
					else
					{
						rowId = MesaUtilsBase.ParseInteger(row["roleid"], -1);
						rights = MesaUtilsBase.ParseInteger(row["rolerights"], 0);
					}


					if (sb.Length > 0)
						sb.Append(";");
					sb.Append(string.Format("{0},{1}", rowId, rights));
				}
				
				ret = sb.ToString();
			}

			return ret;
		}

    }
}
