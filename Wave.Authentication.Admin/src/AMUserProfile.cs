using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using Wave.Authentication.Admin;
using Wave.Authentication.AMInterface;
using System.Security.Principal;
using Wave.Authentication.Common;

namespace Wave.Authentication.Admin
{
    // Class to manage user preferences for secured, vault login and web access
    [ Guid("13C88262-BDB7-4c6f-A5BF-25F3930EA9F3")]
    public class AMUserProfile : IAMUserProfile
    {

        /// <summary>
        /// Finger index values; 0 stands for all fingers, then 1-5 for the left hand from thumb to
        /// little finger and 6-10 for the right hand.
        /// </summary>
        internal const int BT_ALL_FINGERS = 0;

        internal const int BT_LEFT_THUMB = 1;
        internal const int BT_LEFT_INDEX = 2;
        internal const int BT_LEFT_MIDDLE = 3;
        internal const int BT_LEFT_RING = 4;
        internal const int BT_LEFT_PINKIE = 5;

        internal const int BT_RIGHT_THUMB = 6;
        internal const int BT_RIGHT_INDEX = 7;
        internal const int BT_RIGHT_MIDDLE = 8;
        internal const int BT_RIGHT_RING = 9;
        internal const int BT_RIGHT_PINKIE = 10;


        //embassyUser
        private AMCredential amCred = null;
        private bool updateUser = false;

        /// <summary>
        /// A failure while creating the credential object leaves amCred null, and every method then
        /// returns AM_E_LOAD_MODULE instead of throwing.
        /// </summary>
        public AMUserProfile()
        {
            try
            {
                amCred = new AMCredential();
                // A user with no finger enrolled yet is marked so that UpdateUser runs after the
                // first successful enrollment.
                if (amCred.IsFingerEnrolled() != Utilities.AMInterfaceErrors.AM_S_OK)
                {
                    updateUser = true;
                }

            }
            catch (System.Exception)
            {
                amCred = null;
            }
        }

        // Admin Console Override ; check if template exists and return true or false
        public int isTemplateEnrolled()
        {
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;
            //check if library is loaded
            if (null != amCred)
            {
                try
                {
                    retVal = amCred.IsFingerEnrolled();
                }
                catch (System.Exception)
                {
                    retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                }
            }
            else
            {
                retVal = Utilities.AMInterfaceErrors.AM_E_LOAD_MODULE;
            }

            return retVal;
        }

        // Admin Console Override ; launch utiladmin with enrollment and line up dialog
        public int EnrollTemplate()
        {
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;

            try
            {
                //get executable based on version
                string strPath =  Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
                strPath += "\\Northwind Labs\\Authentication Manager\\UtilEnroll.exe";
                // check for completion of the instance started here
                using (Process proc = Process.Start(strPath))
                {
                    proc.WaitForExit();
                }
            }
            catch (System.Exception)
            {
                retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
            }

            //note if enroll user is called before enrollfinger is called, a '0' template will be 
            //stored for all users ; therefore, we determine if a template gets enrolled
            if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
            {
                // UpdateUser runs only once for each object and only when launching succeeded.
                // Success here means the tool ran, not that a template was stored; callers recheck
                // isTemplateEnrolled.
                if (updateUser)
                {
                    amCred.UpdateUser();
                    updateUser = false;
                }
            }

            return retVal;
        }

        // Admin Console Override ; check if user has initialized his system before allowing webaccess
        public int isUserInitialized()
        {
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;
            //check if library is loaded
            if (null != amCred)
            {
                try
                {
                    AppDomain myDomain = AppDomain.CurrentDomain;
                    // declare that we are going to use UWP to access Windows Domain
                    myDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

                    // declare that the AppDomain has the ability to modify permissions and 
                    // call unmanaged code by passing authentication control to Windows, if the needed 
                    // by the CLR
                    WindowsIdentity identity = WindowsIdentity.GetCurrent();
                    new WindowsPrincipal(identity);

                    //check if user exists
                    retVal = amCred.IsUserEnrolled(null, null);
                }
                catch (System.Exception)
                {
                    if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                    }
                }
            }
            else
            {
                retVal = Utilities.AMInterfaceErrors.AM_E_LOAD_MODULE;
            }
            return retVal;
        }

        // Admin Console Override ; initialize user
        public int Initialize()
        {
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;
            //check if library is loaded
            if (null != amCred)
            {
                try
                {
                    // A zero parent window handle means the enrollment UI has no owner window.
                    retVal = amCred.EnrollUser(null,null,IntPtr.Zero);
                }
                catch (System.Exception)
                {
                    // An error code that EnrollUser returned is kept; only an exception thrown
                    // before it returned becomes AM_E_INTERNAL_ERROR.
                    if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                    }
                }
            }
            else
            {
                //report error
                retVal = Utilities.AMInterfaceErrors.AM_E_LOAD_MODULE;
            }
            return retVal;
        }

        // Admin Console Override ; reinitialize user
        public int Reinitialize()
        {
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;
            //check if library is loaded
            if (null != amCred)
            {
                try
                {
                    retVal = amCred.ReEnrollUser(IntPtr.Zero);
                }
                catch (System.Exception)
                {
                    if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                    }
                }
            }
            else
            {
                //report error
                retVal = Utilities.AMInterfaceErrors.AM_E_LOAD_MODULE;
            }
            return retVal;
        }

        // Admin Console Override ; check for admin privilages before allowing modification
        public int isAdministator()
        {
            bool bAdmin = false;
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;
            // Get the current WindowsIdentity and set the Application's policy for 
            // the AppDomain.
            try
            {
                AppDomain myDomain = AppDomain.CurrentDomain;
                // declare that we are going to use UWP to access Windows Domain
                myDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

                // declare that the AppDomain has the ability to modify permissions and 
                // call unmanaged code by passing authentication control to Windows, if the needed 
                // by the CLR
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                // Checking whether WindowsIdentity is associated with the Administrator
                // role using a WindowsPrincipal object
                WindowsPrincipal principal = new WindowsPrincipal(identity);

                // Checks membership in the built-in Administrators role; without elevation under
                // UAC this can be false even for an admin account.
                bAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);

                if (true == bAdmin)
                {
                    retVal = Utilities.AMInterfaceErrors.AM_S_OK;
                }
                else
                {
                    // Non-admin callers get Failed here, but callers in AMSecureLogin replace any
                    // non-OK result with ERROR_POLICY_ACCESS_DENIED.
                    retVal = (int)ErrorCode.Failed;
                }

            }
            catch
            {
                retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
            }
            return retVal;
        }

        // Admin Console Override ; launch utiladmin with manage users page
        public int ManageProfile()
        {
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;

            if (amCred == null)
            {
                retVal = Utilities.AMInterfaceErrors.AM_E_LOAD_MODULE;
            }

            if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
            {
                try
                {
                    //get executable based on version
                    string strPath =  Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
                    strPath += "\\Northwind Labs\\Authentication Manager\\utiladmin.exe";
                    // check for completion of the instance started here
                    using (Process proc = Process.Start(strPath, "-page ManageUsers"))
                    {
                        proc.WaitForExit();
                    }
                }
                catch
                {
                    retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                }
            }
            return retVal;
        }

        // Admin Console Override ; change the vault password
        public int ChangeVaultPassword()
        {
            // Start value is success, so an exception that comes after a returned code does not
            // overwrite that code.
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK; //masks errors
            //check if library is loaded
            if (null != amCred)
            {
                try
                {
                    retVal = amCred.ChangeVaultPassword();
                }
                catch (System.Exception)
                {
                    if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                    }
                }
            }
            else
            {
                retVal = Utilities.AMInterfaceErrors.AM_E_LOAD_MODULE;
            }
            return retVal;
        }

        // Admin Console Override ; check whether the TPM state is valid
        public int isTPMStateValid()
        {
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;
            //check if library is loaded
            if (null != amCred)
            {
                try
                {
                    retVal = amCred.IsTPMStateValid();
                }
                catch (System.Exception)
                {
                    if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                    }
                }
            }
            else
            {
                retVal = Utilities.AMInterfaceErrors.AM_E_LOAD_MODULE;
            }

            return retVal;
        }

        // Admin Console Override ; check if users key is invalid
        public int isUserKeyValid()
        {
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;
            //check if library is loaded
            if (null != amCred)
            {
                try
                {
                    retVal = amCred.IsVaultKeyValid();
                }
                catch (System.Exception)
                {
                    if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                    }
                }
            }
            else
            {
                retVal = Utilities.AMInterfaceErrors.AM_E_LOAD_MODULE;
            }

            return retVal;
        }
    }
}
