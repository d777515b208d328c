/*
 * Declares the package's dispatch-only interface, with one member returning the package's list of
 * trusted keys.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("0DA6A828-00C6-4845-98C8-51C2131678F7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FDispatchable)]
    public interface IMigrationPackage
    {
        /// <summary>
        /// Late-bound through DispId 8, which must match the COM server's member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MigrationManager.ITrustedKeyCollection GetKeyList();
    }
}
