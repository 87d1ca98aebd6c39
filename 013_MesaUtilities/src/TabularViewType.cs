namespace MesaUtilities
{
    /// <summary>
    /// Numbered by position from 0; inserting a member shifts every later value.
    /// </summary>
    public enum TabularViewType
    {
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
