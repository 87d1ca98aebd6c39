/*
 * Device verification option pairing a verification method type with display text.
 */
using System.Web;

namespace MesaUtilities.LicenseModels
{
    public class DeviceVerificationMethod
    {
        public DeviceVerificationMethodTypes DeviceVerificationMethodType { get; set; }
        public string DisplayString { get; set; }
    }
}
