using System;
using System.Collections.Generic;

namespace Mesa
{
    /// <summary>
    /// One field of a mobile layout, named by its full field id.
    /// </summary>
    [Serializable]
    public class CBFieldData
    {
        public string FieldID { get; set; }
    }

    /// <summary>
    /// The ordered fields of a mobile form or list line.
    /// </summary>
    [Serializable]
    public class CBFieldCollection : List<CBFieldData>
    {
    }
}
