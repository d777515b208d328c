/*
 * Runtime wrapper for a COM class with a single call that, given a signer key and a parent key,
 * produces certify information and a signature as two strings.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("8AF0D04A-F6EE-4710-A194-A3DA38D23085")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CMigrationPackageRequestClass : IMigrationPackageRequest, CMigrationPackageRequest
    {
        /// <summary>
        /// Both out strings arrive as BSTRs converted to managed strings; if the COM call fails, an
        /// exception is thrown instead of setting them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void CreateMigrationPackageRequest([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey signer, [In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey parent, [Out()] [MarshalAs(UnmanagedType.BStr)] out string certifyinfo, [Out()] [MarshalAs(UnmanagedType.BStr)] out string signature);
    }
}
