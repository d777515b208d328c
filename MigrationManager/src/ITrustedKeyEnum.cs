/*
 * Declares the dispatch-only trusted key enumerator interface; Next and Reset share the COM-held
 * position.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("81BF995B-EB89-42AC-8BF9-54CA6E8FE488")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FDispatchable)]
    public interface ITrustedKeyEnum
    {
        /// <summary>
        /// Returns the key after the current position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CTrustedKey Next();

        /// <summary>
        /// Rewinds the COM-held position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Reset();
    }
}
