/*
 * Bridges the sensor control's COM connection-point events to .NET delegates. Each add call runs
 * Init if no connection point is held, advises a new sink helper, then stores the returned cookie
 * and the handler in that sink and adds it to the list. Each remove call unadvises and drops the
 * first sink holding an equal handler. When the last sink of either event goes, or Dispose runs,
 * the connection point is released and it and the list are nulled, so the next add starts again
 * through Init. All of this runs under a lock on the provider instance.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Collections;
namespace SensorControl
{
  internal sealed class _IATSensorEvents_EventProvider : SensorControl._IATSensorEvents_Event, System.IDisposable
  {
    /// <summary>
    /// Set from the constructor's argument and read only by Init, which asks it for the events
    /// connection point.
    /// </summary>
    private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;

    /// <summary>
    /// One sink helper per add call, each holding one handler and its cookie; null before the first
    /// add and after the last sink is removed.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;

    /// <summary>
    /// Null means nothing is subscribed; the add methods test this to decide whether Init must run
    /// first.
    /// </summary>
    private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;

    private void Init()
    {
      System.Guid iid = typeof(SensorControl._IATSensorEvents).GUID;
      this.m_ConnectionPointContainer.FindConnectionPoint(ref iid, out this.m_ConnectionPoint);
      // Only reached while the connection point is null, so the list it replaces is already null.
      this.m_aEventSinkHelpers = new System.Collections.ArrayList();
    }

    public void add_OnDataReady(SensorControl._IATSensorEvents_OnDataReadyEventHandler handler)
    {
      lock(this)
      {
        if(this.m_ConnectionPoint == null)
        {
          this.Init();
        }
        // Each call makes its own sink, so adding the same handler twice advises twice; one remove
        // then drops only the first of the two.
        SensorControl._IATSensorEvents_SinkHelper _Impl_Sink = new SensorControl._IATSensorEvents_SinkHelper();
        System.Int32 cookie = 0;
        // The cookie from Advise is the only key Unadvise accepts later, so it is kept on the
        // sink.
        this.m_ConnectionPoint.Advise(_Impl_Sink, out cookie);
        _Impl_Sink.m_dwCookie = cookie;
        _Impl_Sink.m_OnDataReadyDelegate = handler;
        this.m_aEventSinkHelpers.Add(_Impl_Sink);
      }
    }

    public void remove_OnDataReady(SensorControl._IATSensorEvents_OnDataReadyEventHandler handler)
    {
      lock(this)
      {
        // The count is taken before removal. The loop breaks right after RemoveAt, so the count is
        // never used against the shortened list. A count of 1 here means the list has just become
        // empty. With no list (nothing added, or all removed) the count is 0.
        int SinkCount = this.m_aEventSinkHelpers == null ? 0 : this.m_aEventSinkHelpers.Count;
        for(int index = 0; index < SinkCount; index++)
        {
          SensorControl._IATSensorEvents_SinkHelper _Impl_Sink = ((SensorControl._IATSensorEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
          // Sinks made by add_OnStatusChange have no data-ready delegate and are skipped here.
          if((_Impl_Sink.m_OnDataReadyDelegate != null) && _Impl_Sink.m_OnDataReadyDelegate.Equals(handler))
          {
            this.m_aEventSinkHelpers.RemoveAt(index);
            this.m_ConnectionPoint.Unadvise(_Impl_Sink.m_dwCookie);
            // If there are no more event subscribers in the event list, 
            // then release m_ConnectionPoint.
            if(SinkCount <= 1)
            {
              System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
              this.m_ConnectionPoint = null;
              this.m_aEventSinkHelpers = null;
            }
            break;
          }
        }
      }
    }

    public void add_OnStatusChange(SensorControl._IATSensorEvents_OnStatusChangeEventHandler handler)
    {
      lock(this)
      {
        if(this.m_ConnectionPoint == null)
        {
          this.Init();
        }
        SensorControl._IATSensorEvents_SinkHelper _Impl_Sink = new SensorControl._IATSensorEvents_SinkHelper();
        System.Int32 cookie = 0;
        this.m_ConnectionPoint.Advise(_Impl_Sink, out cookie);
        _Impl_Sink.m_dwCookie = cookie;
        _Impl_Sink.m_OnStatusChangeDelegate = handler;
        this.m_aEventSinkHelpers.Add(_Impl_Sink);
      }
    }

    public void remove_OnStatusChange(SensorControl._IATSensorEvents_OnStatusChangeEventHandler handler)
    {
      lock(this)
      {
        int SinkCount = this.m_aEventSinkHelpers == null ? 0 : this.m_aEventSinkHelpers.Count;
        for(int index = 0; index < SinkCount; index++)
        {
          SensorControl._IATSensorEvents_SinkHelper _Impl_Sink = ((SensorControl._IATSensorEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
          // Same search as remove_OnDataReady, matching on the status-change delegate instead.
          if((_Impl_Sink.m_OnStatusChangeDelegate != null) && _Impl_Sink.m_OnStatusChangeDelegate.Equals(handler))
          {
            this.m_aEventSinkHelpers.RemoveAt(index);
            this.m_ConnectionPoint.Unadvise(_Impl_Sink.m_dwCookie);
            // If there are no more event subscribers in the event list, 
            // then release m_ConnectionPoint.
            if(SinkCount <= 1)
            {
              System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
              this.m_ConnectionPoint = null;
              this.m_aEventSinkHelpers = null;
            }
            break;
          }
        }
      }
    }

    public _IATSensorEvents_EventProvider(object container)
    {
      // The cast fails here, at construction, if the container lacks the connection-point
      // interface.
      this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(container));
    }

    /// <summary>
    /// Unadvises every sink still subscribed and releases the connection point; a later add
    /// looks it up again.
    /// </summary>
    public void Dispose()
    {
      lock(this)
      {
        if(this.m_ConnectionPoint != null)
        {
          // The list is non-null whenever the connection point is, since both are set and cleared
          // together.
          foreach(SensorControl._IATSensorEvents_SinkHelper _Impl_Sink in this.m_aEventSinkHelpers)
          {
            this.m_ConnectionPoint.Unadvise(_Impl_Sink.m_dwCookie);
          }
          System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
          this.m_ConnectionPoint = null;
          this.m_aEventSinkHelpers = null;
        }
      }
      System.GC.SuppressFinalize(this);
    }
  }
}
