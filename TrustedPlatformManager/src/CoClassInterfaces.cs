/*
 * Declares the coclass interfaces of the trusted platform manager library, so that creating
 * CDelegation and the others with new makes the class their CoClass names, and connects the
 * platform manager's OwnershipTaken event to managed handlers. Through ComEventInterface, handlers
 * added to a CPlatformManager go to IPlatformManagerEvents_EventProvider, which finds the
 * IPlatformManagerEvents connection point lazily, advises one sink per handler and keeps the sinks
 * with their cookies in a list. Removing a handler unadvises its sink, Dispose unadvises all of
 * them, and each step holds the provider's lock.
 */
namespace TrustedPlatformManager
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interfaces: each carries its default interface's IID and names the class that
    /// `new` creates.
    /// </summary>
    [ComImport, Guid("A15D092D-A6A1-4831-9C3F-195BF3C8424E"), CoClass(typeof(CDelegationClass))]
    public interface CDelegation : IDelegation
    {
    }

    [ComImport, Guid("455A0075-D348-43B5-9162-6B52DBC18EA6"), CoClass(typeof(CDelegationCollectionClass))]
    public interface CDelegationCollection : IDelegationCollection
    {
    }

    [ComImport, Guid("DC99999A-97E1-4595-827C-BC3768C9BFE5"), CoClass(typeof(CDelegationEnumClass))]
    public interface CDelegationEnum : IDelegationEnum
    {
    }

    [ComImport, Guid("28987FA5-408B-412C-9C36-7A8836F729A8"), CoClass(typeof(CDelegationManagerClass))]
    public interface CDelegationManager : IDelegationManager
    {
    }

    [ComImport, Guid("DD3B5581-25DB-42C5-8B8B-E3B448D07EB7"), CoClass(typeof(CDelegationStoreManagerClass))]
    public interface CDelegationStoreManager : IDelegationStoreManager
    {
    }

    [ComImport, Guid("FC1DDEDF-D327-4ABB-A318-2198B6D2F734"), CoClass(typeof(CPlatformManagerClass))]
    public interface CPlatformManager : IPlatformManager, IPlatformManagerEvents_Event
    {
    }

    [ComImport, Guid("C3953077-F643-4D57-AEDF-B12FAF34091D"), CoClass(typeof(CPlatformManagerExClass))]
    public interface CPlatformManagerEx : IPlatformManagerEx
    {
    }

    /// <summary>
    /// Managed view of the platform manager's events, joined to its connection point by
    /// IPlatformManagerEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(IPlatformManagerEvents), typeof(IPlatformManagerEvents_EventProvider))]
    [ComVisible(false)]
    public interface IPlatformManagerEvents_Event
    {
        /// <summary>
        /// The one event of this view; its add and remove run the provider's accessors, not a
        /// field.
        /// </summary>
        event IPlatformManagerEvents_OwnershipTakenEventHandler OwnershipTaken;
    }

    /// <summary>
    /// One IPlatformManagerEvents_SinkHelper per handler, each with its own Advise cookie; the
    /// connection point is released with the last one and looked up again on the next add.
    /// </summary>
    internal sealed class IPlatformManagerEvents_EventProvider : IPlatformManagerEvents_Event, IDisposable
    {
        /// <summary>
        /// Set by the constructor's cast and kept for every later lookup, since the connection
        /// point is searched again after each full release.
        /// </summary>
        private UCOMIConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private UCOMIConnectionPoint m_ConnectionPoint;

        public IPlatformManagerEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
        }

        private void Init()
        {
            Guid iid = typeof(IPlatformManagerEvents).GUID;
            // FindConnectionPoint is given the IID of IPlatformManagerEvents by ref; a fresh empty
            // list replaces any previous one.
            m_ConnectionPointContainer.FindConnectionPoint(ref iid, out m_ConnectionPoint);
            m_aEventSinkHelpers = new ArrayList();
        }

        public event IPlatformManagerEvents_OwnershipTakenEventHandler OwnershipTaken
        {
            add
            {
                lock (this)
                {
                    // A null connection point means none is held: this is the first add, or the
                    // last handler has gone, or Dispose has run.
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    IPlatformManagerEvents_SinkHelper sink = new IPlatformManagerEvents_SinkHelper();
                    int cookie = 0;
                    // Only after Advise succeeds are the cookie and handler stored and the sink
                    // listed, so a failing Advise leaves no half-registered sink.
                    m_ConnectionPoint.Advise(sink, out cookie);
                    sink.m_dwCookie = cookie;
                    sink.m_OwnershipTakenDelegate = value;
                    m_aEventSinkHelpers.Add(sink);
                }
            }
            remove
            {
                lock (this)
                {
                    // With nothing ever added the list is null and count is 0, so removing is then
                    // a no-op rather than an error.
                    int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        IPlatformManagerEvents_SinkHelper sink = (IPlatformManagerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (sink.m_OwnershipTakenDelegate != null && sink.m_OwnershipTakenDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            // count still holds the length before RemoveAt, so 1 means this was
                            // the last sink and the connection point is released and the list
                            // dropped.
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
                    // Each listed cookie is unadvised before the single release of the connection
                    // point; when nothing is held, Dispose only suppresses finalization.
                    foreach (IPlatformManagerEvents_SinkHelper sink in m_aEventSinkHelpers)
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
