/*
 * Runtime wrapper for a COM collection of migration tickets. A caller finds a ticket by UUID,
 * fetches one by index value, removes one, or asks for an enumerator. The ticket set lives in the
 * COM object, so a removal shows in later lookups on the same collection.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("E04F4262-69EF-4595-B9B8-415C7E82BCAE")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CMigrationTicketCollectionClass : IMigrationTicketCollection, CMigrationTicketCollection
    {
        /// <summary>
        /// UUID is passed as a BSTR; the lookup happens in the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CMigrationTicket Find([In()] [MarshalAs(UnmanagedType.BStr)] string UUID);

        /// <summary>
        /// Returns a separate enumerator object with its own Next and Reset.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CMigrationTicketEnum Enum();

        /// <summary>
        /// v is marshalled as a VARIANT, so the accepted index types are decided by the COM side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CMigrationTicket Item([In()] [MarshalAs(UnmanagedType.Struct)] object v);

        /// <summary>
        /// The ticket is passed as an interface reference to be removed from the COM-held set.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Remove([In()] [MarshalAs(UnmanagedType.Interface)] CMigrationTicket ticket);
    }
}
