/*
 * Declares the dispatch-only interface for building a package request from a signer key and a
 * parent key.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("2758D333-9354-4E67-94AE-DC90BF2236E2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FDispatchable)]
    public interface IMigrationPackageRequest
    {
        /// <summary>
        /// The two out strings arrive as BSTRs converted to managed strings; if the call fails, an
        /// exception is thrown instead of setting them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void CreateMigrationPackageRequest([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey signer, [In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey parent, [Out()] [MarshalAs(UnmanagedType.BStr)] out string certifyinfo, [Out()] [MarshalAs(UnmanagedType.BStr)] out string signature);
    }
}
