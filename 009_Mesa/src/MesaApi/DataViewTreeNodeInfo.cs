/*
 * Describes one node of a data-view tree, identified by a comma-separated chain. Equality and
 * hashing use only TreeChain, so two nodes with the same chain count as one whatever their object
 * types. ParentChain derives the parent by dropping the last token. ToString looks up a display
 * name through the shared request manager.
 */
using Domain;
using Mesa;
using System;
using System.Text;

namespace MesaApi
{
    public class DataViewTreeNodeInfo : IEquatable<DataViewTreeNodeInfo>
    {
        private Mesa.MesaApi _mesaApi;
        private int _objecttype;
        private int _nodeobjecttype;
        private string _treeChain;
        /// <summary>
        /// Every instance takes the process-wide manager from OutlookRequestManager.
        /// </summary>
        private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;

        public DataViewTreeNodeInfo(Mesa.MesaApi mesaApi, int objecttype, int nodeobjecttype, string treeChain)
        {
            _mesaApi = mesaApi;
            _objecttype = objecttype;
            _nodeobjecttype = nodeobjecttype;
            _treeChain = treeChain;
        }

        public bool Equals(DataViewTreeNodeInfo other)
        {
            if (this.TreeChain == other.TreeChain)
                return true;
            return false;
        }

        public override bool Equals(object obj)
        {
            // Null compares unequal, and any other non-node type throws InvalidCastException
            // instead of returning false.
            if (obj == null) return base.Equals(obj);

            if (!(obj is DataViewTreeNodeInfo))
                throw new InvalidCastException("The 'obj' argument is not a DataViewTreeNodeInfo object.");
            else
                return Equals(obj as DataViewTreeNodeInfo);
        }

        public override int GetHashCode()
        {
            return TreeChain.GetHashCode();
        }

        public int NodeObjectType
        {
            get { return _nodeobjecttype; }
            set { _nodeobjecttype = value; }
        }

        public string TreeChain
        {
            get { return _treeChain; }
        }

        /// <summary>
        /// Drops the last token: "A,B,C" gives "A,B". A single-token chain gives "", which callers
        /// treat as having no parent.
        /// </summary>
        public string ParentChain
        {
            get
            {
                var sb = new StringBuilder(); 
                string[] tokens = _treeChain.Split(',');
                for (int ndx = 0; ndx < tokens.Length - 1; ndx++)
                {
                    if (sb.Length != 0)
                        sb.Append(",");
                    sb.Append(tokens[ndx]);
                }
                return sb.ToString();
            }
        }

        public override string ToString()
        {
            var schemaobj = _requestManager.GetSchemaObject(_nodeobjecttype);
            // An object type the schema does not know shows as an empty name.
            if (schemaobj == null) return "";
            return schemaobj.Name;
        }

        public string ToArgs()
        {
            var sb = new StringBuilder();
            // Commas inside the chain become %2C, so the only literal comma separates type from
            // chain: type 5 with chain "A,B" gives "5,A%2CB".
            sb.AppendFormat("{0},{1}", _nodeobjecttype, _treeChain.Replace(",", "%2C"));
            return sb.ToString();
        }
    }
}
