/*
 * Runtime wrapper for a COM enumerator over migration tickets; Next and Reset share a position
 * held by the COM object.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("D22642E7-A101-44C2-8718-9119FFB32C68")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CMigrationTicketEnumClass : IMigrationTicketEnum, CMigrationTicketEnum
    {
        /// <summary>
        /// Each call asks the COM object for the ticket after the current position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CMigrationTicket Next();

        /// <summary>
        /// Resets the position held by the COM object, so the following Next calls walk the tickets
        /// again.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void Reset();
    }
}
