using System;
using System.Runtime.InteropServices;

namespace SensorControl
{
    /// <summary>
    /// The sensor control's own interface, with every member that AxCATSensor calls through; the
    /// DispIds are the ones the wrapper's members carry.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IATSensor
    {
        /// <summary>
        /// OLE colour values; AxCATSensor converts them to System.Drawing.Color.
        /// </summary>
        [DispId(-503)]
        uint BorderColor { get; set; }
        [DispId(-505)]
        int BorderWidth { get; set; }
        [DispId(-510)]
        uint FillColor { get; set; }
        [DispId(-511)]
        int FillStyle { get; set; }
        [DispId(-514)]
        bool Enabled { get; set; }
        [DispId(-517)]
        string Text { get; set; }
        [DispId(-519)]
        bool BorderVisible { get; set; }
        [DispId(1)]
        string SensorName { get; set; }
        [DispId(2)]
        short SensorStatus { get; }
        void Close();
        object GetMatchTemplate();
        int EndCapture();
        int StartCapture();
        int ForceAutoCalibrate();
        string GetSensorName(int sequence);
        int GetSensorCount();
        void SelectSensor(string sensorName, ref int retVal);
        int Open();
        object GetRawImage();
        object GetBmpImage();
    }

    /// <summary>
    /// The control's event source; its IID is the one _IATSensorEvents_EventProvider.Init looks up.
    /// </summary>
    [ComImport]
    [Guid("6682E773-04D8-47F1-B2EF-F723E0DF159A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IATSensorEvents
    {
        void OnDataReady(int status, object rawImage, object bmpImage, object matchTemplate);
        void OnStatusChange(int status);
    }

    public delegate void _IATSensorEvents_OnDataReadyEventHandler(int status, object rawImage, object bmpImage, object matchTemplate);

    public delegate void _IATSensorEvents_OnStatusChangeEventHandler(int status);

    /// <summary>
    /// Managed view of the control's events; _IATSensorEvents_EventProvider implements it, one
    /// connection-point sink per handler.
    /// </summary>
    [ComEventInterface(typeof(_IATSensorEvents), typeof(_IATSensorEvents_EventProvider))]
    public interface _IATSensorEvents_Event
    {
        void add_OnDataReady(_IATSensorEvents_OnDataReadyEventHandler handler);
        void remove_OnDataReady(_IATSensorEvents_OnDataReadyEventHandler handler);
        void add_OnStatusChange(_IATSensorEvents_OnStatusChangeEventHandler handler);
        void remove_OnStatusChange(_IATSensorEvents_OnStatusChangeEventHandler handler);
    }

    /// <summary>
    /// Sink advised on the connection point for one subscription; each event goes to its delegate
    /// and is dropped while that delegate is null.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IATSensorEvents_SinkHelper : _IATSensorEvents
    {
        public _IATSensorEvents_OnDataReadyEventHandler m_OnDataReadyDelegate;
        public _IATSensorEvents_OnStatusChangeEventHandler m_OnStatusChangeDelegate;
        public int m_dwCookie;

        internal _IATSensorEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnDataReadyDelegate = null;
            m_OnStatusChangeDelegate = null;
        }

        public void OnDataReady(int status, object rawImage, object bmpImage, object matchTemplate)
        {
            if (m_OnDataReadyDelegate != null)
            {
                m_OnDataReadyDelegate(status, rawImage, bmpImage, matchTemplate);
            }
        }

        public void OnStatusChange(int status)
        {
            if (m_OnStatusChangeDelegate != null)
            {
                m_OnStatusChangeDelegate(status);
            }
        }
    }
}
