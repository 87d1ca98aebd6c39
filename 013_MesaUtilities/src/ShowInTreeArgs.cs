/*
 * Groups the values for showing an object in a tree; as a struct it is copied on each assignment.
 */
using System;

namespace MesaUtilities
{
    public struct ShowInTreeArgs
    {
        public Guid ObjectIdToList;
        public NameGuidType_List NameGuidTypeList;
        public bool ExpandFirstNode;
        public string context;
        public Guid ResultSetId;
        public int ResultSetObjectType;
    }
}
