/*
 * Checks how the vault timeout and other policies resolve between user and machine scope. A
 * timeout set through AMPwdCache lands in user scope and is read through Both until a machine
 * value is set. From then on the machine value wins, the user value stays stored, and the timeout
 * is no longer writable through the cache. An unset policy gives its default and an unknown name
 * gives null.
 */
using Wave.Authentication.Admin;
using Wave.Configuration;
using Xunit;

namespace Security.Tests
{
    public class ConfigurationTests : VaultTest
    {
        /// <summary>
        /// Looks up the vault timeout policy in the given scope; the as-cast yields null if the
        /// entry is not an IntegerPolicy.
        /// </summary>
        private static IntegerPolicy Timeout(PolicyManager.Scope scope)
        {
            return new PolicyManager().GetPolicyCollection("Embassy Security Center", scope)["Password Vault Timeout Value"] as IntegerPolicy;
        }

        [Fact]
        public void AUserValueIsReadThroughBothUntilTheMachineSetsOne()
        {
            AMPwdCache cache = new AMPwdCache();
            Assert.Equal(Utilities.AMInterfaceErrors.AM_S_OK, cache.SetTimeout(15));
            Assert.Equal(15, Timeout(PolicyManager.Scope.Both).Value);
            Assert.Equal(PolicyManager.Scope.User, Timeout(PolicyManager.Scope.Both).Scope);
            Assert.Equal(Utilities.AMInterfaceErrors.AM_S_OK, cache.isTimeoutWritable());

            // Once the machine value 30 is set, the cache reads it instead of the user's 15, and
            // further writes report AM_W_NO_CHANGE.
            Timeout(PolicyManager.Scope.Machine).Value = 30;
            Assert.Equal(30, cache.GetTimeout());
            Assert.Equal(PolicyManager.Scope.Machine, Timeout(PolicyManager.Scope.System).Scope);
            Assert.Equal(15, Timeout(PolicyManager.Scope.User).Value);
            Assert.Equal(Utilities.AMInterfaceErrors.AM_W_NO_CHANGE, cache.isTimeoutWritable());
            Assert.Equal(Utilities.AMInterfaceErrors.AM_W_NO_CHANGE, cache.SetTimeout(20));
        }

        [Fact]
        public void APolicyNothingHasSetGivesItsDefaultAndAnUnknownOneNone()
        {
            AMPwdCache cache = new AMPwdCache();
            Assert.Equal(0, cache.isEnabled());
            Assert.Equal(0, cache.GetAuthType());
            Assert.Equal(0, new AMSecureLogin().GetAuthType());
            Assert.Null(new PolicyManager().GetPolicyCollection("Embassy Security Center", PolicyManager.Scope.Both)["No Such Policy"]);
        }
    }
}
