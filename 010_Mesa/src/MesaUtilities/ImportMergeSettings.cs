/*
 * How an import treats existing records, with None as -1.
 */
namespace MesaUtilities
{
	public enum ImportMergeSettings
	{
		None = -1,
		ModifyExisting = 0,
		OnlyImportExisting = 1,
		SkipExisting = 2
	}
}
