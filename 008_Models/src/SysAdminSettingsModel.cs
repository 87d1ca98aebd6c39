/*
 * Settings groups for an admin screen with a string map of extra information per key; the map
 * starts empty and the groups array starts null.
 */
using System.Collections.Generic;
using MesaUtilities;

namespace Models
{
    public class SysAdminSettingsModel
    {
        public CBSettingsGroup[] Groups { get; set; }

        public Dictionary<string, string> AdditionalInfoForKeys { get; set; }

        public SysAdminSettingsModel()
        {
            AdditionalInfoForKeys = new Dictionary<string, string>();
        }
    }
}
