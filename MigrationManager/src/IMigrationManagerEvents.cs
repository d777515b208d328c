/*
 * Declares the outgoing event interface the manager raises through, reached only through
 * IDispatch.
 */
namespace MigrationManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("394BCC6E-0C19-468F-8121-5D3FD13F0E5B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IMigrationManagerEvents
    {
        /// <summary>
        /// Raised with a key UUID string, passed as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void KeyGenerated([In()] [MarshalAs(UnmanagedType.BStr)] string UUID);
    }
}
