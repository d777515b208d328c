// Stand-in for the TPM's platform manager (CLSID 9ED7A942-19F2-4B4E-A591-5F76FE2DBCD4): this
// machine has no TPM. Enabled and Owned come from the settings TPM_STUB_ENABLED and
// TPM_STUB_OWNED ("false" to turn one off; both true by default). Ownership cannot change here.
using System;
using System.Runtime.InteropServices;
using TrustedPlatformManager;

namespace Stubs
{
    [ComVisible(true), Guid("9ED7A942-19F2-4B4E-A591-5F76FE2DBCD4"), ClassInterface(ClassInterfaceType.None)]
    public class PlatformManager : IPlatformManager
    {
        public bool Enabled
        {
            get { return Setting("TPM_STUB_ENABLED"); }
        }

        public bool Owned
        {
            get { return Setting("TPM_STUB_OWNED"); }
        }

        private static bool Setting(string name)
        {
            return !"false".Equals(Environment.GetEnvironmentVariable(name), StringComparison.OrdinalIgnoreCase);
        }

        public void TakeOwnership()
        {
            throw new NotSupportedException("There is no TPM on this machine");
        }

        public void ChangeOwnership()
        {
            throw new NotSupportedException("There is no TPM on this machine");
        }

        public void Dummy(PLATFORM_MANAGER_ERRORS Dummy)
        {
        }

        public void ClearOwnership()
        {
            throw new NotSupportedException("There is no TPM on this machine");
        }
    }
}
