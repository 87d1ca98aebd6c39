/*
 * Builds a flat node list from data-view fields. Each field adds its own node and every ancestor
 * found by trimming its chain. Nodes whose chain is already present, or whose node type is a
 * referenced type, are skipped. The root is the first single-token node, or a synthesized one.
 * GetChildren answers tree queries by scanning the whole list.
 */
using System;
using System.Collections.Generic;

namespace MesaApi
{
    public class DataViewTreeNodeList
    {
        private List<FindObject.Field> _fieldList;
        private Mesa.MesaApi _mesaApi;
        private int _objecttype;
        private DataViewTreeNodeInfo _root;
        private List<DataViewTreeNodeInfo> _nodes;

        public DataViewTreeNodeList(Mesa.MesaApi mesaApi, int objecttype, List<FindObject.Field> fieldList)
        {
            _mesaApi = mesaApi;
            _objecttype = objecttype;
            _fieldList = fieldList;
            LoadFromFields();
        }

        public DataViewTreeNodeInfo Root
        {
            get { return _root; }
        }

        public List<DataViewTreeNodeInfo> GetChildren(DataViewTreeNodeInfo parent)
        {
            // Children come back in insertion order; each call is a linear scan over all nodes.
            List<DataViewTreeNodeInfo> retlist = new List<DataViewTreeNodeInfo>();
            foreach (var ninfo in _nodes)
            {
                if (parent.TreeChain == ninfo.ParentChain)
                {
                    retlist.Add(ninfo);
                }
            }
            return retlist;
        }

        /// <summary>
        /// 53 - User
        /// 58 - UserGroup
        /// 7 - Business Object
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        private bool IsReferencedType(int objectType)
        {
            // Nodes of these types are kept out of the list, yet their ancestors are still walked
            // and added.
            switch (objectType)
            {
                case 53: //User
                case 58: // UserGroup
                case 7: // Business Object
                    return true;
            }
            return false;
        }
        private void LoadFromFields()
        {
            _nodes = new List<DataViewTreeNodeInfo>();
            DataViewTreeNodeInfo tni; 
            foreach (FindObject.Field field in _fieldList)
            {
                // The field's own node takes the field's object type, while ancestors below take
                // the list's object type.
                tni = new DataViewTreeNodeInfo(_mesaApi, field.ObjectType, field.NodeObjectType, field.TreeChain);
                //Avoid duplicate entries
                if (!_nodes.Contains(tni) && !IsReferencedType(tni.NodeObjectType))
                {
                    _nodes.Add(tni);
                }
                // Each pass trims one token, so "A,B,C" adds "A,B" and then "A", and the loop
                // stops once ParentChain is empty. A chain already seen through another field is
                // skipped by Contains, but the walk still continues upward.
                while (tni.ParentChain.Length > 0)
                {
                    int parentotype = FindObject.Field.GetFieldNodeObjectType(tni.ParentChain);
                    tni = new DataViewTreeNodeInfo(_mesaApi, _objecttype, parentotype, tni.ParentChain);
                    //Avoid duplicate entries
                    if (!_nodes.Contains(tni) && !IsReferencedType(tni.NodeObjectType))
                    {
                        _nodes.Add(tni);
                    }
                }
            }
            // Takes the earliest single-token chain in insertion order, which depends on field
            // order.
            foreach (DataViewTreeNodeInfo nodeinfo in _nodes)
            {
                if (nodeinfo.TreeChain.Split(',').Length == 1)
                {
                    _root = nodeinfo;
                    break;
                }
            }
            if (_root == null)
            {
                // With no top-level chain, the root's chain is the object type in brackets, e.g.
                // 12 gives "[12]". Contains stops a duplicate if a node with that chain exists.
                _root = new DataViewTreeNodeInfo(_mesaApi, _objecttype, _objecttype, $"[{_objecttype}]");
                if (!_nodes.Contains(_root))
                {
                    _nodes.Add(_root);
                }
            }
        }
    }
}
