using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Wave.Authentication.Util
{
	/// <summary>
	/// Window and application helpers, done through Windows Forms so they also work where there is
	/// no user32.
	/// </summary>
	public class UI
	{
		/// <summary>
		/// The application's active window, else its first open form, else IntPtr.Zero.
		/// </summary>
		public static IntPtr GetAppWinHandle()
		{
			Form form = Form.ActiveForm;
			if (form == null && Application.OpenForms.Count > 0)
			{
				form = Application.OpenForms[0];
			}
			return form == null ? IntPtr.Zero : form.Handle;
		}

		/// <summary>
		/// Enables (enable != 0) or disables the window of this application that has the handle; a
		/// handle that is no such window is left alone.
		/// </summary>
		public static void EnableWindow(IntPtr hWnd, int enable)
		{
			Control control = Control.FromHandle(hWnd);
			if (control != null)
			{
				control.Enabled = enable != 0;
			}
		}

		/// <summary>
		/// The file name of an executable's path; a plain name such as "User Enrollment Utility"
		/// comes back as it is.
		/// </summary>
		public static string GetAppFileName(string appPath)
		{
			return Path.GetFileName(appPath);
		}

		/// <summary>
		/// The file description of an executable, else its name without extension; a plain name
		/// comes back as it is.
		/// </summary>
		public static string GetAppDescription(string appPath)
		{
			if (!File.Exists(appPath))
			{
				return appPath;
			}
			string description = FileVersionInfo.GetVersionInfo(appPath).FileDescription;
			return string.IsNullOrWhiteSpace(description) ? Path.GetFileNameWithoutExtension(appPath) : description;
		}
	}

	/// <summary>
	/// Sets the COM security blanket of an object's interface through ole32's CoSetProxyBlanket.
	/// </summary>
	public class ComHelper
	{
		public enum RpcAuthLevel : uint
		{
			RPC_C_AUTHN_LEVEL_PKT_PRIVACY = 6,
			PktPrivacy = 6
		}

		public enum RpcImpLevel : uint
		{
			RPC_C_IMP_LEVEL_IMPERSONATE = 3,
			Delegate = 4
		}

		public enum OleAuthCap : uint
		{
			EOAC_DYNAMIC_CLOAKING = 0x40,
			DynamicCloaking = 0x40
		}

		private const uint RPC_C_AUTHN_DEFAULT = 0xFFFFFFFF;
		private const uint RPC_C_AUTHZ_DEFAULT = 0xFFFFFFFF;

		[DllImport("ole32.dll")]
		private static extern int CoSetProxyBlanket(IntPtr pProxy, uint dwAuthnSvc, uint dwAuthzSvc,
			IntPtr pServerPrincName, uint dwAuthnLevel, uint dwImpLevel, IntPtr pAuthInfo, uint dwCapabilities);

		/// <summary>
		/// A failing HRESULT, from the interface lookup or the call, is thrown as an exception.
		/// </summary>
		public static void SetObjProxyBlanket(object obj, Guid iid, RpcAuthLevel authLevel, RpcImpLevel impLevel, OleAuthCap capabilities)
		{
			IntPtr unknown = Marshal.GetIUnknownForObject(obj);
			try
			{
				IntPtr proxy;
				Marshal.ThrowExceptionForHR(Marshal.QueryInterface(unknown, ref iid, out proxy));
				try
				{
					// COLE_DEFAULT_PRINCIPAL (-1) keeps the server principal name already set.
					Marshal.ThrowExceptionForHR(CoSetProxyBlanket(proxy, RPC_C_AUTHN_DEFAULT, RPC_C_AUTHZ_DEFAULT,
						new IntPtr(-1), (uint)authLevel, (uint)impLevel, IntPtr.Zero, (uint)capabilities));
				}
				finally
				{
					Marshal.Release(proxy);
				}
			}
			finally
			{
				Marshal.Release(unknown);
			}
		}
	}

	public class RegUtil
	{
		/// <summary>
		/// The value under HKEY_LOCAL_MACHINE, or null when the key or the value is missing.
		/// </summary>
		public static object ReadRegInfo(string path, string name)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
			{
				return key == null ? null : key.GetValue(name);
			}
		}
	}

	/// <summary>
	/// Wraps a window handle for Windows Forms calls that take an owner window.
	/// </summary>
	public class HWndShell : IWin32Window
	{
		private IntPtr handle;

		public HWndShell(IntPtr hWnd)
		{
			handle = hWnd;
		}

		public IntPtr Handle
		{
			get { return handle; }
		}
	}
}
