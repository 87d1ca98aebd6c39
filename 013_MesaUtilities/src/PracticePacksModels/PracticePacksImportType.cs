/*
 * Import action for each item; the members after Invalid are numbered 1 to 5 by position, so their
 * order matters.
 */
namespace MesaUtilities.PracticePacksModels
{
    public enum PracticePacksImportType
    {
        Invalid = 0,
        Add,
        Update,
        ManyToOneConflict,
        OneToManyConflict,
        AddWithNewId
    }
}
