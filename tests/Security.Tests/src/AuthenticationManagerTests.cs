/*
 * Drives AuthenticationManager end to end against a vault on localhost. Most tests first commit a
 * vault with password pass1, then script the dialogs the manager will open and check three things:
 * the returned ERROR code, the dialogs that appeared and what reached the store. The helpers fix
 * the long argument lists, so each test varies only the user, the saveCred flag or the values
 * entered. Dialog steps are used in the order the prompts appear, so each Enter or Ok must line up
 * with the prompt the call raises. The last two tests check the sensor message mapping and the
 * VerifyCred registry policy without a vault.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Wave.Authentication;
using Wave.Authentication.Forms;
using wsDataSvrLib;
using Xunit;

namespace Security.Tests
{
    public class AuthenticationManagerTests : VaultTest
    {
        /// <summary>
        /// One manager serves every helper in a test; xUnit builds a new instance for each test, so
        /// nothing carries from one test to the next.
        /// </summary>
        private readonly AuthenticationManager manager = new AuthenticationManager();

        /// <summary>
        /// Loads the current user on every call. Tests call it once per operation and keep the
        /// returned object only where they inspect it afterwards, as the three-wrong-passwords test
        /// does with IsAuthTimeExpired.
        /// </summary>
        private IWSUser2 User()
        {
            IWSUser2 user = manager.GetWSUser("localhost");
            user.LoadCurrent();
            return user;
        }

        /// <summary>
        /// A committed vault whose password is pass1.
        /// </summary>
        private void Vault()
        {
            IWSUser2 user = User();
            // Authorizing before Commit sets pass1 as the vault password, so every later password
            // prompt is answered with pass1 or with a deliberately wrong value.
            user.AuthorizeByPass("pass1");
            user.Commit();
        }

        /// <summary>
        /// Requests GET_SECRET authorization for the mail password entry of mail.exe, with empty
        /// domain and user strings and no owner window, and returns the ERROR code as an int.
        /// </summary>
        private int Authorize(IWSUser2 user)
        {
            return manager.AuthorizeUser("localhost", "", "", "mail", "Mail", "password", "mail.exe",
                AuthenticationManager.OperationType.GET_SECRET, IntPtr.Zero, user);
        }

        /// <summary>
        /// Fetches the mail password for mail.exe. The test below shows that storing follows the
        /// dialog's own saveCred field: passing true while the dialog answers false still leaves
        /// the value out of the store.
        /// </summary>
        private int GetSecret(bool saveCred, ref string data)
        {
            return manager.GetSecret("localhost", "mail", "Mail", "password", saveCred, "Mail", "Your mail password",
                null, "mail.exe", IntPtr.Zero, ref data);
        }

        [Fact]
        public void AuthorizeUserTakesTheVaultPasswordAndReportsCancel()
        {
            Vault();
            // The first Authorize uses the password step and succeeds; the second, with a newly
            // loaded user, prompts again, is answered by Cancel and reports ERROR_CANCELLED.
            using (new Dialogs(Dialogs.Enter("password", "pass1"), Dialogs.Cancel))
            {
                Assert.Equal((int)ERROR.ERROR_SUCCESS, Authorize(User()));
                Assert.Equal((int)ERROR.ERROR_CANCELLED, Authorize(User()));
            }
        }

        [Fact]
        public void AuthorizeUserGivesUpAfterThreeWrongPasswords()
        {
            Vault();
            IWSUser2 user = User();
            // Each of the three wrong passwords is followed by a message box dismissed with Ok;
            // only the third message announces that access was denied.
            using (Dialogs dialogs = new Dialogs(Dialogs.Enter("password", "bad"), Dialogs.Ok,
                Dialogs.Enter("password", "bad"), Dialogs.Ok, Dialogs.Enter("password", "bad"), Dialogs.Ok))
            {
                Assert.Equal((int)ERROR.ERROR_AUTH_ERROR, Authorize(user));
                Assert.Equal(new[] { "GetPassword", "MessageBox: The password or fingerprint could not be verified. Please try again.",
                    "GetPassword", "MessageBox: The password or fingerprint could not be verified. Please try again.",
                    "GetPassword", "MessageBox: The password or fingerprint could not be verified. Access to the vault was denied." }, dialogs.Seen);
            }
            // The failure is recorded on the user object that was passed in: after the call its
            // auth time reads as expired.
            Assert.True(user.IsAuthTimeExpired());
        }

        [Fact]
        public void AnEmptyPasswordIsDeniedAtOnce()
        {
            Vault();
            // An empty entry ends the call after a single prompt with ERROR_VAULT_ACCESS_DENIED,
            // whereas a wrong password gets three tries.
            using (Dialogs dialogs = new Dialogs(Dialogs.Enter("password", ""), Dialogs.Ok))
            {
                Assert.Equal((int)ERROR.ERROR_VAULT_ACCESS_DENIED, Authorize(User()));
                Assert.Equal(new[] { "GetPassword", "MessageBox: Access to the vault was denied. An empty password is not accepted." }, dialogs.Seen);
            }
        }

        [Fact]
        public void GetSecretAsksForAMissingCredentialAndStoresItOnlyWhenSaved()
        {
            Vault();
            string data = null;
            // Five steps for three calls. The first two calls find no stored value and each needs
            // a password and then a value; the third needs only the password because the second
            // call saved its value.
            using (new Dialogs(Dialogs.Enter("password", "pass1"), Dialogs.Enter("value", "kept", "saveCred", "false"),
                Dialogs.Enter("password", "pass1"), Dialogs.Enter("value", "secret", "saveCred", "true"),
                Dialogs.Enter("password", "pass1")))
            {
                Assert.Equal(0, GetSecret(true, ref data));
                Assert.Equal("kept", data);
                // The dialog answered saveCred false, so kept is absent from the store even though
                // the call itself passed true.
                Assert.DoesNotContain("kept", Store);

                Assert.Equal(0, GetSecret(false, ref data));
                Assert.Equal("secret", data);

                // Clearing data makes the third result come from the store rather than from the
                // value the second call left in the ref argument.
                data = null;
                Assert.Equal(0, GetSecret(false, ref data));
                Assert.Equal("secret", data);
            }
        }

        [Fact]
        public void SaveSecretStoresItsSecret()
        {
            Vault();
            using (new Dialogs(Dialogs.Enter("password", "pass1")))
            {
                Assert.Equal(0, manager.SaveSecret("localhost", "", "", "mail", "Mail", "password", true,
                    null, null, null, "mail.exe", IntPtr.Zero, "saved"));
            }
            // Reads the value back from the committed vault through the recall form for mail.exe,
            // id mail and field password, instead of going through the manager.
            Assert.Equal("saved", User().GetRecallForm("mail.exe").GetId("mail").GetField("password"));
        }

        [Fact]
        public void ChangeVaultPasswordNeedsTheOldPassword()
        {
            Vault();
            // The first attempt gives a wrong old password and fails with ERROR_AUTH_ERROR even
            // though the new and confirm fields match; the second attempt changes pass1 to pass2.
            using (new Dialogs(Dialogs.Enter("oldPassword", "bad", "newPassword", "new", "confirmPassword", "new"),
                Dialogs.Enter("oldPassword", "pass1", "newPassword", "pass2", "confirmPassword", "pass2")))
            {
                Assert.Equal((int)ERROR.ERROR_AUTH_ERROR, manager.ChangeVaultPassword(IntPtr.Zero, User()));
                Assert.Equal((int)ERROR.ERROR_SUCCESS, manager.ChangeVaultPassword(IntPtr.Zero, User()));
            }
            User().AuthorizeByPass("pass2");
        }

        [Fact]
        public void SensorMessagesGoToThePanel()
        {
            StatusBarPanel panel = new StatusBarPanel();
            // Known codes map to fixed texts, and any unlisted code, such as 99, falls back to a
            // generic text.
            CommonEventHandler.SensorEventHandler(4, panel);
            Assert.Equal("Place your finger on the sensor.", panel.Text);
            CommonEventHandler.SensorEventHandler(99, panel);
            Assert.Equal("Unknown sensor status.", panel.Text);

            // GeneralFingerEventHandler returns the event it was given and writes a text to the
            // panel. For an event without its own message it writes the enum name, and for a value
            // outside the enum, such as 42, it writes the number itself.
            Assert.Equal(SensorEvent.EVENT_REMOVE_FINGER, CommonEventHandler.GeneralFingerEventHandler((int)SensorEvent.EVENT_REMOVE_FINGER, panel));
            Assert.Equal("Remove your finger from the sensor.", panel.Text);
            CommonEventHandler.GeneralFingerEventHandler((int)SensorEvent.EVENT_CENTER_FINGER, panel);
            Assert.Equal("EVENT_CENTER_FINGER", panel.Text);
            CommonEventHandler.GeneralFingerEventHandler(42, panel);
            Assert.Equal("42", panel.Text);
        }

        [Fact]
        public void PolicyReadsTheVerifyCredentialBits()
        {
            // Writes VerifyCred under LocalMachine at the base class's PolicyPath. The flags
            // change between writes with no reload, so Policy reads the registry on each access;
            // the test pairs each raw value with the flags it must yield.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PolicyPath))
            {
                key.SetValue("VerifyCred", unchecked((int)0x80000002), RegistryValueKind.DWord);
                Assert.False(Policy.VerifyPassword);
                Assert.True(Policy.VerifyBio);
                Assert.True(Policy.IsAnd);
                key.SetValue("VerifyCred", 1, RegistryValueKind.DWord);
                Assert.True(Policy.VerifyPassword);
                Assert.False(Policy.VerifyBio);
                Assert.False(Policy.IsAnd);
            }
        }
    }
}
