/*
 * Carries one object's name and address for a map, with group label, key and display strings for
 * grouping the markers.
 */
using System;

namespace MesaUtilities
{
    public class MapAddressModel
    {
        public Guid ObjectId { get; set; }
        public string Name { get; set; }
        public AddressField Address { get; set; }
        public string GroupLabel { get; set; }
        public string GroupKey { get; set; }
        public string GroupDisplay { get; set; }


    }

}
