/*
 * Struct carrying a sender, a NameGuidType value, and an InvokeRequired flag together.
 */
namespace MesaUtilities
{
    public struct ShowObjectArgs
    {
        public bool InvokeRequired;
        public object Sender;
        public NameGuidType Ngt;
    }
}
