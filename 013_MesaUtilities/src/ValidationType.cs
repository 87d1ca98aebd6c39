/*
 * Validation failure kinds; None is -1, leaving InvalidField as the default 0.
 */
namespace MesaUtilities
{
    public enum ValidationType
    {
        None = -1,
        InvalidField = 0,
        RequiredField = 1,
        InvalidValue = 2,
        EditNotPermitted = 3,
        DeleteNotPermitted = 4
    }
}
