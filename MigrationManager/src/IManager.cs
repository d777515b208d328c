/*
 * Declares the manager's dual COM interface, which CManagerClass implements. With no InterfaceType
 * attribute the interface is dual, so early-bound calls use vtable slots in declaration order,
 * while late-bound calls use the DispIds. Reordering or inserting members would shift vtable slots
 * and send calls to the wrong COM method, and changing a DispId would break late-bound callers.
 * The methods import and export migration packages, set migration keys and tickets, export a
 * public key, and return collections of trusted keys and tickets.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// FDual with FDispatchable marks the interface as usable both through its vtable and through
    /// IDispatch.
    /// </summary>
    [ComImport()]
    [Guid("B4B8A34A-82F5-44E5-A931-01976CE573C6")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IManager
    {
        /// <summary>
        /// Imports the package mp with the trusted key tk; both arrive as interface references.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void ImportMigrationPackage([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey tk, [In()] [MarshalAs(UnmanagedType.Interface)] CMigrationPackage mp);

        /// <summary>
        /// Exports a package identified by a UUID string, with a label and integer flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CMigrationPackage ExportMigrationPackage([In()] [MarshalAs(UnmanagedType.BStr)] string UUID, [In()] [MarshalAs(UnmanagedType.BStr)] string Label, [In()] int flags);

        /// <summary>
        /// Declared after ExportMigrationPackage, which fixes its vtable slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void SetMigrationKey([In()] MIGRATION_KEY_TYPE type, [In()] [MarshalAs(UnmanagedType.BStr)] string Blob);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void SetMigrationTicket([In()] [MarshalAs(UnmanagedType.Interface)] CMigrationTicket ticket);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void SetMigrationKeyWithURL([In()] MIGRATION_KEY_TYPE type, [In()] [MarshalAs(UnmanagedType.BStr)] string Blob, [In()] [MarshalAs(UnmanagedType.BStr)] string URL);

        /// <summary>
        /// Takes a trusted key where ExportMigrationPackage takes a UUID string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CMigrationPackage ExportMigrationPackage2([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey tk, [In()] [MarshalAs(UnmanagedType.BStr)] string Label, [In()] int flags);

        /// <summary>
        /// Returns the key collection interface, not a coclass interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MigrationManager.ITrustedKeyCollection GetTrustedKeyCollection();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CMigrationTicketCollection GetMigrationTicketCollection();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void Dummy([In()] MIGRATION_MANAGER_ERRORS error);

        /// <summary>
        /// Takes and returns BSTR strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ExportPubKey([In()] [MarshalAs(UnmanagedType.BStr)] string cert);

        /// <summary>
        /// Parameters repeat SetMigrationKeyWithURL; only the member and its DispId differ.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void SetMigrationKeyWithURLForAllUsers([In()] MIGRATION_KEY_TYPE type, [In()] [MarshalAs(UnmanagedType.BStr)] string Blob, [In()] [MarshalAs(UnmanagedType.BStr)] string URL);

        /// <summary>
        /// Parameters repeat ImportMigrationPackage; only the member and its DispId differ.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void ImportMigrationPackageMakeNewUUID([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey tk, [In()] [MarshalAs(UnmanagedType.Interface)] CMigrationPackage mp);
    }
}
