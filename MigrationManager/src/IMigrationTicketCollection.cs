/*
 * Declares the dispatch-only interface of the ticket collection. Calls are late-bound through
 * IDispatch, so each DispId must match the COM server's; declaration order matters less here than
 * in IManager.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("8D07798B-8A0E-40BE-8347-8E8C8191E9C3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FDispatchable)]
    public interface IMigrationTicketCollection
    {
        /// <summary>
        /// Looks up a ticket by its UUID string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CMigrationTicket Find([In()] [MarshalAs(UnmanagedType.BStr)] string UUID);

        /// <summary>
        /// Returns a separate enumerator over the tickets.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CMigrationTicketEnum Enum();

        /// <summary>
        /// v is marshalled as a VARIANT; the kinds of index value accepted are decided by the COM
        /// side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CMigrationTicket Item([In()] [MarshalAs(UnmanagedType.Struct)] object v);

        /// <summary>
        /// Removes the given ticket from the COM-held set.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void Remove([In()] [MarshalAs(UnmanagedType.Interface)] CMigrationTicket ticket);
    }
}
