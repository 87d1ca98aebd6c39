using System;

namespace MesaUtilities
{
    /// <summary>
    /// The details of one mail-merge template: its id (-1 until the server saves it), name,
    /// the object type it merges, the mail it sends, the tab section it is listed under, its
    /// security (public, protected) and its author.
    /// </summary>
    [Serializable]
    public class MergeTemplateInfo
    {
        public int TemplateID { get; set; } = -1;
        public string Name { get; set; } = string.Empty;
        public int ObjectType { get; set; }
        public string Subject { get; set; } = string.Empty;
        public string SenderName { get; set; } = string.Empty;
        public string EmailAddress { get; set; } = string.Empty;
        public string Section { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public bool Public { get; set; }
        public bool Protected { get; set; }
        public Guid Creator { get; set; }
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// The author and an administrator may always edit; others only an unprotected public
        /// template.
        /// </summary>
        public bool CanEdit(Guid userId, bool isAdmin)
        {
            return isAdmin || userId == Creator || (Public && !Protected);
        }

        /// <summary>
        /// Only the author and an administrator may change the public and protected settings.
        /// </summary>
        public bool CanEditSecurity(Guid userId, bool isAdmin)
        {
            return isAdmin || userId == Creator;
        }

        /// <summary>
        /// Converts the dates to the given kind: Utc before sending, Local after reading.
        /// </summary>
        public void ConvertDates(DateTimeKind kind)
        {
            if (ModifiedDate == DateTime.MinValue)
                return;
            if (kind == DateTimeKind.Utc)
                ModifiedDate = ModifiedDate.ToUniversalTime();
            else if (kind == DateTimeKind.Local)
                ModifiedDate = ModifiedDate.ToLocalTime();
        }
    }
}
