/*
 * Turns secure logon on or off by writing or deleting the GinaDLL value under the Winlogon key in
 * HKEY_LOCAL_MACHINE, and reports it as on when a part of that value's path is the expected DLL
 * name. The logon authentication type is read from a combined-scope policy collection and written
 * to a machine-scope one; both are loaded once, in the constructor, and never reloaded. Enable and
 * SetAuthType first require administrator membership through AMUserProfile. Any later exception is
 * logged and mapped to a return code, keeping a specific code set before the throw. Enabling also
 * initializes the current user, and biometric types may start fingerprint enrollment.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.ComponentModel;
using Wave.Authentication.Admin;
using Wave.Authentication.AMInterface;
using Wave.Configuration;
using Wave.Authentication.Common;

namespace Wave.Authentication.Admin
{
    /// <summary>
    /// RunInstaller(true) makes installation tools treat the class as an installer, and the Guid
    /// fixes its COM class identity.
    /// </summary>
    [ Guid("C215F25F-0A78-4d70-977C-D6BF5540DC69"),
        RunInstaller(true)]
    public class AMSecureLogin : IAMSecureLogin
    {
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; the GinaDLL value under it names the logon DLL that
        /// Winlogon loads.
        /// </summary>
        private static string GinaEnPolicyRegPath   = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
        private static string GinaEnPolicyRegName   = "GinaDLL";
        /// <summary>
        /// isEnabled compares this name case-insensitively against path parts, and Enable appends
        /// it to GinaPath, so it must stay a bare file name.
        /// </summary>
        private static string GinaEnPolicyValue     = "wsGina.dll";
        /// <summary>
        /// The trailing backslash is needed because Enable appends the file name directly after it.
        /// </summary>
        private static string GinaPath              = @"Northwind Labs\Authentication Manager\";

        //local and local policies collection

        private Wave.Configuration.PolicyCollection policies;
        /// <summary>
        /// SetAuthType writes here, while GetAuthType reads policies, which is never refreshed, so
        /// a read on the same object can still show the value from before the write.
        /// </summary>
        private Wave.Configuration.PolicyCollection machinePolicies;


        /// <summary>
        /// On failure the message is shown in a message box and both fields stay null, so later
        /// policy calls throw into their own catch blocks.
        /// </summary>
        public AMSecureLogin()
        {
            // Read the machine and user polciies. Should have been updated
            // before instantiating this object. 
            try
            {
                Wave.Configuration.PolicyManager manager    = new Wave.Configuration.PolicyManager();
                policies            = manager.GetPolicyCollection("Embassy Security Center", Wave.Configuration.PolicyManager.Scope.Both);
                machinePolicies     = manager.GetPolicyCollection("Embassy Security Center", Wave.Configuration.PolicyManager.Scope.Machine);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Authentication Manager");
            }
        }


        public int Enable(int enabled)
        {
            // Declared outside the try so the finally block can close the key whichever step
            // fails.
            RegistryKey ginaRegKey      = null;
            int         retVal           = Utilities.AMInterfaceErrors.AM_S_OK;

            try
            {
                // check if user has admin access
                try
                {
                    AMUserProfile amAdminprofile = new AMUserProfile();
                    // An admin check is required because the key is under HKEY_LOCAL_MACHINE; the
                    // inner catch also maps failures of the check itself to
                    // ERROR_POLICY_ACCESS_DENIED.
                    if (amAdminprofile.isAdministator() != Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        retVal = (int)ErrorCode.ERROR_POLICY_ACCESS_DENIED;
                        throw (new System.Exception("Cannot modify gina policy. User does not have admin rights. ERROR = " + retVal.ToString()));
                    }
                }
                catch 
                {
                    retVal = (int)ErrorCode.ERROR_POLICY_ACCESS_DENIED;
                    throw (new System.Exception("Cannot modify gina policy. User does not have admin rights. ERROR = " + retVal.ToString()));
                }

                // to enable, initialize
                try
                {
                    // Opened writable; a thrown error is turned into null, so one check below
                    // covers both a missing key and refused access with
                    // ERROR_REGISTRY_ACCESS_FAILED.
                    ginaRegKey = Registry.LocalMachine.OpenSubKey(GinaEnPolicyRegPath, true);
                }
                catch
                {
                    ginaRegKey = null;
                }
                if (ginaRegKey == null)
                {
                    retVal = (int)ErrorCode.ERROR_REGISTRY_ACCESS_FAILED;
                    throw (new System.Exception("Cannot open registry entry. ERROR = " + retVal.ToString()));
                }

                // Only 1 enables; any other value, such as 0 or 2, removes the registry value.
                if (enabled == 1)
                {
                    AMUserProfile amProfile = new AMUserProfile();
                    // Initialize is tried only when the user is not yet initialized; if the second
                    // check still fails, the registry is left untouched.
                    if (amProfile.isUserInitialized() != Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        amProfile.Initialize();
                        if (amProfile.isUserInitialized() != Utilities.AMInterfaceErrors.AM_S_OK)
                        {
                            retVal = (int)ErrorCode.ERROR_INITIALIZATION_FAILED;
                            throw (new System.Exception("Failed to initialize the user. ERROR = " + retVal.ToString()));
                        }
                    }
                    //get executable based on version
                    string strPath =  Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
                    // The result joins the Program Files folder, a backslash, GinaPath and the DLL
                    // name into one absolute path.
                    strPath += "\\" + GinaPath + GinaEnPolicyValue;
                    ginaRegKey.SetValue(GinaEnPolicyRegName, strPath);
                }
                else
                {
                    // With false, an absent value is not an error, so disabling twice still
                    // succeeds.
                    ginaRegKey.DeleteValue(GinaEnPolicyRegName, false);
                }

                retVal = Utilities.AMInterfaceErrors.AM_S_OK;

            }
            catch (Exception ex)
            {
                //log the message for diag ; however return a generic error code so as not to leave a hacking trail
                Wave.Authentication.Common.Event.LogError(ex);
                // Specific codes set before a throw (registry access, policy access, initialization)
                // are kept; any other exception becomes AM_E_INTERNAL_ERROR.
                if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                {
                    retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                }
            }
            finally
            {
                if (ginaRegKey != null)
                {
                    ginaRegKey.Close();
                }
            }

            return retVal;
        }
        public int isEnabled()
        {
            string iniRetVal        = null;
            RegistryKey ginaRegKey = null;
            int retval = -1;
            try
            {
                //for now read from the gina reg key
                try
                {
                    ginaRegKey = Registry.LocalMachine.OpenSubKey(GinaEnPolicyRegPath, false);
                }
                catch
                {
                    ginaRegKey = null;
                }
                // A null key only sets -1 here; the GetValue call below then throws on the null
                // key and the catch returns -1.
                if (ginaRegKey == null)
                {
                    retval = -1;
                }

              
                // If the value is absent, GetValue returns null and ToString throws, so a missing
                // value gives -1 rather than 0.
                iniRetVal = ginaRegKey.GetValue(GinaEnPolicyRegName).ToString();

                // The registered value is a full path, for example "C:\Program Files\Northwind
                // Labs\Authentication Manager\wsGina.dll", so only the last part is compared,
                // with surrounding spaces and letter case ignored as for any Windows file name.
                string[] words = iniRetVal.Split( '\\');
          
                // note DLL name registered may look like :c:\programfiles\vinmgmt\wsgina.dll so parse the DLL name out
                foreach(string s in words)
                {
                    if (String.Compare(s.Trim(), GinaEnPolicyValue, true) == 0) // GinaEnPolicyValue = wsgina.dll
                    {
                        iniRetVal = GinaEnPolicyValue;
                        break;
                    }
                }
        
                // iniRetVal equals the constant only after a match replaced it; a path ending in
                // another DLL name keeps the full string and gives 0. The loop accepts a match in
                // any path part, including a folder with that name.
                if (iniRetVal == GinaEnPolicyValue)
                {
                    retval = 1;
                }
                else
                {
                    retval = 0;
                }

                }
            catch
            {
                retval = -1;
            }
            finally
            {
                if (ginaRegKey != null)
                {
                    ginaRegKey.Close();
                }
            }

            return retval;
        }


        public int GetAuthType()
        {
            try
            {
                 Wave.Configuration.IntegerPolicy  ginaType   =   policies["Secure Logon Authentication Type"] as Wave.Configuration.IntegerPolicy;
                // Reads the combined-scope collection loaded in the constructor; a missing or
                // non-integer entry gives -1.
                return ginaType.Value;
            }
            catch
            {
                return -1;
            }
        }

        public int SetAuthType(int authType)
        {
            int retVal      = Utilities.AMInterfaceErrors.AM_S_OK;
            try
            {
                // check if user has admin access
                try
                {
                    AMUserProfile amProfile = new AMUserProfile();
                    // The non-admin throw here is caught by the inner catch just below and
                    // rethrown with the same code, so both paths return
                    // ERROR_POLICY_ACCESS_DENIED.
                    if (amProfile.isAdministator() != Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        retVal = (int)ErrorCode.ERROR_POLICY_ACCESS_DENIED;
                        throw (new System.Exception("Cannot modify gina policy. User does not have admin rights. ERROR = " + retVal.ToString()));
                    }
                }
                catch 
                {
                    retVal = (int)ErrorCode.ERROR_POLICY_ACCESS_DENIED;
                    throw (new System.Exception("Cannot modify gina policy. User does not have admin rights. ERROR = " + retVal.ToString()));
                }

                //check before enabling
                if ((authType == (int)PolicyAuthType.PwdOrBio || 
                    authType == (int)PolicyAuthType.PwdAndBio)
                    )
                {
                    AMUserProfile amProfile = new AMUserProfile();
                    // Enrollment may start an external tool and wait for it; if there is still no
                    // template afterwards, the request falls back to PwdOnly.
                    if (amProfile.isTemplateEnrolled() != Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        amProfile.EnrollTemplate();
                    }
                    if (amProfile.isTemplateEnrolled() != Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        authType = (int)PolicyAuthType.PwdOnly;
                    }
                }
                // Written to machine scope without a read-back, so AM_S_OK means only that nothing
                // threw, and a PwdOnly fallback is also reported as success.
                Wave.Configuration.IntegerPolicy    ginaAuthType   = machinePolicies["Secure Logon Authentication Type"] as Wave.Configuration.IntegerPolicy;
                ginaAuthType.Value = authType;
                retVal = Utilities.AMInterfaceErrors.AM_S_OK;
            }
            catch (Exception ex)
            {
                //log the message for diag ; however return a generic error code so as not to leave a hacking trail
                Wave.Authentication.Common.Event.LogError(ex);
                // A code set before a throw, such as ERROR_POLICY_ACCESS_DENIED, is kept; any
                // other exception becomes AM_E_INTERNAL_ERROR.
                if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                {
                    retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                }
            }

            return retVal;
        }

    }
}
