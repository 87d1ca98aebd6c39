/*
 * Channel used to verify a device: none, e-mail, or phone text message.
 */
namespace MesaUtilities.LicenseModels
{
    public enum DeviceVerificationMethodTypes
    {
        None = 0,

        Email = 1,

        PhoneText = 2
    }
}
