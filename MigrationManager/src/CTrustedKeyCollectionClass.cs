/*
 * Runtime wrapper for a COM collection of trusted keys. A caller looks up keys by UUID or by a
 * VARIANT index, removes them, obtains an enumerator, and can Lock and Unlock the collection. The
 * set and its lock state are held in the COM object; the wrapper only forwards the calls.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("C5671AC7-A0EA-46E9-BC27-0E2BF5E6F7A6")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CTrustedKeyCollectionClass : ITrustedKeyCollection, CTrustedKeyCollection
    {
        /// <summary>
        /// UUID is passed as a BSTR; the lookup happens in the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CTrustedKey Find([In()] [MarshalAs(UnmanagedType.BStr)] string UUID);

        /// <summary>
        /// Returns a separate enumerator whose Next and Reset keep their own position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MigrationManager.ITrustedKeyEnum Enum();

        /// <summary>
        /// v is marshalled as a VARIANT, so the accepted index types are decided by the COM side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CTrustedKey Item([In()] [MarshalAs(UnmanagedType.Struct)] object v);

        /// <summary>
        /// The key is passed as an interface reference to be removed from the COM-held set.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Remove([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey key);

        /// <summary>
        /// Lock and Unlock take and return nothing; any pairing between them is kept by the COM
        /// object, not checked here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Lock();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void Unlock();
    }
}
