/*
 * Defines the COM contract that AuthenticationManager implements, and each DispId fixes the
 * dispatch number late-bound callers use, so renumbering a member changes which method they reach.
 * GetSecret is GetSecretEx without domain and user, and AuthorizeUser takes its operation type
 * from AuthenticationManager, so the two must change together.
 */
using System;
using System.Runtime.InteropServices;
using wsDataSvrLib;

namespace Wave.Authentication
{
	[Guid("FFF10E62-32B7-4eb7-9153-E2180DBA3A23")]
	public interface IAuthenticationManager
	{
		[DispId(1)]
		Int32 Init();
		[DispId(2)] 
		Int32 UnInit();
		[DispId(3)]
		Int32 GetSecret(string hostName, 
			string keyId, string keyName, string credName,
			bool saveCred,
			string dlgCaption, string dlgLabel, string dlgBitmapPath,
			string appPath, IntPtr hWnd,
			ref string data);
		[DispId(4)]
		Int32 DeleteSecret(Int32 passwordId);
		[DispId(5)]
		int ChangeSecret(int passwordId, string dlgCaption, string dlgLabel,
			string dlgBmpPath, string appPath);

		[DispId(6)]
		Int32 GetSecretEx(
			string hostName,
			string domainName, string userName, 
			string keyId, string keyName, string credName,
			bool saveCred,
			string dlgCaption, string dlgLabel, string dlgBitmapPath,
			string appPath, IntPtr hWnd,
			ref string data);

		[DispId(7)]
		Int32 SaveSecret(
			string hostName,
			string domainName, string userName,
			string keyId, string keyName, string credName,
			bool saveCred,
			string dlgCaption, string dlgLabel, string dlgBitmapPath,
			string appPath, IntPtr hWnd,
			string secretData);


		[DispId(8)]
		Int32 AuthorizeUser(string hostName,
			string domainName, string userName, 
			string keyId, string keyName, string credName, string appPath,
			AuthenticationManager.OperationType operType, IntPtr hWnd,
			IWSUser2 spUser);
		
		[DispId(9)]
		Int32 ChangeVaultPassword(IntPtr hWnd, IWSUser2 spUser);
	}
}
