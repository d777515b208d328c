/*
 * Runtime wrapper for a COM migration package class. Besides returning its key list, the same
 * object implements the trusted-key collection and enumerator interfaces, so one reference can be
 * searched, indexed and walked directly. Every call goes to the COM object, and the enumerator
 * position and lock state live there.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// FCanCreate allows creating the class with new, and ClassInterfaceType.None means COM sees
    /// only the implemented interfaces, not a generated class interface.
    /// </summary>
    [ComImport()]
    [Guid("7DABD7C6-6604-4D5F-934E-DCA6FCAFC6B1")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CMigrationPackageClass : IMigrationPackage, CMigrationPackage, ITrustedKeyCollection, ITrustedKeyEnum
    {
        /// <summary>
        /// Returns the key list as a separate collection object, an alternative to using this
        /// object's own collection members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MigrationManager.ITrustedKeyCollection GetKeyList();

        /// <summary>
        /// Find, Enum, Item, Remove, Lock and Unlock fulfil ITrustedKeyCollection on this object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CTrustedKey Find([In()] [MarshalAs(UnmanagedType.BStr)] string UUID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MigrationManager.ITrustedKeyEnum Enum();

        /// <summary>
        /// v is marshalled as a VARIANT, so the kind of value accepted as an index or key is
        /// decided by the COM side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CTrustedKey Item([In()] [MarshalAs(UnmanagedType.Struct)] object v);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Remove([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey key);

        /// <summary>
        /// Lock and Unlock take and return nothing; any pairing between them is kept by the COM
        /// object, not checked here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Lock();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Unlock();

        /// <summary>
        /// Next and Reset fulfil ITrustedKeyEnum and share the enumeration position held by the COM
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CTrustedKey Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();
    }
}
