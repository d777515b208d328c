using System;
using System.Runtime.InteropServices;
using Wave.Authentication.Admin;

namespace Wave.Authentication.Admin
{
	/// <summary>
	/// Summary description for IAMUserProfile.
	/// </summary>
	[Guid("80E58917-E18F-47b5-9D1E-134CDD2F14A4")]
	public interface IAMUserProfile
	{
        // return: AMInterfaceErrors::AM_S_OK or ERROR
        [DispId(1)]
        int isTemplateEnrolled();

        // return: AMInterfaceErrors::AM_S_OK or ERROR
        [DispId(2)]
        int EnrollTemplate();

        // return: AMInterfaceErrors::AM_S_OK or ERROR
        [DispId(3)]
        int isUserInitialized();

        // return: AMInterfaceErrors::AM_S_OK or ERROR
        [DispId(4)]
        int Initialize();

        // return: AMInterfaceErrors::AM_S_OK or ERROR
        [DispId(5)]
        int isAdministator();

        // return: AMInterfaceErrors::AM_S_OK or ERROR
        [DispId(6)]
        int ManageProfile();

        // return: AMInterfaceErrors::ErrorCodes
        [DispId(7)]
        int ChangeVaultPassword();

        // return: AMInterfaceErrors::ErrorCodes
        [DispId(8)]
        int isTPMStateValid();

        // return: AMInterfaceErrors::ErrorCodes
        [DispId(9)]
        int isUserKeyValid();

        // return: AMInterfaceErrors::ErrorCodes
        [DispId(10)]
        int Reinitialize();
    }
}
