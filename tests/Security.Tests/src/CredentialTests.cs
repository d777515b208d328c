/*
 * Exercises AMCredential on top of the base class's Enroll and Store. It covers enrollment state,
 * adding, reading, finding and deleting credentials, store rules, TPM state, prompts for missing
 * credentials, password change, locking and re-enrollment. Return values are compared as int
 * ExitCodes, with 0 for success. Tests count dialogs to show when the vault asks for its password:
 * one prompt keeps an instance authorized for its later calls, and calls refused by rules or state
 * finish with no dialog at all.
 */
using System;
using Wave.Authentication.AMInterface;
using Wave.Authentication.Server;
using Xunit;

namespace Security.Tests
{
    public class CredentialTests : VaultTest
    {
        /// <summary>
        /// Shared dialog step that answers a password prompt with pass1; the same Action is reused
        /// across several Dialogs scopes and repeated within one.
        /// </summary>
        private static readonly Action<System.Windows.Forms.Form> Password = Dialogs.Enter("password", "pass1");

        /// <summary>
        /// Casts an ExitCodes member to the int the AMCredential methods return, so each assertion
        /// compares like with like.
        /// </summary>
        private static int Code(ExitCodes code)
        {
            return (int)code;
        }

        [Fact]
        public void EnrollUserOnceThenTheUserIsEnrolledWithAValidVaultKey()
        {
            AMCredential credential = new AMCredential();
            // Before Enroll, both the current user (null) and a named user report
            // USER_NOT_INITIALIZED, and so does the vault key check.
            Assert.Equal(Code(ExitCodes.USER_NOT_INITIALIZED), credential.IsUserEnrolled(null, null));
            Assert.Equal(Code(ExitCodes.USER_NOT_INITIALIZED), credential.IsVaultKeyValid());
            Assert.Equal(Code(ExitCodes.USER_NOT_INITIALIZED), credential.IsUserEnrolled("user1", null));
            Enroll();
            // This instance was created before Enroll; UpdateUser comes before the checks that
            // expect the user to be enrolled.
            credential.UpdateUser();
            Assert.Equal(0, credential.IsUserEnrolled(null, null));
            Assert.Equal(0, credential.IsUserEnrolled("WORKGROUP\\user1", null));
            Assert.Equal(0, credential.IsVaultKeyValid());
            using (Dialogs dialogs = new Dialogs())
            {
                // Enrolling again, with or without a name, is refused as ALREADY_ENROLLED before
                // any dialog opens.
                Assert.Equal(Code(ExitCodes.ALREADY_ENROLLED), new AMCredential().EnrollUser(null, null, IntPtr.Zero));
                Assert.Equal(Code(ExitCodes.ALREADY_ENROLLED), new AMCredential().EnrollUser("user1", null, IntPtr.Zero));
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void CredentialsAreAddedReadFoundAndDeleted()
        {
            Enroll();
            AMCredential credential = new AMCredential();
            using (Dialogs dialogs = new Dialogs(Password))
            {
                // The first add prompts for the vault password; the second add on the same
                // instance reuses that authorization, so exactly one dialog is seen.
                Assert.Equal(0, credential.AddCredentialToStore("s1", "mail", "Mail login", "password", IntPtr.Zero));
                Assert.Equal(0, credential.AddCredentialToStore("s2", "bank", "Bank login", "password", IntPtr.Zero));
                Assert.Single(dialogs.Seen);
            }
            credential = new AMCredential();
            using (new Dialogs(Password))
            {
                Assert.Equal(0, credential.GetCredentialFromStore("mail", "password", IntPtr.Zero, out string keyName, out string data));
                // The read returns the key name given at add time as keyName and the secret as
                // data.
                Assert.Equal(new[] { "Mail login", "s1" }, new[] { keyName, data });
                Assert.Equal(0, credential.GetCredentialFromStore("bank", "password", IntPtr.Zero, out keyName, out data));
                Assert.Equal("s2", data);
            }
            Assert.True(credential.IsCredentialInStore("mail", "password"));
            // An unknown id gives false rather than an error code.
            Assert.False(credential.IsCredentialInStore("unknown", "password"));

            using (new Dialogs(Password))
            {
                Assert.Equal(0, new AMCredential().DeleteCredentialFromStore("mail", "password"));
            }
            Assert.False(new AMCredential().IsCredentialInStore("mail", "password"));
            Assert.True(new AMCredential().IsCredentialInStore("bank", "password"));
        }

        [Fact]
        public void StoreRulesRefuseADuplicateAndReportAnUnknownCredential()
        {
            Enroll();
            AMCredential credential = new AMCredential();
            using (new Dialogs(Password))
            {
                Assert.Equal(0, credential.AddCredentialToStore("s1", "mail", "Mail login", "password", IntPtr.Zero));
            }
            using (Dialogs dialogs = new Dialogs())
            {
                // A second add with the same id and field is refused even with a different secret,
                // and the empty Seen list shows no prompt was needed to reach that answer.
                Assert.Equal(Code(ExitCodes.SECRET_ALREADY_IN_STORE), new AMCredential().AddCredentialToStore("s2", "mail", "Mail login", "password", IntPtr.Zero));
                // Reading or deleting an unknown id reports SECRET_NOT_FOUND without a prompt.
                Assert.Equal(Code(ExitCodes.SECRET_NOT_FOUND), credential.GetCredentialFromStore("unknown", "password", IntPtr.Zero, out string keyName, out string data));
                Assert.Equal(Code(ExitCodes.SECRET_NOT_FOUND), credential.DeleteCredentialFromStore("unknown", "password"));
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void ATpmThatIsDisabledOrNotOwnedStopsEverythingBeforeAWrite()
        {
            Enroll();
            string before = Store;
            AMCredential credential = new AMCredential();
            // TPM state follows these environment variables. Each one is reset to null after use,
            // so later checks and tests see the default state.
            Environment.SetEnvironmentVariable("TPM_STUB_ENABLED", "false");
            Assert.Equal(Code(ExitCodes.TPM_INVALID_STATE), credential.IsTPMStateValid());
            Environment.SetEnvironmentVariable("TPM_STUB_ENABLED", null);
            Environment.SetEnvironmentVariable("TPM_STUB_OWNED", "false");
            using (Dialogs dialogs = new Dialogs())
            {
                // With the TPM not owned, an add fails before any prompt and, as the Store
                // comparison below shows, before anything is written.
                Assert.Equal(Code(ExitCodes.TPM_INVALID_STATE), credential.AddCredentialToStore("s1", "mail", "Mail login", "password", IntPtr.Zero));
                Assert.Empty(dialogs.Seen);
            }
            Assert.Equal(before, Store);
            Environment.SetEnvironmentVariable("TPM_STUB_OWNED", null);
            // With both variables cleared, the state check succeeds again.
            Assert.Equal(0, credential.IsTPMStateValid());
        }

        [Fact]
        public void GetCredentialAsksForAMissingOneOnceThenReturnsIt()
        {
            Enroll();
            // Six steps for four calls. The first call for each id prompts for the password and
            // then for the missing value; the repeat call needs only the password because that
            // value was saved.
            using (new Dialogs(Password, Dialogs.Enter("value", "s1", "saveCred", "true"), Password,
                Password, Dialogs.Enter("value", "s2", "saveCred", "true"), Password))
            {
                Assert.Equal(0, new AMCredential().GetCredential("localhost", "mail", "Mail", "password", true, "Mail", "Password", null, IntPtr.Zero, out string data));
                Assert.Equal("s1", data);
                Assert.Equal(0, new AMCredential().GetCredential("localhost", "mail", "Mail", "password", true, "Mail", "Password", null, IntPtr.Zero, out data));
                Assert.Equal("s1", data);

                // GetCredentialEx also takes a domain and user: the empty pair and WORKGROUP with
                // user1 both reach the same saved bank pin.
                Assert.Equal(0, new AMCredential().GetCredentialEx("localhost", "", "", "bank", "Bank", "pin", true, "Bank", "PIN", null, IntPtr.Zero, out data));
                Assert.Equal("s2", data);
                Assert.Equal(0, new AMCredential().GetCredentialEx("localhost", "WORKGROUP", "user1", "bank", "Bank", "pin", true, "Bank", "PIN", null, IntPtr.Zero, out data));
                Assert.Equal("s2", data);
            }
        }

        [Fact]
        public void ChangeVaultPasswordThenTheNewOneOpensTheVault()
        {
            Enroll();
            using (new Dialogs(Password))
            {
                Assert.Equal(0, new AMCredential().AddCredentialToStore("s1", "mail", "Mail login", "password", IntPtr.Zero));
            }
            // The change dialog takes the old, new and confirmation passwords together. Afterwards
            // only pass2 is scripted and s1 is still readable, so the change keeps existing
            // credentials.
            using (new Dialogs(Dialogs.Enter("oldPassword", "pass1", "newPassword", "pass2", "confirmPassword", "pass2")))
            {
                Assert.Equal(0, new AMCredential().ChangeVaultPassword());
            }
            using (Dialogs dialogs = new Dialogs(Dialogs.Enter("password", "pass2")))
            {
                Assert.Equal(0, new AMCredential().GetCredentialFromStore("mail", "password", IntPtr.Zero, out string keyName, out string data));
                Assert.Equal("s1", data);
            }
        }

        [Fact]
        public void LockVaultMakesTheUserAuthorizeAgain()
        {
            Enroll();
            AMCredential credential = new AMCredential();
            // Two password steps are scripted but only one is used before LockVault, which shows
            // the instance stayed authorized; after the lock the second step is used.
            using (Dialogs dialogs = new Dialogs(Password, Password))
            {
                Assert.Equal(0, credential.AddCredentialToStore("s1", "mail", "Mail login", "password", IntPtr.Zero));
                Assert.Equal(0, credential.GetCredentialFromStore("mail", "password", IntPtr.Zero, out string keyName, out string data));
                Assert.Single(dialogs.Seen);
                Assert.Equal(0, credential.LockVault());
                Assert.Equal(0, credential.GetCredentialFromStore("mail", "password", IntPtr.Zero, out keyName, out data));
                Assert.Equal(2, dialogs.Seen.Count);
            }
        }

        [Fact]
        public void ReEnrollUserEmptiesTheVaultAndTakesANewPassword()
        {
            Enroll();
            using (new Dialogs(Password))
            {
                Assert.Equal(0, new AMCredential().AddCredentialToStore("s1", "mail", "Mail login", "password", IntPtr.Zero));
            }
            // ReEnrollUser asks for the current password first and then for the new one, pass3.
            using (new Dialogs(Password, Dialogs.Enter("password", "pass3")))
            {
                Assert.Equal(0, new AMCredential().ReEnrollUser(IntPtr.Zero));
            }
            AMCredential credential = new AMCredential();
            // Re-enrollment drops stored credentials but leaves the user enrolled, and the next
            // add opens the vault with pass3.
            Assert.False(credential.IsCredentialInStore("mail", "password"));
            Assert.Equal(0, credential.IsUserEnrolled(null, null));
            using (new Dialogs(Dialogs.Enter("password", "pass3")))
            {
                Assert.Equal(0, credential.AddCredentialToStore("s1", "mail", "Mail login", "password", IntPtr.Zero));
            }
        }
    }
}
