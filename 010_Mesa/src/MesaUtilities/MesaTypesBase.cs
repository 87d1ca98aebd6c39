using System;

namespace MesaUtilities
{
    /// <summary>
    /// Base of MesaTypes, the schema's fixed type ids and texts.
    /// </summary>
    public class MesaTypesBase
    {
        public static readonly Guid SysAdminId = new Guid("a3f13d51-9f5a-4088-bf5e-f701cd31bc59");
    }
}
