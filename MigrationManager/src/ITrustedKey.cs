/*
 * Declares the dispatch-only trusted key interface, whose members create a new key and certify a
 * key.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("8695886E-CD76-4801-8AB6-82337029FF4A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FDispatchable)]
    public interface ITrustedKey
    {
        /// <summary>
        /// Returns the new key as a CTrustedKey reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CTrustedKey CreateNew();

        /// <summary>
        /// pswd travels as a BSTR along with the certifying key.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void Certify([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey tkCertifier, [In()] [MarshalAs(UnmanagedType.BStr)] string pswd);

        /// <summary>
        /// Takes a TK_TCGLIB_ERRORS value and returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        void Dummy([In()] TK_TCGLIB_ERRORS error);
    }
}
