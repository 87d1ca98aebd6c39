/*
 * Kinds of tabular view; Unknown is -1, so RelatedTab becomes 0 and the rest count up to 12.
 */
namespace MesaUtilities
{
    public enum TabularViewType
    {
        Unknown = -1,
        RelatedTab,
        ItemExplorer,
        CustomView,
        TaskList,
        Export,
        DuplicatesWorkbench,
        Lookup,
        HomePage,
        DefaultView,
        LookupField,
        CustomGrid,
        StandardGrid,
        SuperCustomGrid
    }
}
