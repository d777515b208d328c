using System;
using System.Runtime.InteropServices;


namespace Wave.Authentication.AMInterface
{
	/// <summary>
	/// Automation interface. All credentials methods are 
	/// properties on this interface.
	/// </summary>
	[Guid("53F41973-AC86-47bd-BD35-8A412BB01B7C")]
	public interface IAMCredential
	{

		/// <summary>
		/// Gets a valid secure credential.
		/// </summary>
		/// <param name="hostName"></param>
		/// <param name="keyId"></param>
		/// <param name="keyName"></param>
		/// <param name="credName"></param>
		/// <param name="saveCred"></param>
		/// <param name="dlgCaption"></param>
		/// <param name="dlgLabel"></param>
		/// <param name="dlgBitmapPath"></param>
		/// <param name="hWnd"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		[DispId(1)]
		int GetCredential(String hostName,
			String keyId,
			String keyName, 
			String credName,
			bool saveCred,
			String dlgCaption,
			String dlgLabel,
			String dlgBitmapPath,
			IntPtr hWnd, 
			out String data);
		
		/// <summary>
		/// Gets a valid secure credential.
		/// </summary>
		/// <param name="hostName"></param>
		/// <param name="domainName"></param>
		/// <param name="userName"></param>
		/// <param name="keyId"></param>
		/// <param name="keyName"></param>
		/// <param name="credName"></param>
		/// <param name="saveCred"></param>
		/// <param name="dlgCaption"></param>
		/// <param name="dlgLabel"></param>
		/// <param name="dlgBitmapPath"></param>
		/// <param name="hWnd"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		[DispId(2)]
		int GetCredentialEx(
			String hostName,
			String domainName,
			String userName,
			String keyId,
			String keyName, 
			String credName,
			bool saveCred,
			String dlgCaption,
			String dlgLabel,
			String dlgBitmapPath,
			IntPtr hWnd, 
			out String data
		);

		/// <summary>
		/// Determines if the secure credential is in the 
		/// secure store.
		/// </summary>
		/// <param name="keyId"></param>
		/// <param name="credName"></param>
		/// <returns></returns>
		[DispId(3)]
		bool IsCredentialInStore(string keyId, string credName);
		
		/// <summary>
		/// Adds the credential to the secure store.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="keyId"></param>
		/// <param name="keyName"></param>
		/// <param name="credName"></param>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		[DispId(4)]
		int AddCredentialToStore(string data, string keyId, string keyName, string credName, IntPtr hWnd);

		/// <summary>
		/// Gets a credential from a local secure storage.
		/// </summary>
		/// <param name="keyId"></param>
		/// <param name="credName"></param>
		/// <param name="hWnd"></param>
		/// <param name="keyName"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		[DispId(5)]
		int GetCredentialFromStore(string keyId, string credName, IntPtr hWnd, out string keyName, out string data);
		
		/// <summary>
		/// Deletes a credential from a secure store.
		/// </summary>
		/// <param name="keyId"></param>
		/// <param name="credName"></param>
		/// <returns></returns>
		[DispId(6)]
		int DeleteCredentialFromStore(string keyId, string credName);

		/// <summary>
		/// Shows a property page for managing the control service.
		/// </summary>
		/// <returns></returns>
		[DispId(7)]
		bool ShowProperty();
		
		/// <summary>
		/// Enrolls a user into the authentication service.
		/// </summary>
		/// <param name="userName"></param>
		/// <param name="domainName"></param>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		[DispId(8)]
		int EnrollUser(string userName, string domainName, IntPtr hWnd);

		/// <summary>
		/// Determines if a user has a fingerprint enrolled.
		/// </summary>
		/// <returns></returns>
		[DispId(9)]
		int IsFingerEnrolled();
	
		/// <summary>
		/// Returns SUCCESS when the enrolment marker is found under the lower-cased or exact-case
		/// user name, otherwise USER_NOT_INITIALIZED or another error code.
		/// </summary>
		[DispId(10)]
		int IsUserEnrolled(string userNameIn, string domainNameIn);

		/// <summary>
		/// Requires a valid TPM state, a good vault key and an enrolled user, then passes the
		/// change to the authentication manager with the current user handle.
		/// </summary>
		[DispId(11)]
		int	ChangeVaultPassword();
		
		/// <summary>
		/// Returns SUCCESS only when the TPM is both enabled and owned, TPM_INVALID_STATE when it
		/// is not, and CRED_GENERAL_FAILURE when the query fails.
		/// </summary>
		[DispId(12)]
		int IsTPMStateValid();

		/// <summary>
		/// Reenrolls the current user. Primarily used to change
		/// domains. 
		/// </summary>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		[DispId(13)]
		int ReEnrollUser(IntPtr hWnd);

		/// <summary>
		/// Locks down the recall service that is protected by local file system access.
		/// </summary>
		/// <returns></returns>
		[DispId(14)]
		int LockVault();

		/// <summary>
		/// Reload the profile blob
		/// </summary>
		[DispId(15)]
		void UpdateUser();
	}
}
