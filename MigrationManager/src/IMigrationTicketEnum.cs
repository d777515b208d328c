/*
 * Declares the dispatch-only ticket enumerator interface; Next and Reset share the COM-held
 * position.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("35CB8AEE-43BB-4FA9-843C-2884BEBD3BDA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FDispatchable)]
    public interface IMigrationTicketEnum
    {
        /// <summary>
        /// Returns the ticket after the current position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CMigrationTicket Next();

        /// <summary>
        /// Rewinds the COM-held position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Reset();
    }
}
