/*
 * Runtime wrapper for a COM class that imports and exports migration packages, manages migration
 * keys and tickets, and hands out collections of trusted keys and tickets. Creating a
 * CManagerClass with new makes the runtime create the COM object registered under the class GUID.
 * Each extern method, marked InternalCall, is forwarded to that object and has no managed body.
 * Keys, packages and tickets pass across as interface references and text as BSTRs. A failing
 * result from the COM side surfaces as an exception. ComSourceInterfaces names
 * IMigrationManagerEvents as the outgoing event interface; its name list is null-separated and
 * ends in two nulls.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("DC7F166E-9074-4AE1-9894-57E993A553EF")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("MigrationManager.IMigrationManagerEvents\0\0")]
    public partial class CManagerClass : IManager, CManager, IMigrationManagerEvents_Event
    {
        /// <summary>
        /// The DispIds here repeat those declared on IManager, so late-bound and early-bound
        /// callers reach the same COM member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void ImportMigrationPackage([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey tk, [In()] [MarshalAs(UnmanagedType.Interface)] CMigrationPackage mp);

        /// <summary>
        /// UUID and Label go across as BSTRs and flags as a plain 32-bit integer; the returned
        /// package is a COM interface pointer wrapped as a CMigrationPackage reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CMigrationPackage ExportMigrationPackage([In()] [MarshalAs(UnmanagedType.BStr)] string UUID, [In()] [MarshalAs(UnmanagedType.BStr)] string Label, [In()] int flags);

        /// <summary>
        /// The key type is an enumeration passed by value and Blob is passed as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void SetMigrationKey([In()] MIGRATION_KEY_TYPE type, [In()] [MarshalAs(UnmanagedType.BStr)] string Blob);

        /// <summary>
        /// The ticket is passed as an interface reference, so it must be a COM-backed ticket
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void SetMigrationTicket([In()] [MarshalAs(UnmanagedType.Interface)] CMigrationTicket ticket);

        /// <summary>
        /// Takes the same key type and Blob as SetMigrationKey plus a URL string, all passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void SetMigrationKeyWithURL([In()] MIGRATION_KEY_TYPE type, [In()] [MarshalAs(UnmanagedType.BStr)] string Blob, [In()] [MarshalAs(UnmanagedType.BStr)] string URL);

        /// <summary>
        /// Differs from ExportMigrationPackage in taking a trusted key object where that method
        /// takes a UUID string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CMigrationPackage ExportMigrationPackage2([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey tk, [In()] [MarshalAs(UnmanagedType.BStr)] string Label, [In()] int flags);

        /// <summary>
        /// Returns the namespace's ITrustedKeyCollection interface, whose Find, Enum, Item, Remove,
        /// Lock and Unlock go to the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MigrationManager.ITrustedKeyCollection GetTrustedKeyCollection();

        /// <summary>
        /// The returned ticket collection offers Find, Enum, Item and Remove over tickets.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CMigrationTicketCollection GetMigrationTicketCollection();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void Dummy([In()] MIGRATION_MANAGER_ERRORS error);

        /// <summary>
        /// Takes cert as a BSTR and returns a BSTR converted to a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ExportPubKey([In()] [MarshalAs(UnmanagedType.BStr)] string cert);

        /// <summary>
        /// Same parameter list as SetMigrationKeyWithURL but a separate member, DispId 14.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void SetMigrationKeyWithURLForAllUsers([In()] MIGRATION_KEY_TYPE type, [In()] [MarshalAs(UnmanagedType.BStr)] string Blob, [In()] [MarshalAs(UnmanagedType.BStr)] string URL);

        /// <summary>
        /// Same parameters as ImportMigrationPackage but a separate member, DispId 15.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern void ImportMigrationPackageMakeNewUUID([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey tk, [In()] [MarshalAs(UnmanagedType.Interface)] CMigrationPackage mp);
    }
}
