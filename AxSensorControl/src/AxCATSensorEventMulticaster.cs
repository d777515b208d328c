/*
 * Receives sensor callbacks through _IATSensorEvents and forwards each to the owning AxCATSensor,
 * packing the arguments into an event object.
 */
namespace AxSensorControl
{
    public class AxCATSensorEventMulticaster : SensorControl._IATSensorEvents
    {
        private AxCATSensor parent;

        public AxCATSensorEventMulticaster(AxCATSensor parent)
        {
            this.parent = parent;
        }

        public virtual void OnDataReady(int status, object rawImage, object bmpImage, object matchTemplate)
        {
            _IATSensorEvents_OnDataReadyEvent e = new _IATSensorEvents_OnDataReadyEvent(status, rawImage, bmpImage, matchTemplate);
            // The parent control, not this forwarder, is passed as the sender.
            this.parent.RaiseOnOnDataReady(this.parent, e);
        }

        public virtual void OnStatusChange(int status)
        {
            _IATSensorEvents_OnStatusChangeEvent e = new _IATSensorEvents_OnStatusChangeEvent(status);
            // Only the status code is carried; no image data accompanies this event.
            this.parent.RaiseOnOnStatusChange(this.parent, e);
        }
    }
}
