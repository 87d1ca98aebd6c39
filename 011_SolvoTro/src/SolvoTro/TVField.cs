using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// The item numbers of the system columns a tabular view draws with its own cell widgets: the
    /// user who created or last modified an item, and the item a row was reached through.
    /// CreatedBy and FromLinked are the object fields of the same meaning; ModifiedBy takes 19,
    /// the number ObjectField leaves free between RelationShip and AutoAccept.
    /// </summary>
    public enum TVField
    {
        CreatedBy = ObjectField.Creator,
        ModifiedBy = 19,
        FromLinked = ObjectField.FromLinked
    }
}
