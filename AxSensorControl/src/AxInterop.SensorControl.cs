/*
 * Wraps a COM ActiveX sensor control in a Windows Forms AxHost so a form can host it and use it
 * like a .NET control. AxHost creates the underlying COM object. AttachInterfaces then casts it to
 * IATSensor and stores it in ocx, and CreateSink connects an event sink to the control's
 * _IATSensorEvents connection point, so it needs ocx to be set first. Each public property and
 * method other than Enabled and Text forwards to ocx and throws InvalidActiveXStateException while
 * ocx is null; Enabled and Text fall back to the base Control values instead. Sensor events reach
 * .NET subscribers through the two internal Raise methods, which invoke the delegates kept by the
 * event accessors and carry their data in the two event argument classes.
 */
namespace AxSensorControl
{


    /// <summary>
    /// The class id tells AxHost which COM class to create and matches the string given to the base
    /// constructor. DefaultEvent makes OnStatusChange the event the designer wires up by default.
    /// </summary>
    [System.Windows.Forms.AxHost.ClsidAttribute("{7b2a8082-e2d6-4f3e-9a16-0acf11897662}")]
    [System.ComponentModel.DefaultEventAttribute("OnStatusChange")]
    [System.ComponentModel.DesignTimeVisibleAttribute(true)]
    public class AxCATSensor : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// Stays null until AttachInterfaces succeeds, and every guarded member checks it before
        /// forwarding a call.
        /// </summary>
        private SensorControl.IATSensor ocx;

        /// <summary>
        /// The sink object registered with the control's connection point; it is built with a
        /// reference to this wrapper.
        /// </summary>
        private AxCATSensorEventMulticaster eventMulticaster;

        /// <summary>
        /// Holds the connection made in CreateSink so that DetachSink can end it; it stays null if
        /// CreateSink fails before the connection is made.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// Backing delegates for the two events: the add and remove accessors combine handlers into
        /// them, and the Raise methods invoke them.
        /// </summary>
        private _IATSensorEvents_OnDataReadyEventHandler onDataReady;

        private _IATSensorEvents_OnStatusChangeEventHandler onStatusChange;

        /// <summary>
        /// Passes the same class id as the Clsid attribute, here without braces, which AxHost uses
        /// to create the COM object.
        /// </summary>
        public AxCATSensor() : 
                base("7b2a8082-e2d6-4f3e-9a16-0acf11897662")
        {
        }

        /// <summary>
        /// Negative dispatch ids lie in the range OLE reserves for standard stock properties.
        /// Hidden serialization keeps the designer from writing this value into form code, because
        /// the value is held by the control itself.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-503)]
        [System.ComponentModel.BindableAttribute(System.ComponentModel.BindableSupport.Yes)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("System.UInt32")]
        public virtual System.Drawing.Color BorderColor
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // The control stores colors as a 32-bit unsigned OLE color, as the ComAliasName
                // marks, so reads convert it to a Color and writes convert back with
                // GetOleColorFromColor.
                return System.Windows.Forms.AxHost.GetColorFromOleColor(this.ocx.BorderColor);
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.BorderColor = System.Windows.Forms.AxHost.GetOleColorFromColor(value);

            }
        }

        [System.Runtime.InteropServices.DispIdAttribute(-505)]
        [System.ComponentModel.BindableAttribute(System.ComponentModel.BindableSupport.Yes)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual int BorderWidth
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderWidth", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // Returned unchanged from the control; no range is checked here.
                return this.ocx.BorderWidth;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderWidth", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.BorderWidth = value;
            }
        }

        [System.Runtime.InteropServices.DispIdAttribute(-510)]
        [System.ComponentModel.BindableAttribute(System.ComponentModel.BindableSupport.Yes)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("System.UInt32")]
        public virtual System.Drawing.Color FillColor
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FillColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return System.Windows.Forms.AxHost.GetColorFromOleColor(this.ocx.FillColor);
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FillColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.FillColor = System.Windows.Forms.AxHost.GetOleColorFromColor(value);

            }
        }

        [System.Runtime.InteropServices.DispIdAttribute(-511)]
        [System.ComponentModel.BindableAttribute(System.ComponentModel.BindableSupport.Yes)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual int FillStyle
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FillStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // The meaning of each integer style is set by the control, and this wrapper passes
                // values through unchanged.
                return this.ocx.FillStyle;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FillStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.FillStyle = value;
            }
        }

        [System.Runtime.InteropServices.DispIdAttribute(-514)]
        [System.ComponentModel.BindableAttribute(System.ComponentModel.BindableSupport.Yes)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(true)]
        public override bool Enabled
        {
            get
            {
                // Reads from the control only after AxHost's PropsValid reports that its
                // properties are available. Before that, or with no control, the value held by
                // base Control is returned, so reading Enabled never throws.
                if (((this.ocx != null)
                            && this.PropsValid()))
                {
                    return this.ocx.Enabled;
                }
                return base.Enabled;
            }
            set
            {
                // Setting base first keeps the .NET state current even before the control exists,
                // and the value is also pushed to the control once ocx is set. A value set while
                // ocx is null is held only by base.
                base.Enabled = value;
                if ((this.ocx != null))
                {
                    this.ocx.Enabled = value;
                }
            }
        }

        [System.Runtime.InteropServices.DispIdAttribute(-517)]
        [System.ComponentModel.BindableAttribute(System.ComponentModel.BindableSupport.Yes)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(true)]
        public override string Text
        {
            get
            {
                // Same fallback as Enabled: without a ready control the base Control text is
                // returned instead of throwing.
                if (((this.ocx != null)
                            && this.PropsValid()))
                {
                    return this.ocx.Text;
                }
                return base.Text;
            }
            set
            {
                // Updates base first, then forwards to the control only if it exists.
                base.Text = value;
                if ((this.ocx != null))
                {
                    this.ocx.Text = value;
                }
            }
        }

        [System.Runtime.InteropServices.DispIdAttribute(-519)]
        [System.ComponentModel.BindableAttribute(System.ComponentModel.BindableSupport.Yes)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool BorderVisible
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderVisible", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.BorderVisible;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderVisible", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.BorderVisible = value;
            }
        }

        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual string SensorName
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SensorName", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SensorName;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SensorName", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.SensorName = value;
            }
        }

        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual short SensorStatus
        {
            // Read-only: there is no setter, and the status value comes straight from the control.
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SensorStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SensorStatus;
            }
        }

        public event _IATSensorEvents_OnDataReadyEventHandler OnDataReady
        {
            // Synchronized locks on this instance while a handler is added or removed, so
            // concurrent subscribers cannot lose a delegate during the combine.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.onDataReady += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.onDataReady -= value;
            }
        }

        public event _IATSensorEvents_OnStatusChangeEventHandler OnStatusChange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.onStatusChange += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.onStatusChange -= value;
            }
        }

        public virtual void Close()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Close", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Forwards straight to the control; this wrapper keeps no open or closed state of its
            // own.
            this.ocx.Close();
        }

        /// <summary>
        /// Returns an untyped object whose actual type is decided by the control, so callers must
        /// cast it.
        /// </summary>
        public virtual object GetMatchTemplate()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetMatchTemplate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetMatchTemplate();
        }

        public virtual int EndCapture()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("EndCapture", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The int result from the control is returned unchanged, and its meaning is defined by
            // the control.
            return this.ocx.EndCapture();
        }

        public virtual int StartCapture()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("StartCapture", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.StartCapture();
        }

        public virtual int ForceAutoCalibrate()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ForceAutoCalibrate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.ForceAutoCalibrate();
        }

        /// <summary>
        /// The sequence index is passed through without a range check here.
        /// </summary>
        public virtual string GetSensorName(int sequence)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSensorName", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetSensorName(sequence);
        }

        /// <summary>
        /// Returns the control's count unchanged.
        /// </summary>
        public virtual int GetSensorCount()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSensorCount", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetSensorCount();
        }

        /// <summary>
        /// The result comes back through retVal rather than a return value. Because it is a C# ref
        /// parameter, the caller must assign it before the call, and the wrapper passes it to the
        /// control as is.
        /// </summary>
        public virtual void SelectSensor(string sensorName, ref int retVal)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SelectSensor", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SelectSensor(sensorName, ref retVal);
        }

        public virtual int Open()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Open", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Open();
        }

        /// <summary>
        /// Like GetMatchTemplate and GetBmpImage, this returns a plain object the caller has to
        /// cast.
        /// </summary>
        public virtual object GetRawImage()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetRawImage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetRawImage();
        }

        public virtual object GetBmpImage()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetBmpImage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetBmpImage();
        }

        /// <summary>
        /// Builds the sink and subscribes it to _IATSensorEvents on ocx, so AttachInterfaces must
        /// already have set ocx. Any failure is caught, which leaves no connection: events then
        /// never fire, while properties and methods still work.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxCATSensorEventMulticaster(this);
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(SensorControl._IATSensorEvents));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Ends the event connection through the cookie. Any exception is swallowed, including the
        /// null reference raised when CreateSink never created a cookie.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                this.cookie.Disconnect();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// GetOcx returns the created COM object, which is cast to IATSensor. If the cast throws,
        /// the exception is caught and ocx stays null, so every guarded member throws
        /// InvalidActiveXStateException.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                this.ocx = ((SensorControl.IATSensor)(this.GetOcx()));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The null check is needed because invoking a delegate with no subscribers would throw.
        /// The method is internal, so only code in this assembly can raise the event.
        /// </summary>
        internal void RaiseOnOnDataReady(object sender, _IATSensorEvents_OnDataReadyEvent e)
        {
            if ((this.onDataReady != null))
            {
                this.onDataReady(sender, e);
            }
        }

        /// <summary>
        /// Raises OnStatusChange on every subscribed handler, with the same null guard as
        /// RaiseOnOnDataReady.
        /// </summary>
        internal void RaiseOnOnStatusChange(object sender, _IATSensorEvents_OnStatusChangeEvent e)
        {
            if ((this.onStatusChange != null))
            {
                this.onStatusChange(sender, e);
            }
        }
    }

    /// <summary>
    /// Carries the data of one OnDataReady event in public fields. The three object fields are
    /// untyped, so handlers must cast them.
    /// </summary>
    public class _IATSensorEvents_OnDataReadyEvent
    {

        public int status;

        public object rawImage;

        public object bmpImage;

        public object matchTemplate;

        /// <summary>
        /// Copies each argument into the matching field without any checks, so any of the objects
        /// may be null.
        /// </summary>
        public _IATSensorEvents_OnDataReadyEvent(int status, object rawImage, object bmpImage, object matchTemplate)
        {
            this.status = status;
            this.rawImage = rawImage;
            this.bmpImage = bmpImage;
            this.matchTemplate = matchTemplate;
        }
    }

    /// <summary>
    /// Handler signature for OnDataReady: a sender plus the argument object above.
    /// </summary>
    public delegate void _IATSensorEvents_OnDataReadyEventHandler(object sender, _IATSensorEvents_OnDataReadyEvent e);

    /// <summary>
    /// Carries only the integer status of an OnStatusChange event.
    /// </summary>
    public class _IATSensorEvents_OnStatusChangeEvent
    {

        public int status;

        public _IATSensorEvents_OnStatusChangeEvent(int status)
        {
            this.status = status;
        }
    }

    /// <summary>
    /// Handler signature for OnStatusChange, which the DefaultEvent attribute names as the class's
    /// default event.
    /// </summary>
    public delegate void _IATSensorEvents_OnStatusChangeEventHandler(object sender, _IATSensorEvents_OnStatusChangeEvent e);
}
