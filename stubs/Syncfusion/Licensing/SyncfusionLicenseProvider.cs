// Stand-in for Syncfusion.Licensing, written from the callers (005 FileSystemUtilities); nothing is handed on.
// It holds no licence logic: RegisterLicense accepts no key as valid and unlocks nothing.
namespace Syncfusion.Licensing
{
	public static class SyncfusionLicenseProvider
	{
		/// <summary>Takes the key and drops it: no key is checked, stored or treated as valid.</summary>
		public static void RegisterLicense(string licenseKey)
		{
		}
	}
}
