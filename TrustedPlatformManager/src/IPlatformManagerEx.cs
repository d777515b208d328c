/*
 * Declares a dual COM interface whose five methods are forwarded to an external COM object,
 * reachable through its vtable or through IDispatch by DispIds 9 to 13.
 */
namespace TrustedPlatformManager
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("C3953077-F643-4D57-AEDF-B12FAF34091D"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IPlatformManagerEx
    {
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int TakeTpmOwnership();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        int ChangeTpmOwnership();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        int ClearTpmOwnership();
        /// <summary>
        /// The password is marshalled as a BSTR, and because the method returns void, a failing
        /// HRESULT is raised as a COMException rather than returned.
        /// </summary>
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        void TakeTpmOwnershipEx([In, MarshalAs(UnmanagedType.BStr)] string pwd);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void ChangeTpmOwnershipEx([In, MarshalAs(UnmanagedType.BStr)] string old_pwd, [In, MarshalAs(UnmanagedType.BStr)] string new_pwd);
    }
}
