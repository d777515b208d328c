using System;
using System.Runtime.InteropServices;
using Wave.Authentication.Admin;

namespace Wave.Authentication.Admin
{
	/// <summary>
	/// Summary description for IAMSecureLogin.
	/// </summary>
    [Guid("207F67A5-A048-4b9f-9444-B01039141522")]
    public interface IAMSecureLogin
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
    }
}
