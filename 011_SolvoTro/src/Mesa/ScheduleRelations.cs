using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Relationship types between an activity and the people it is scheduled by and for. The two
    /// forward ones are the schema's ScheduleBy and ScheduledFor relationships; the two reverse
    /// ones follow them (AlsoRemind, 10, is the last number in use).
    /// </summary>
    public enum RelationShipType
    {
        HasScheduledBy = MesaObjectRelationships.ScheduleBy,
        HasScheduledFor = MesaObjectRelationships.ScheduledFor,
        IsScheduledByFor = 11,
        IsScheduledForBy = 12
    }

    /// <summary>
    /// What an entry of a relation update string does: add or remove the relation.
    /// </summary>
    public enum UpdateOperation
    {
        Add = 1,
        Remove = 2
    }
}
