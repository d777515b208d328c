/*
 * Runtime wrapper for a COM trusted key class that can create a new key and certify a key with
 * another key and a password.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("7A458BD6-3D9E-4F65-B96A-9BD825C73B69")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CTrustedKeyClass : ITrustedKey, CTrustedKey
    {
        /// <summary>
        /// Returns the created key as a new CTrustedKey reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CTrustedKey CreateNew();

        /// <summary>
        /// tkCertifier is passed as an interface reference and pswd as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void Certify([In()] [MarshalAs(UnmanagedType.Interface)] CTrustedKey tkCertifier, [In()] [MarshalAs(UnmanagedType.BStr)] string pswd);

        /// <summary>
        /// Takes a TK_TCGLIB_ERRORS value passed by value and returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void Dummy([In()] TK_TCGLIB_ERRORS error);
    }
}
