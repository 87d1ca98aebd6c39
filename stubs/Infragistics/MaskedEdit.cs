// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012:
// Infragistics.Win.UltraWinMaskedEdit enums.
namespace Infragistics.Win.UltraWinMaskedEdit
{
    public enum MaskMode { Default, IncludeLiterals }
}
