/*
 * Exposes three password-cache settings as named policies: an on/off flag, an authentication type
 * and a timeout. Reads go through a combined-scope collection, and writes go through a user-scope
 * collection; both come from one policy manager. Every setter writes, reloads both collections
 * with refreshPolicies, then reads the value back, returning AM_W_NO_CHANGE when the value read
 * differs from the one written. The is...Writable methods report whether each effective value
 * comes from user scope. Failures come back as -1 or an error code rather than exceptions, and
 * enrollment and vault work is delegated to AMUserProfile and AMCredential.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using Wave.Authentication.Admin;
using Wave.Authentication.AMInterface;
using Wave.Configuration;
using Wave.Authentication.Common;

namespace Wave.Authentication.Admin
{
	/// <summary>
	/// The Guid attribute fixes the COM class identity, so changing it would stop clients
	/// registered against this value from finding the class.
	/// </summary>
	[ Guid("B50FA74C-24DB-4b41-9170-4DF4DEA9E52C")]
	public class AMPwdCache : IAMPwdCache
	{
        //policy manager and collection entries
        private Wave.Configuration.PolicyCollection bothPolicies;
        /// <summary>
        /// Only the setters use this collection; a value written here shows in bothPolicies only
        /// after refreshPolicies reloads that collection.
        /// </summary>
        private Wave.Configuration.PolicyCollection userPolicies;
        /// <summary>
        /// Kept for the object's lifetime so refreshPolicies can rebuild both collections after
        /// each write.
        /// </summary>
        private Wave.Configuration.PolicyManager manager;
        
        /// <summary>
        /// Any exception is swallowed, so the fields keep their previous collections, or stay null
        /// if this fails in the constructor; later reads then throw inside the callers' try blocks
        /// and return -1.
        /// </summary>
        private void refreshPolicies()
        {
            try
            {
                //note two seperate instatiations are needed here as
                //collections are weak links to polices, that are created by the mgr
                bothPolicies = manager.GetPolicyCollection("Embassy Security Center", PolicyManager.Scope.Both);
                userPolicies = manager.GetPolicyCollection("Embassy Security Center", PolicyManager.Scope.User);
            }
            catch { }
        }

        /// <summary>
        /// A failure while loading policies is not reported here, only through later calls
        /// returning -1 or an error code.
        /// </summary>
        public AMPwdCache()
        {
            //create our policy handles and collections
            manager = new Wave.Configuration.PolicyManager();
            refreshPolicies();
        }

        // Admin Console override.
        public int isEnabled()
        {
            try
            {
                // The as cast yields null if the entry is not a BooleanPolicy, and reading Value
                // then throws into the catch, so the result is always 1, 0 or -1.
                Wave.Configuration.BooleanPolicy pwdCacheEnabled =  bothPolicies["Enable Password Caching"] as Wave.Configuration.BooleanPolicy;
                //check if machine is enabled
                if (pwdCacheEnabled.Value == true)
                {
                    return 1;
                }

                // if user disabled
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        // Admin Console override.
        public int Enable(int enabled)
        {
            try
            {
                // if user tries to enable; check that profile is initialized
                if (enabled == 1)
                {
                    // Initialize runs before the check, so enabling can enroll the current user as
                    // a side effect; if the user is still not initialized afterwards, the request
                    // becomes a disable.
                    AMUserProfile amProfile = new AMUserProfile();
                    amProfile.Initialize();
                    if (amProfile.isUserInitialized() != Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        enabled = 0;
                    }
                }
                // Any value other than 1, for example 2, is written as false; the read-back then
                // gives 0, which differs from 2, so the call returns AM_W_NO_CHANGE although the
                // policy was written.
                Wave.Configuration.BooleanPolicy pwdCacheEnabled    = userPolicies["Enable Password Caching"] as Wave.Configuration.BooleanPolicy;
                if (enabled == 1)
                {
                    pwdCacheEnabled.Value = true;
                }
                else
                {              
                    pwdCacheEnabled.Value = false;
                }
                // Without this reload, isEnabled would read the combined collection as it was
                // before the write.
                refreshPolicies();

                //check if policy got set
                if (isEnabled() != enabled)
                {
                    return Utilities.AMInterfaceErrors.AM_W_NO_CHANGE;
                }

                //success
                return Utilities.AMInterfaceErrors.AM_S_OK;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        // Admin Console override.
        public int GetAuthType()
        {
            try
            {
                // Returns whatever integer is stored; a missing or non-integer entry ends in the
                // catch as -1.
                Wave.Configuration.IntegerPolicy authType   =  bothPolicies["Password Vault Authentication Type"] as Wave.Configuration.IntegerPolicy;
                return authType.Value;
            }
            catch
            {
                return -1;
            }
        }

        // Admin Console override.
        public int SetAuthType(int authType)
        {
            try
            {
                //check before enabling
                if ((authType == (int)PolicyAuthType.PwdOrBio || 
                    authType == (int)PolicyAuthType.PwdAndBio)
                    )
                {
                    AMUserProfile amProfile = new AMUserProfile();
                    // PwdOrBio and PwdAndBio need an enrolled fingerprint, so enrollment is offered
                    // once, then checked again.
                    if (amProfile.isTemplateEnrolled() != Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        amProfile.EnrollTemplate();
                    }
                    if (amProfile.isTemplateEnrolled() != Utilities.AMInterfaceErrors.AM_S_OK)
                    {
                        // Falls back to PwdOnly when no template exists after the enrollment attempt,
                        // so the stored value can differ from the one asked for.
                        authType = (int)PolicyAuthType.PwdOnly;
                    }
                }
                // authType may already be the PwdOnly fallback, and the read-back compares against
                // that value, so the fallback alone returns AM_S_OK.
                Wave.Configuration.IntegerPolicy    pwdCacheAuthType = userPolicies["Password Vault Authentication Type"] as Wave.Configuration.IntegerPolicy;
                pwdCacheAuthType.Value = authType;
                refreshPolicies();

                //check if policy got set
                if (GetAuthType() != authType)
                {
                    return Utilities.AMInterfaceErrors.AM_W_NO_CHANGE;
                }

                //success
                return Utilities.AMInterfaceErrors.AM_S_OK;
            }
            catch
            {
                return -1;
            }
        }

        // Admin Console override.
        public int GetTimeout()
        {
            try
            {
                // Same -1 on failure as GetAuthType; callers cannot tell this from a stored -1.
                Wave.Configuration.IntegerPolicy pwdCachTimeout  =  bothPolicies["Password Vault Timeout Value"] as Wave.Configuration.IntegerPolicy;
                return pwdCachTimeout.Value;
            }
            catch
            {
                return -1;
            }
        }

        // Admin Console override.
        public int SetTimeout(int timeoutValue)
        {
            try
            {
                // The value is written without a range check.
                Wave.Configuration.IntegerPolicy pwdCachTimeout  = userPolicies["Password Vault Timeout Value"] as Wave.Configuration.IntegerPolicy;
                pwdCachTimeout.Value = timeoutValue;
                refreshPolicies();

                //check if policy got set
                if (GetTimeout() != timeoutValue)
                {
                    return Utilities.AMInterfaceErrors.AM_W_NO_CHANGE;
                }

                //success
                return Utilities.AMInterfaceErrors.AM_S_OK;
            }
            catch
            {
                return -1;
            }
        }

        public int ManagePwds()
        {
            int retVal = Utilities.AMInterfaceErrors.AM_S_OK;  //note this will mask errors that may occur below;

            try
            {
                AMCredential amCred = new AMCredential();
                // Only an AM_S_OK result launches the tool; any other code from IsUserEnrolled is
                // returned unchanged.
                retVal = amCred.IsUserEnrolled(null, null);
            }
            catch (Exception)
            {
                // retVal is still AM_S_OK when the constructor or call throws before assigning, so
                // AM_E_INTERNAL_ERROR is substituted and the tool is not launched.
                if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                {
                    retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                }
            }

            //if user is enrolled, run the util admin with the /page managepwds option
            if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
            {
                string dir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                //get executable based on version
                dir += "\\Northwind Labs\\Authentication Manager\\utiladmin.exe";
                // The process is started outside any try block and is not waited on; an exception
                // from Process.Start reaches the caller instead of becoming a return code.
                Process.Start(dir, "-page ManagePwds");
            }

            return retVal;
        }


        public int isEnDisWritable()
        {
            try
            {
                // Scope on the combined entry tells which scope supplied the effective value: User
                // gives AM_S_OK, any other scope gives AM_W_NO_CHANGE, and a missing or mistyped
                // entry gives AM_E_INTERNAL_ERROR.
                BooleanPolicy machinePwdCacheEnabled = bothPolicies["Enable Password Caching"] as BooleanPolicy;
                // if machine overriden, user can't mod
                if (machinePwdCacheEnabled.Scope == Wave.Configuration.PolicyManager.Scope.User)
                {
                    return Utilities.AMInterfaceErrors.AM_S_OK;
                }
            }
            catch
            {
                return Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
            }
            return Utilities.AMInterfaceErrors.AM_W_NO_CHANGE;
        }

        public int isAuthTypeWritable()
        {
            try
            {
                // Same rule as isEnDisWritable, applied to the policy that SetAuthType writes.
                IntegerPolicy  machinePwdCacheAuthType   = bothPolicies["Password Vault Authentication Type"] as IntegerPolicy;
                // if machine overriden, user can't mod
                if (machinePwdCacheAuthType.Scope == Wave.Configuration.PolicyManager.Scope.User)
                {
                    return Utilities.AMInterfaceErrors.AM_S_OK;
                }
            }
            catch 
            {
                return Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
            }
            return Utilities.AMInterfaceErrors.AM_W_NO_CHANGE;
        }

        public int isTimeoutWritable()
        {
            try
            {
                // Same rule as isEnDisWritable, applied to the policy that SetTimeout writes.
                IntegerPolicy machinePwdCachTimeout  =bothPolicies["Password Vault Timeout Value"] as IntegerPolicy;
                // if machine overriden, user can't mod
                if (machinePwdCachTimeout.Scope == Wave.Configuration.PolicyManager.Scope.User)
                {
                    return Utilities.AMInterfaceErrors.AM_S_OK;
                }
            }
            catch
            {
                return Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
            }
            return Utilities.AMInterfaceErrors.AM_W_NO_CHANGE;
        }

        public int LockVault()
        {
               int retVal = Utilities.AMInterfaceErrors.AM_S_OK;  //note this will mask errors that may occur below;

            try
            {
                AMCredential amCred = new AMCredential();
                // The vault's own return code is passed through unchanged; only an exception
                // becomes AM_E_INTERNAL_ERROR.
                retVal = amCred.LockVault();
            }
            catch (Exception)
            {
                if (retVal == Utilities.AMInterfaceErrors.AM_S_OK)
                {
                    retVal = Utilities.AMInterfaceErrors.AM_E_INTERNAL_ERROR;
                }
            }

            return retVal;
        }
	}
}
