namespace MesaUtilities
{
    /// <summary>
    /// Defines the type of role
    /// </summary>
    public enum RoleType
    {
        /// <summary>
        /// Both is 3, which equals User | Group as bits, though the enum is not marked Flags.
        /// </summary>
        User = 1,
        Group = 2,
        Both = 3
    }
}
