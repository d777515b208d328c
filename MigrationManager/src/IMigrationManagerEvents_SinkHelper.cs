/*
 * Sink object that receives KeyGenerated calls from the COM side and passes each one to a managed
 * delegate. The delegate and cookie are public fields for code outside the class to set and read.
 */
namespace MigrationManager
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None leaves IMigrationManagerEvents as the only interface COM sees on
    /// this object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IMigrationManagerEvents_SinkHelper : IMigrationManagerEvents
    {
        /// <summary>
        /// Delegate invoked for each KeyGenerated call; null means calls are dropped.
        /// </summary>
        public IMigrationManagerEvents_KeyGeneratedEventHandler m_KeyGeneratedDelegate;
        /// <summary>
        /// Starts at zero and is public so registering code can store and read a value.
        /// </summary>
        public int m_dwCookie;

        #region IMigrationManagerEvents_KeyGeneratedEventHandler Support

        /// <summary>
        /// Receives the key UUID string from the COM side.
        /// </summary>
        public void KeyGenerated(string a)
        {
            // With no delegate set, the call returns without doing anything.
            if (m_KeyGeneratedDelegate != null)
            {
                m_KeyGeneratedDelegate(a);
                return;
            }
        }

        #endregion

        #region Construction/Finalization

        /// <summary>
        /// Internal, so only code in this assembly can create a sink.
        /// </summary>
        internal IMigrationManagerEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_KeyGeneratedDelegate = null;
        }

        #endregion
    }
}
