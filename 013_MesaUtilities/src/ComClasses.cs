/*
 * Declares managed signatures for the Windows Fusion COM interfaces that work with the global
 * assembly cache, along with the structure and flag enums passed through them. IAssemblyCache
 * installs, queries and uninstalls assemblies; IAssemblyName and IAssemblyEnum describe and step
 * through assembly names; the install-reference interfaces return FUSION_INSTALL_REFERENCE
 * records. Every interface is IUnknown-based, so the order of members in each declaration must
 * match the native vtable. Reordering, inserting or removing a method sends calls to the wrong
 * slot with no compile-time error.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;


namespace MesaUtilities
{
    #region Serailizable Assembly Classes

    /// <summary>
    /// Sequential layout with Unicode charset marshals the fields in declared order and passes the
    /// strings as UTF-16 pointers. The field order and types must therefore stay as they are to
    /// match the native structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FUSION_INSTALL_REFERENCE
    {
        /// <summary>
        /// Holds the byte size of the structure, which the native side reads. Marshal.SizeOf on
        /// this type gives the marshalled size.
        /// </summary>
        public uint cbSize;
        public uint dwFlags;
        public Guid guidScheme;
        public string szIdentifier;
        public string szNonCannonicalData;
    }

    #endregion

    #region Assembly COM Classes
    /// <summary>
    /// ComImport plus the Guid attribute make the runtime query a COM object for exactly this
    /// interface ID when it is cast to IAssemblyCache. The Guid must not be edited.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
    public interface IAssemblyCache
    {

        /// <summary>
        /// PreserveSig returns the raw HRESULT as an int instead of throwing, so callers must test
        /// it: negative values are failures. pulDisposition can be cast to
        /// IASSEMBLYCACHE_UNINSTALL_DISPOSITION.
        /// </summary>
        [PreserveSig]
        int UninstallAssembly(uint dwFlags,
            [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName,
            [MarshalAs(UnmanagedType.LPArray)] FUSION_INSTALL_REFERENCE[] pRefData,
            out uint pulDisposition);

        /// <summary>
        /// dwFlags is a plain uint, so QUERYASMINFO_FLAG values have to be cast before being
        /// passed.
        /// </summary>
        [PreserveSig]
        int QueryAssemblyInfo(uint dwFlags,
          [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName,
          ref ASSEMBLY_INFO pAsmInfo);

        [PreserveSig]
        int CreateAssemblyCacheItem(uint dwFlags, IntPtr pvReserved, out IAssemblyCacheItem ppAsmItem,
         [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);

        [PreserveSig]
        int CreateAssemblyScavenger([MarshalAs(UnmanagedType.IUnknown)] out object ppAsmScavenger);

        /// <summary>
        /// dwFlags is a uint, so IASSEMBLYCACHE_INSTALL_FLAG values need a cast. As with the other
        /// PreserveSig members, a failed install shows up only in the returned int.
        /// </summary>
        [PreserveSig]
        int InstallAssembly(uint dwFlags,
            [MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath,
            [MarshalAs(UnmanagedType.LPArray)] FUSION_INSTALL_REFERENCE[] pRefData);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
    public interface IAssemblyEnum
    {
        /// <summary>
        /// Because of PreserveSig, a loop over this method has to stop on the returned code; no
        /// exception marks the end or a failure.
        /// </summary>
        [PreserveSig]
        int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, uint dwFlags);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IAssemblyEnum ppEnum);
    }

    /// <summary>
    /// Not marked [Flags], yet its values are distinct bits. They can still be combined with |, but
    /// ToString on a combination prints a number rather than names.
    /// </summary>
    public enum ASM_CACHE_FLAGS
    {
        ASM_CACHE_ZAP = 0x1,
        ASM_CACHE_GAC = 0x2,
        ASM_CACHE_DOWNLOAD = 0x4
    }

    public enum CREATE_ASM_NAME_OBJ_FLAGS
    {
        CANOF_PARSE_DISPLAY_NAME = 0x1,
        CANOF_SET_DEFAULT_VALUES = 0x2
    }

    public enum ASM_DISPLAY_FLAGS
    {
        VERSION = 0x1,
        CULTURE = 0x2,
        PUBLIC_KEY_TOKEN = 0x4,
        PUBLIC_KEY = 0x8,
        CUSTOM = 0x10,
        PROCESSORARCHITECTURE = 0x20,
        LANGUAGEID = 0x40
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
    public interface IAssemblyName
    {
        [PreserveSig()]
        int SetProperty(ASM_NAME PropertyId, IntPtr pvProperty, uint cbProperty);

        /// <summary>
        /// pvProperty must point to unmanaged memory the caller allocates and frees. pcbProperty is
        /// ref, so it carries the buffer byte size in and the size written (or needed) back out.
        /// </summary>
        [PreserveSig()]
        int GetProperty(ASM_NAME PropertyId, IntPtr pvProperty, ref uint pcbProperty);

        [PreserveSig()]
        int Finalize();

        /// <summary>
        /// The StringBuilder must have at least the capacity given in pccDisplayName. That count is
        /// ref and comes back updated by the native call.
        /// </summary>
        [PreserveSig()]
        int GetDisplayName([MarshalAs(UnmanagedType.LPWStr), Out] StringBuilder szDisplayName,
            ref uint pccDisplayName, ASM_DISPLAY_FLAGS dwDisplayFlags);

        [PreserveSig()]
        int BindToObject(ref Guid refIID,
            [MarshalAs(UnmanagedType.IUnknown)] object pUnkSink,
            [MarshalAs(UnmanagedType.IUnknown)] object pUnkContext,
            [MarshalAs(UnmanagedType.LPWStr)] string szCodeBase,
            long llFlags,
            IntPtr pvReserved,
            uint cbReserved,
            out IntPtr ppv);

        [PreserveSig()]
        int GetName(ref uint lpcwBuffer, [Out()] [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzName);

        [PreserveSig()]
        int GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);

        [PreserveSig()]
        int IsEqual(IAssemblyName pName, ASM_CMP_FLAGS dwCmpFlags);

        [PreserveSig()]
        int Clone(out IAssemblyName pName);
    }
    /// <summary>
    /// Unlike the other interfaces, these methods lack PreserveSig. A failing HRESULT is therefore
    /// thrown as a COMException and successful calls return void.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("9E3AAEB4-D1CD-11D2-BAB9-00C04F8ECEAE")]
    public interface IAssemblyCacheItem
    {
        void CreateStream(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszStreamName,
            uint dwFormat, uint dwFormatFlags,
            out System.Runtime.InteropServices.ComTypes.IStream ppIStream,
            ref long puliMaxSize);

        void Commit(uint dwFlags, out long pulDisposition);

        void AbortItem();
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("582dac66-e678-449f-aba6-6faaec8a9394")]
    public interface IInstallReferenceItem
    {
        [PreserveSig]
        int GetReference([MarshalAs(UnmanagedType.LPArray)] out FUSION_INSTALL_REFERENCE[] ppRefData,
            uint dwFlags, IntPtr pvReserved);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("56b1a988-7c0c-4aa2-8639-c3eb5a90226f")]
    public interface IInstallReferenceEnum
    {
        [PreserveSig]
        int GetNextInstallReferenceItem(out IInstallReferenceItem ppRefItem,
            uint dwFlags, IntPtr pvReserved);
    }

    public enum QUERYASMINFO_FLAG
    {
        QUERYASMINFO_FLAG_VALIDATE = 0x1,
        QUERYASMINFO_FLAG_GETSIZE = 0x2
    }

    /// <summary>
    /// Implicitly numbered from 0, so ASM_NAME_MVID is 19 and ASM_NAME_MAX_PARAMS is 20, the count
    /// of property IDs before it. The order must match the native property IDs.
    /// </summary>
    public enum ASM_NAME
    {
        ASM_NAME_PUBLIC_KEY,
        ASM_NAME_PUBLIC_KEY_TOKEN,
        ASM_NAME_HASH_VALUE,
        ASM_NAME_NAME,
        ASM_NAME_MAJOR_VERSION,
        ASM_NAME_MINOR_VERSION,
        ASM_NAME_BUILD_NUMBER,
        ASM_NAME_REVISION_NUMBER,
        ASM_NAME_CULTURE,
        ASM_NAME_PROCESSOR_ID_ARRAY,
        ASM_NAME_OSINFO_ARRAY,
        ASM_NAME_HASH_ALGID,
        ASM_NAME_ALIAS,
        ASM_NAME_CODEBASE_URL,
        ASM_NAME_CODEBASE_LASTMOD,
        ASM_NAME_NULL_PUBLIC_KEY,
        ASM_NAME_NULL_PUBLIC_KEY_TOKEN,
        ASM_NAME_CUSTOM,
        ASM_NAME_NULL_CUSTOM,
        ASM_NAME_MVID,
        ASM_NAME_MAX_PARAMS
    }

    /// <summary>
    /// ASM_CMPF_ALL combines the eight single-bit members and evaluates to 0xFF. ASM_CMPF_DEFAULT
    /// at 0x100 lies outside that mask.
    /// </summary>
    [Flags]
    public enum ASM_CMP_FLAGS
    {
        ASM_CMPF_NAME = 0x1,
        ASM_CMPF_MAJOR_VERSION = 0x2,
        ASM_CMPF_MINOR_VERSION = 0x4,
        ASM_CMPF_BUILD_NUMBER = 0x8,
        ASM_CMPF_REVISION_NUMBER = 0x10,
        ASM_CMPF_PUBLIC_KEY_TOKEN = 0x20,
        ASM_CMPF_CULTURE = 0x40,
        ASM_CMPF_CUSTOM = 0x80,
        ASM_CMPF_ALL = (ASM_CMPF_NAME | ASM_CMPF_MAJOR_VERSION | ASM_CMPF_MINOR_VERSION |
        ASM_CMPF_BUILD_NUMBER | ASM_CMPF_REVISION_NUMBER | ASM_CMPF_PUBLIC_KEY_TOKEN |
        ASM_CMPF_CULTURE | ASM_CMPF_CUSTOM),
        ASM_CMPF_DEFAULT = 0x100
    }

    /// <summary>
    /// Values 1 to 6 are the dispositions that UninstallAssembly writes through pulDisposition.
    /// </summary>
    public enum IASSEMBLYCACHE_UNINSTALL_DISPOSITION
    {
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_UNINSTALLED = 1,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_STILL_IN_USE = 2,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_ALREADY_UNINSTALLED = 3,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_DELETE_PENDING = 4,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_HAS_INSTALL_REFERENCES = 5,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_REFERENCE_NOT_FOUND = 6
    }

    public enum IASSEMBLYCACHE_INSTALL_FLAG
    {
        IASSEMBLYCACHE_INSTALL_FLAG_REFRESH = 1,
        IASSEMBLYCACHE_INSTALL_FLAG_FORCE_REFRESH = 2
    }

    #endregion
}
