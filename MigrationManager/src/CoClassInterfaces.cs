/*
 * Declares the COM-import coclass interfaces of the migration manager library, so that `new
 * CManager()` and the like create the class named in CoClass, and bridges the manager's
 * KeyGenerated event to managed handlers. Adding a handler to
 * IMigrationManagerEvents_EventProvider looks up the connection point on first use, advises one
 * IMigrationManagerEvents_SinkHelper per handler and keeps it with its cookie. Removing a handler
 * unadvises its sink, and removing the last one, or calling Dispose, releases the connection
 * point. The container, the connection point and the sink list are shared state, touched only
 * under a lock on the provider.
 */
namespace MigrationManager
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interfaces: each carries its default interface's IID and names the class that
    /// `new` creates.
    /// </summary>
    [ComImport, Guid("B4B8A34A-82F5-44E5-A931-01976CE573C6"), CoClass(typeof(CManagerClass))]
    public interface CManager : IManager, IMigrationManagerEvents_Event
    {
    }

    [ComImport, Guid("0DA6A828-00C6-4845-98C8-51C2131678F7"), CoClass(typeof(CMigrationPackageClass))]
    public interface CMigrationPackage : IMigrationPackage
    {
    }

    [ComImport, Guid("2758D333-9354-4E67-94AE-DC90BF2236E2"), CoClass(typeof(CMigrationPackageRequestClass))]
    public interface CMigrationPackageRequest : IMigrationPackageRequest
    {
    }

    /// <summary>
    /// A ticket as the service hands it out; no interface of its own is declared here.
    /// </summary>
    public interface CMigrationTicket
    {
    }

    [ComImport, Guid("8D07798B-8A0E-40BE-8347-8E8C8191E9C3"), CoClass(typeof(CMigrationTicketCollectionClass))]
    public interface CMigrationTicketCollection : IMigrationTicketCollection
    {
    }

    [ComImport, Guid("35CB8AEE-43BB-4FA9-843C-2884BEBD3BDA"), CoClass(typeof(CMigrationTicketEnumClass))]
    public interface CMigrationTicketEnum : IMigrationTicketEnum
    {
    }

    [ComImport, Guid("8695886E-CD76-4801-8AB6-82337029FF4A"), CoClass(typeof(CTrustedKeyClass))]
    public interface CTrustedKey : ITrustedKey
    {
    }

    [ComImport, Guid("456BC3E5-A732-4E29-AA49-87F11425F17D"), CoClass(typeof(CTrustedKeyCollectionClass))]
    public interface CTrustedKeyCollection : ITrustedKeyCollection
    {
    }

    [ComImport, Guid("81BF995B-EB89-42AC-8BF9-54CA6E8FE488"), CoClass(typeof(CTrustedKeyEnumClass))]
    public interface CTrustedKeyEnum : ITrustedKeyEnum
    {
    }

    public enum MIGRATION_KEY_TYPE
    {
    }

    public enum MIGRATION_MANAGER_ERRORS
    {
    }

    public enum TK_TCGLIB_ERRORS
    {
    }

    public delegate void IMigrationManagerEvents_KeyGeneratedEventHandler(string UUID);

    /// <summary>
    /// The event that IMigrationManagerEvents_Event declares; the runtime routes it through
    /// IMigrationManagerEvents_EventProvider.
    /// </summary>
    public partial class CManagerClass
    {
        public virtual extern event IMigrationManagerEvents_KeyGeneratedEventHandler IMigrationManagerEvents_KeyGeneratedEvent;
    }

    /// <summary>
    /// Joins IMigrationManagerEvents_Event to the service's connection point: one sink per
    /// handler, each with its own Advise cookie, under the same rules as the sensor's provider.
    /// </summary>
    internal sealed class IMigrationManagerEvents_EventProvider : IMigrationManagerEvents_Event, IDisposable
    {
        /// <summary>
        /// The connection point and the sink list are null together until the first add, and again
        /// after the last remove or Dispose; a null connection point is what makes add call Init.
        /// </summary>
        private UCOMIConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private UCOMIConnectionPoint m_ConnectionPoint;

        public IMigrationManagerEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
        }

        private void Init()
        {
            // The connection point is found by the IID of the outgoing interface
            // IMigrationManagerEvents, and the sink list always starts empty here, so a reconnect
            // after the last remove never carries old sinks.
            Guid iid = typeof(IMigrationManagerEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref iid, out m_ConnectionPoint);
            m_aEventSinkHelpers = new ArrayList();
        }

        public event IMigrationManagerEvents_KeyGeneratedEventHandler IMigrationManagerEvents_KeyGeneratedEvent
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    IMigrationManagerEvents_SinkHelper sink = new IMigrationManagerEvents_SinkHelper();
                    int cookie = 0;
                    // Advise comes before the sink is recorded, so if it throws the list is left
                    // as it was; the same delegate added twice gets two sinks with two cookies.
                    m_ConnectionPoint.Advise(sink, out cookie);
                    sink.m_dwCookie = cookie;
                    sink.m_KeyGeneratedDelegate = value;
                    m_aEventSinkHelpers.Add(sink);
                }
            }
            remove
            {
                lock (this)
                {
                    // The count is read before any removal, so count <= 1 below means the matched
                    // sink was the only one: with two handlers, removing one keeps the connection,
                    // and removing the other then releases it.
                    int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        IMigrationManagerEvents_SinkHelper sink = (IMigrationManagerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Delegate Equals matches on target and method, so a new delegate for the
                        // same method on the same object finds the sink; only the first match is
                        // removed, and a handler never added falls through with nothing done.
                        if (sink.m_KeyGeneratedDelegate != null && sink.m_KeyGeneratedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                if (m_ConnectionPoint != null)
                {
                    // Every remaining cookie is unadvised before the connection point is released;
                    // a later add starts again through Init.
                    foreach (IMigrationManagerEvents_SinkHelper sink in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            GC.SuppressFinalize(this);
        }
    }
}
