using System;

namespace SolvoTro
{
    /// <summary>
    /// The hierarchy pop-up opened without a lookup control (quick view, lookup button): the
    /// org chart view of the same IHierarchyView.
    /// </summary>
    public class HierarchyView : OrgChartView
    {
        public void Initialize(Mesa.MesaApiUi mesaApiUi, int objectType, Guid lookupValue, Guid objectID, int itemType)
        {
            Initialize(null, mesaApiUi, objectType, lookupValue, objectID, itemType);
        }
    }
}
