/*
 * Holds an object's name, numeric type id, Guid identifier and category as plain settable
 * properties.
 */
using System;
using MesaUtilities;

namespace DormeNo
{
    public class cbObject
    {
        public string ObjectName { get; set; }
        public int ObjectTypeId { get; set; }
        public Guid ObjectId { get; set; }
        public string Category { get; set; }
    }
}
