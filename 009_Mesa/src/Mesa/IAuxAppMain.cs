/*
 * Contract with one parameterless hook, PreCreateVirtualTreeCtrl, returning nothing.
 */
namespace Mesa
{
    public interface IAuxAppMain
    {
        void PreCreateVirtualTreeCtrl();
    }
}
