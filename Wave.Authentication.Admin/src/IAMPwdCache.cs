using System;
using System.Runtime.InteropServices;
using Wave.Authentication.Admin;

namespace Wave.Authentication.Admin
{
	/// <summary>
	/// Summary description for IAMPwdCache.
	/// </summary>
	[Guid("F2EC81AA-C9F2-4944-8E65-3A6B1121E41F")]
	public interface IAMPwdCache
	{
        // return: AMConstants::IS_ENABLED or IS_DISABLED
        [DispId(1)]
        int isEnabled();

        // Input: AMConstants::ENABLED or DISABLED 
        // return: AMInterfaceErrors::ErrorCodes
        [DispId(2)]
        int Enable(int enabled);

        // return: AMCOnstants::SECURE_PASSWORD 
        // or AMCOnstants::SECURE_FINGERPRINT
        // or AMCOnstants::SECURE_FP_OR_PASSWORD)
        [DispId(3)]
        int GetAuthType();

        // input: AMCOnstants::SECURE_PASSWORD 
        // or AMCOnstants::SECURE_FINGERPRINT
        // or AMCOnstants::SECURE_FP_OR_PASSWORD)
        // return: AMInterfaceErrors::ErrorCodes
        [DispId(4)]
        int SetAuthType(int authType);


        // return: AMConstants::TO_ALWAYS
        // or AMConstants::TO_SESSION
        // or AMConstants::TO_IDLE
        // or Timeout value in minutes
        [DispId(5)]
        int GetTimeout();

        // input: AMConstants::TO_ALWAYS
        // or AMConstants::TO_SESSION
        // or AMConstants::TO_IDLE
        // or Timeout value in minutes
        // return: AMInterfaceErrors::ErrorCodes
        [DispId(6)]
        int SetTimeout(int timeoutValue);

        // return: AMInterfaceErrors::ErrorCodes
        [DispId(7)]
        int ManagePwds();
        
        // Returns 
        // if error or not writable
        // AMInterfaceErrors::AM_E_INTERNAL_ERROR
        // AMInterfaceErrors::AM_W_NO_CHANGE
        // ; 
        // else returns AMInterfaceErrors::AM_S_OK
        [DispId(8)]
        int isEnDisWritable();


        // Returns 
        // if error or not writable
        // AMInterfaceErrors::AM_E_INTERNAL_ERROR
        // AMInterfaceErrors::AM_W_NO_CHANGE

        [DispId(9)]
        int isAuthTypeWritable();

        // Returns 
        // if error or not writable
        // AMInterfaceErrors::AM_E_INTERNAL_ERROR
        // AMInterfaceErrors::AM_W_NO_CHANGE
        // ; 

        [DispId(10)]
        int isTimeoutWritable();

        // return: AMInterfaceErrors::ErrorCodes
        [DispId(11)]
        int LockVault();
  }
}
