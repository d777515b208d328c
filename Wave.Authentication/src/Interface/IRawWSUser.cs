/*
 * Declares an IUnknown binding with only password authorization, whose PreserveSig result comes
 * back as an int HRESULT instead of an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace Wave.Authentication.Interface
{
	[ComImport,
	Guid("8C48C522-40B3-4E0A-B1B4-F15DD4687D4C"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IRawWSUser
	{
		[PreserveSig()]
		[return: MarshalAs(UnmanagedType.I4)]
		Int32 AuthorizeByPass([MarshalAs(UnmanagedType.BStr)] string bstrPassword);
	}
}
