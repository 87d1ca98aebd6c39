/*
 * Outcomes of a device verification attempt, separating an expired code from incorrect codes that
 * also invalidate or lock.
 */
namespace MesaUtilities.LicenseModels
{
    public enum DeviceVerificationResults
    {
        None = 0,

        Success = 1,

        ExpiredCode = 2,

        IncorrectCode = 3,

        IncorrectCodeAndInvalidated = 4,

        IncorrectCodeAndLocked = 5
    }
}
