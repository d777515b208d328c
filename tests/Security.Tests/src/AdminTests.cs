/*
 * xUnit tests that drive the authentication admin objects AMPwdCache, AMUserProfile, AMSecureLogin
 * and AMCredential, and the secure storage installer, on top of VaultTest. Where a test needs an
 * initialized user it calls Enroll first, and a Dialogs scope scripts the prompts a call raises,
 * either cancelling them or entering field values, and records which prompts it saw. Each test
 * then checks return codes against AM_S_OK and reads settings back, often through a new object so
 * that the value is shown to persist rather than sit in one instance.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using Wave.Authentication.Admin;
using Wave.Authentication.AMInterface;
using Wave.Configuration;
using Xunit;

namespace Security.Tests
{
    public class AdminTests : VaultTest
    {
        private const int OK = Utilities.AMInterfaceErrors.AM_S_OK;

        [Fact]
        public void PasswordCachingIsTurnedOnOnlyForAnInitializedUser()
        {
            AMPwdCache cache = new AMPwdCache();
            // With no user initialized, Enable(1) still returns OK but asks for the password
            // first; the scripted Cancel ends that, so caching stays off and isEnabled gives 0.
            using (Dialogs dialogs = new Dialogs(Dialogs.Cancel))
            {
                Assert.Equal(OK, cache.Enable(1));
                Assert.Equal(new[] { "GetPassword" }, dialogs.Seen);
            }
            Assert.Equal(0, cache.isEnabled());

            Enroll();
            Assert.Equal(OK, cache.Enable(1));
            Assert.Equal(1, cache.isEnabled());
            Assert.Equal(OK, cache.Enable(0));
            Assert.Equal(0, cache.isEnabled());
        }

        [Fact]
        public void EnrollTemplateStoresAFingerAndAFingerprintAuthTypeThenHolds()
        {
            Enroll();
            AMUserProfile profile = new AMUserProfile();
            Assert.NotEqual(OK, profile.isTemplateEnrolled());
            Assert.Equal(OK, profile.EnrollTemplate());
            Assert.Equal(OK, new AMUserProfile().isTemplateEnrolled());
            Assert.Equal(0, new AMCredential().IsFingerEnrolled());

            AMPwdCache cache = new AMPwdCache();
            Assert.Equal(OK, cache.SetAuthType(1));
            Assert.Equal(1, cache.GetAuthType());
            Assert.Equal(OK, cache.SetTimeout(15));
            Assert.Equal(15, cache.GetTimeout());
            AMSecureLogin login = new AMSecureLogin();
            Assert.Equal(OK, login.SetAuthType(2));
            Assert.Equal(2, login.GetAuthType());
        }

        [Fact]
        public void AMachineSetPolicyCannotBeChangedByTheUser()
        {
            AMPwdCache cache = new AMPwdCache();
            Assert.Equal(OK, cache.isEnDisWritable());
            // Setting the three machine-scope policies makes each matching setting read-only for
            // the user, and the writable checks then report AM_W_NO_CHANGE instead of OK.
            PolicyCollection machine = new PolicyManager().GetPolicyCollection("Embassy Security Center", PolicyManager.Scope.Machine);
            ((BooleanPolicy)machine["Enable Password Caching"]).Value = false;
            ((IntegerPolicy)machine["Password Vault Authentication Type"]).Value = 0;
            ((IntegerPolicy)machine["Password Vault Timeout Value"]).Value = 5;
            Assert.Equal(Utilities.AMInterfaceErrors.AM_W_NO_CHANGE, cache.isEnDisWritable());
            Assert.Equal(Utilities.AMInterfaceErrors.AM_W_NO_CHANGE, cache.isAuthTypeWritable());
            Assert.Equal(Utilities.AMInterfaceErrors.AM_W_NO_CHANGE, cache.isTimeoutWritable());
        }

        [Fact]
        public void SecureLogonRegistersTheLogonDllAndTakesItOut()
        {
            Enroll();
            AMSecureLogin login = new AMSecureLogin();
            Assert.Equal(OK, login.Enable(1));
            Assert.Equal(1, login.isEnabled());
            Assert.Equal(OK, login.Enable(0));
            // A second Enable(0) still returns OK, and once secure logon is off isEnabled gives
            // -1, where AMPwdCache gives 0.
            Assert.Equal(OK, login.Enable(0));
            Assert.Equal(-1, login.isEnabled());
        }

        [Fact]
        public void ProfileChecksAndToolsForAnInitializedUser()
        {
            AMUserProfile profile = new AMUserProfile();
            Assert.Equal(OK, profile.isAdministator());
            Assert.NotEqual(OK, profile.isUserInitialized());
            using (new Dialogs(Dialogs.Enter("password", "pass1")))
            {
                Assert.Equal(OK, profile.Initialize());
            }
            Assert.Equal(OK, new AMUserProfile().isUserInitialized());
            Assert.Equal(OK, profile.isUserKeyValid());
            Assert.Equal(OK, profile.isTPMStateValid());
            Assert.Equal(OK, profile.ManageProfile());
            Assert.Equal(OK, new AMPwdCache().ManagePwds());
            Assert.Equal(OK, new AMPwdCache().LockVault());
            // The scripted fields answer the change dialog in turn: the old password pass1 from
            // Initialize, then pass2 twice.
            using (new Dialogs(Dialogs.Enter("oldPassword", "pass1", "newPassword", "pass2", "confirmPassword", "pass2")))
            {
                Assert.Equal(OK, profile.ChangeVaultPassword());
            }
            // Reinitialize raises two password prompts: the first is answered with pass2, the
            // password just set, and the second with pass3.
            using (new Dialogs(Dialogs.Enter("password", "pass2"), Dialogs.Enter("password", "pass3")))
            {
                Assert.Equal(OK, profile.Reinitialize());
            }
            // The variable is set for the whole test process; with it false, the TPM state check
            // on the same profile no longer passes.
            Environment.SetEnvironmentVariable("TPM_STUB_ENABLED", "false");
            Assert.NotEqual(OK, profile.isTPMStateValid());
        }

        [Fact]
        public void TheInstallerRegistersTheDataServerOnCommit()
        {
            // The service key is deleted first, without throwing if it is absent, so the final
            // check proves that this install wrote it.
            Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Services\DataSvr", false);
            // TARGET points five folders up from the test assembly's folder into stubs/bin, where
            // DataServer.exe is expected.
            string target = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(AdminTests).Assembly.Location), "../../../../../stubs/bin"));
            Wave.SecureStorage.Installer installer = new Wave.SecureStorage.Installer();
            installer.Context = new InstallContext(null, new[] { "TARGET=" + target });
            Hashtable state = new Hashtable();
            // Install and Commit share one state table, as the installer base class requires, and
            // the registry is checked only after Commit.
            installer.Install(state);
            installer.Commit(state);
            using (RegistryKey service = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\DataSvr"))
            {
                Assert.EndsWith("DataServer.exe", (string)service.GetValue("ImagePath"));
            }
        }
    }
}
