using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// The item types of the object fields the query builder's value editor treats specially.
    /// </summary>
    internal static class Item
    {
        public const int Status = (int)ObjectField.Status;
        public const int Class = (int)ObjectField.Class;
        public const int Owner = (int)ObjectField.Owner;
        public const int User = (int)ObjectField.Creator;
        public const int File = (int)ObjectField.DocumentContent;
    }
}
