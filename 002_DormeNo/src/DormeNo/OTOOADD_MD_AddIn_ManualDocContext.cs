/*
 * Wraps Outlook form region lists in typed collections. The indexers take an Explorer or Inspector
 * window, ask Globals.ThisAddIn.GetFormRegions for that window's regions, and cast the result to
 * WindowFormRegionCollection.
 */
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;


namespace DormeNo
{
    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class ThisFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase
    {

        public ThisFormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> list)
            : base(list) { }

        /// <summary>
        /// The explicit cast throws InvalidCastException at run time if GetFormRegions returns an
        /// object of another type.
        /// </summary>
        internal WindowFormRegionCollection this[Outlook.Explorer explorer] { get { return (WindowFormRegionCollection)Globals.ThisAddIn.GetFormRegions(explorer, typeof(WindowFormRegionCollection)); } }
        internal WindowFormRegionCollection this[Outlook.Inspector inspector] { get { return (WindowFormRegionCollection)Globals.ThisAddIn.GetFormRegions(inspector, typeof(WindowFormRegionCollection)); } }
    }


    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class WindowFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase
    {

        /// <summary>
        /// Passes the list straight to the base class and adds no members of its own.
        /// </summary>
        public WindowFormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> list)
            : base(list) { }
    }
}
