using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Mesa;

namespace SolvoTro
{
    /// <summary>
    /// How the children of a hierarchy node are enumerated.
    /// </summary>
    public enum ChildPolicy
    {
        Normal,
        AlwaysOn,
        LoadOnExpand
    }

    /// <summary>
    /// Reads a lookup hierarchy from the server (root path, then children on demand) and hands the
    /// root to its IHierarchyView.
    /// </summary>
    internal class HierarchyPresenter
    {
        private readonly IHierarchyView _view;
        private MesaApiUi _mesaApiUi;
        private int _itemType;
        private readonly List<Guid> _rootPath = new List<Guid>();

        public HierarchyPresenter(IHierarchyView view)
        {
            _view = view;
        }

        public void Initialize(MesaApiUi mesaApiUi, Guid objectID, int itemType)
        {
            _mesaApiUi = mesaApiUi;
            _itemType = itemType;
            _rootPath.Clear();
            DataSet ds = _mesaApiUi.LookupGetHierarchyRootPath(objectID, itemType);
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return;
            foreach (DataRow row in ds.Tables[0].Rows)
                _rootPath.Add(MesaUtilities.MesaUtilsBase.ParseGuid(row["objectid"]));
            _view.LoadRootElement(new HierarchyNode(0, ds.Tables[0].Rows[0]));
        }

        /// <summary>Nodes on the path to the current item expand at once; others load on expand.</summary>
        public ChildPolicy GetChildPolicy(HierarchyNode node)
        {
            if (!node.HasChildren)
                return ChildPolicy.Normal;
            return _rootPath.Contains(node.ObjectID) ? ChildPolicy.AlwaysOn : ChildPolicy.LoadOnExpand;
        }

        public IList GetChildren(int level, HierarchyNode node)
        {
            List<HierarchyNode> children = new List<HierarchyNode>();
            DataSet ds = _mesaApiUi.LookupGetHierarchyChildren(node.ObjectID, _itemType);
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                    children.Add(new HierarchyNode(level + 1, row));
            }
            return children;
        }
    }
}
