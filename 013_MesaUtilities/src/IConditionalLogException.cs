/*
 * Exposes a read-only ShouldLog flag that implementing exceptions supply.
 */
namespace MesaUtilities
{
    public interface IConditionalLogException
    {
        bool ShouldLog { get; }
    }
}
