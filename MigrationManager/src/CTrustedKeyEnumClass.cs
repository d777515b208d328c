/*
 * Runtime wrapper for a COM enumerator over trusted keys; Next and Reset share a position held by
 * the COM object.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("1032AD10-FDA3-4020-B666-CE8AA599D802")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CTrustedKeyEnumClass : ITrustedKeyEnum, CTrustedKeyEnum
    {
        /// <summary>
        /// Each call asks the COM object for the key after the current position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CTrustedKey Next();

        /// <summary>
        /// Resets the position held by the COM object, so the following Next calls walk the keys
        /// again.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void Reset();
    }
}
