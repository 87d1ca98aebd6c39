using System;

namespace MesaUtilities
{
    /// <summary>
    /// Describes the security rights for an object
    /// </summary>
    [Flags]
    public enum SecurityRights
    {
        /// <summary>
        /// Each right and its denial take separate bits, so a value can hold both View and DenyView
        /// at once.
        /// </summary>
        None = 0x0000,
        /// <summary>
        /// The object can be viewed.
        /// </summary>
        View = 0x0001,
        /// <summary>
        /// The object cannot be viewed.
        /// </summary>
        DenyView = 0x0002,
        /// <summary>
        /// The object can be related.
        /// </summary>
        Relate = 0x0004,
        /// <summary>
        /// The object cannot be related.
        /// </summary>
        DenyRelate = 0x0008,
        /// <summary>
        /// The object can be edited.
        /// </summary>
        Edit = 0x0010,
        /// <summary>
        /// The object cannot be edited.
        /// </summary>
        DenyEdit = 0x0020,
        /// <summary>
        /// The object can be deleted.
        /// </summary>
        Delete = 0x0040,
        /// <summary>
        /// The object cannot be deleted.
        /// </summary>
        DenyDelete = 0x0080,

        /// <summary>
        /// 0x0055 is View | Relate | Edit | Delete (1 + 4 + 16 + 64), with no Deny bits set.
        /// </summary>
        FullRights = 0x0055,

        /// <summary>
        /// The setting bits of a security check: Allow holds every allow bit, Deny every deny bit;
        /// AllowOverride and Set are settings of their own.
        /// </summary>
        Allow = View | Relate | Edit | Delete,
        Deny = DenyView | DenyRelate | DenyEdit | DenyDelete,
        AllowOverride = 0x0100,
        Set = 0x0200
    }
}
