/*
 * Declares the dispatch-only trusted key collection interface, implemented by the collection class
 * and also by the package class. Calls are late-bound, so every DispId must match the COM
 * server's. The keys and lock state live in the COM object.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("456BC3E5-A732-4E29-AA49-87F11425F17D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FDispatchable)]
    public interface ITrustedKeyCollection
    {
        /// <summary>
        /// Looks up a key by its UUID string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CTrustedKey Find([In()] [MarshalAs(UnmanagedType.BStr)] string UUID);

        /// <summary>
        /// Returns a separate enumerator over the keys.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MigrationManager.ITrustedKeyEnum Enum();

        /// <summary>
        /// v is marshalled as a VARIANT; the kinds of index value accepted are decided by the COM
        /// side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CTrustedKey Item([In()] [MarshalAs(UnmanagedType.Struct)] object v);

        /// <summary>
        /// Removes the given key from the COM-held set.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void Remove([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey key);

        /// <summary>
        /// Lock and Unlock take and return nothing; any pairing between them is kept by the COM
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void Lock();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void Unlock();
    }
}
