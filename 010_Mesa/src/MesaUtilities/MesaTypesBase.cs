namespace MesaUtilities
{
    /// <summary>
    /// Base of MesaTypes, the schema's fixed type ids and texts.
    /// </summary>
    public class MesaTypesBase
    {
    }
}
