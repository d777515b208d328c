/*
 * Declares managed wrappers for a COM component: creatable classes, the interfaces they implement,
 * an error-code enum, and an event sink. Constructing one of the ComImport classes activates the
 * COM object registered under its Guid. Each extern member then forwards to the matching member of
 * the COM interface, so no body here runs managed logic. Delegation and enumerator objects come
 * back as interface pointers wrapped for further calls, while the store manager exchanges only
 * strings keyed by id or UUID. The platform manager class names IPlatformManagerEvents as its
 * source interface, and the sink helper implements that interface and forwards OwnershipTaken to a
 * managed delegate.
 */
namespace TrustedPlatformManager
{
    /// <summary>
    /// ClassInterfaceType.None stops the runtime from generating a class interface, so COM reaches
    /// this object only through IPlatformManagerEvents. Because that interface is IDispatch-only,
    /// the notification arrives as an Invoke with DispId 1, which the runtime maps to
    /// OwnershipTaken.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class IPlatformManagerEvents_SinkHelper : TrustedPlatformManager.IPlatformManagerEvents
    {
        /// <summary>
        /// Handler called for each OwnershipTaken notification. There is one field, so assigning
        /// replaces any earlier handler unless the caller combines delegates before storing them.
        /// While it is null, notifications are dropped.
        /// </summary>
        public TrustedPlatformManager.IPlatformManagerEvents_OwnershipTakenEventHandler m_OwnershipTakenDelegate = null;

        /// <summary>
        /// Integer that starts at zero. It is public, so any code holding the sink can store a
        /// value here and read it back.
        /// </summary>
        public int m_dwCookie = 0;

        /// <summary>
        /// The handler runs synchronously on the thread that delivers the COM call. Any exception
        /// it throws propagates out of this method, and interop then reports it to the COM caller
        /// as a failure result.
        /// </summary>
        public void OwnershipTaken()
        {
            // With no handler attached, the notification is ignored and the method returns
            // normally, so the COM source sees the same success result as when a handler ran.
            if (m_OwnershipTakenDelegate != null)
            {
                // The delegate takes no arguments, so the notification carries no data. A handler
                // that needs details must get them elsewhere, such as from the platform manager's
                // Owned property.
                m_OwnershipTakenDelegate();
                return;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create sinks.
        /// </summary>
        internal IPlatformManagerEvents_SinkHelper()
        {
            // Repeats the values the field initializers already set, so a new sink starts with no
            // handler and a zero cookie.
            m_dwCookie = 0;
            m_OwnershipTakenDelegate = null;
        }
    }

    /// <summary>
    /// ComImport with a Guid means that new CDelegationClass() activates the COM class registered
    /// under that identifier. FCanCreate and FAggregatable record, in type-library terms, that the
    /// class can be created and supports aggregation.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("7DF4DA51-F7DC-44A7-AF9B-FDC91420DE0A")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FAggregatable | System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CDelegationClass : TrustedPlatformManager.IDelegation, TrustedPlatformManager.CDelegation
    {
        /// <summary>
        /// Declared as a get_ method rather than a property, so managed callers invoke
        /// get_Ordinal() directly. The result is unsigned 64-bit, the same type CreateDelegation
        /// takes for its ordinal. Its DispId and signature must match IDelegation's declaration,
        /// because the call is routed through that interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern System.UInt64 get_Ordinal();
    }

    /// <summary>
    /// The members mirror IDelegationCollection one for one, including DispIds and marshaling
    /// attributes. Any edit must be applied to both declarations together, or the class and the
    /// interface disagree about the COM signature.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("11EEC70B-7A6F-423C-B0A0-F8B2018DAF1B")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FAggregatable | System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CDelegationCollectionClass : TrustedPlatformManager.IDelegationCollection, TrustedPlatformManager.CDelegationCollection
    {
        /// <summary>
        /// The object argument is marshaled as a VARIANT. An int 0 therefore arrives as a VARIANT
        /// holding a 4-byte integer, and a string arrives as a BSTR variant. The COM object decides
        /// how that value selects an entry, and the result comes back as an interface wrapped for
        /// managed use.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1610743809)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern TrustedPlatformManager.CDelegation Item([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] System.Object v);

        /// <summary>
        /// Returns the enumerator as an interface pointer wrapped for managed use. Iteration then
        /// proceeds through Next and Reset on that returned object, not on the collection.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1610743810)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern TrustedPlatformManager.CDelegationEnum Enum();

        /// <summary>
        /// The UUID is passed as a BSTR, and a null string becomes a null BSTR. When nothing
        /// matches, the COM object decides the outcome: a failure HRESULT is raised as an
        /// exception, while a null interface pointer arrives as null.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1610743811)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern TrustedPlatformManager.CDelegation Find([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String UUID);

        /// <summary>
        /// The @ prefix lets the parameter use the C# keyword delegate as its name. The delegation
        /// is passed back to COM as an interface pointer, not by key.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743812)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Remove([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] TrustedPlatformManager.CDelegation @delegate);
    }

    /// <summary>
    /// DispIds 1 and 2 match IDelegationEnum. Late-bound callers use those numbers, while
    /// early-bound calls go through the interface's vtable.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("E89872B9-2872-4316-9089-8034E893BE1F")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FAggregatable | System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CDelegationEnumClass : TrustedPlatformManager.IDelegationEnum, TrustedPlatformManager.CDelegationEnum
    {
        /// <summary>
        /// Each call returns one delegation as an interface. The COM object decides how the end of
        /// the sequence is signaled, either a null pointer or a failure raised as COMException, so
        /// loops must handle whichever it uses.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern TrustedPlatformManager.CDelegation Next();

        /// <summary>
        /// The wrapper declares no fields, so the enumeration position is held by the COM object.
        /// After Reset, Next walks the sequence again from its start.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Reset();
    }

    /// <summary>
    /// Declarations here must keep the same order, DispIds and marshaling as IDelegationManager,
    /// since calls are dispatched through that interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("2B30C3FA-E4F8-4602-AA1E-D566EE719352")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FAggregatable | System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CDelegationManagerClass : TrustedPlatformManager.IDelegationManager, TrustedPlatformManager.CDelegationManager
    {
        /// <summary>
        /// The ordinal goes across as an unsigned 64-bit value, and the three strings go as BSTRs.
        /// Delegatee comes before Delegator here, whereas UploadDelegation takes Delegator first.
        /// Swapping arguments between the two calls therefore compiles but passes the names
        /// reversed. The new delegation comes back as an interface.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern TrustedPlatformManager.CDelegation CreateDelegation([System.Runtime.InteropServices.In] TrustedPlatformManager.ST_TYPE st, [System.Runtime.InteropServices.In] System.UInt64 ordinal, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String label, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Delegatee, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Delegator);

        /// <summary>
        /// This version takes the delegation object itself. The store manager's DeleteDelegation is
        /// a different method on a different interface and takes a UUID string instead.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] TrustedPlatformManager.CDelegation @delegate);

        /// <summary>
        /// Returns the collection as an interface. From there, Item, Find, Enum and Remove reach
        /// individual delegations.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern TrustedPlatformManager.CDelegationCollection GetDelegationCollection();

        /// <summary>
        /// An ordinary COM method declared by IDelegationManager with DispId 4. Calling it runs
        /// whatever the COM object does for it. It does not release the reference held by the
        /// runtime callable wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();

        /// <summary>
        /// The Int32 is the method's return value, separate from the HRESULT. A failure HRESULT is
        /// raised as an exception before any value is returned, so the integer only carries what a
        /// successful call reports.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern System.Int32 CheckTPMOwnerPassword();
    }

    /// <summary>
    /// All data to and from this manager crosses as BSTR strings. Outputs come back through out
    /// parameters rather than return values.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("44A2CF3A-22A1-4827-9383-7F741586BDF1")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FAggregatable | System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CDelegationStoreManagerClass : TrustedPlatformManager.IDelegationStoreManager, TrustedPlatformManager.CDelegationStoreManager
    {
        /// <summary>
        /// The id goes in as a BSTR. The callee allocates the response BSTR, and the marshaler
        /// copies it into a managed string and frees the native one, so callers never handle BSTR
        /// memory.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DownloadDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String id, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String response);

        /// <summary>
        /// The argument order is Delegator, Delegatee, then inUUID. All three are input-only BSTRs.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UploadDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Delegator, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Delegatee, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String inUUID);

        /// <summary>
        /// max is a signed 32-bit value, and the COM object decides how zero or negative values are
        /// treated. Results arrive as a single response string rather than as a collection object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void QueryDelegations([System.Runtime.InteropServices.In] System.Int32 max, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String response);

        /// <summary>
        /// Removes by UUID string rather than by object. A failure is raised as an exception whose
        /// code is the HRESULT the COM object returned.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String UUID);

        /// <summary>
        /// The enum argument crosses as its underlying int value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Dummy([System.Runtime.InteropServices.In] TrustedPlatformManager.DELEGATION_STORE_ERRORS error);

        /// <summary>
        /// The location is marshaled as a BSTR, and any check on it happens inside the COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CreateDelegationStore([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String location);

        /// <summary>
        /// Returns three strings through out parameters, each a BSTR the marshaler converts and
        /// frees. If the call fails, the exception prevents the caller from reading any of the
        /// three.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FindDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String id, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String Delegatee, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String Delegator, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String storageTime);
    }

    /// <summary>
    /// ComSourceInterfaces names IPlatformManagerEvents as the outgoing interface. The string is a
    /// list separated by null characters and ended by a double null. Unlike the other classes, this
    /// one is flagged FCanCreate only, without FAggregatable.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("9ED7A942-19F2-4B4E-A591-5F76FE2DBCD4")]
    [System.Runtime.InteropServices.ComSourceInterfaces("TrustedPlatformManager.IPlatformManagerEvents\0\0")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CPlatformManagerClass : TrustedPlatformManager.IPlatformManager, TrustedPlatformManager.CPlatformManager, TrustedPlatformManager.IPlatformManagerEvents_Event
    {
        /// <summary>
        /// Read-only. Each read forwards to the COM object, so the value is fetched fresh rather
        /// than cached in the wrapper.
        /// </summary>
        public virtual extern bool Enabled { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// Read-only and fetched from the COM object on each access, like Enabled.
        /// </summary>
        public virtual extern bool Owned { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// Declared extern, so adding or removing a handler runs no managed body here. The runtime
        /// routes subscription to the COM event interface, and notifications reach handlers of the
        /// OwnershipTaken delegate type.
        /// </summary>
        public virtual extern event TrustedPlatformManager.IPlatformManagerEvents_OwnershipTakenEventHandler OwnershipTaken;

        /// <summary>
        /// Returns nothing; a failure from the COM object is raised as an exception.
        /// CPlatformManagerExClass offers TakeTpmOwnership, which returns an Int32 instead.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void TakeOwnership();

        /// <summary>
        /// Void like TakeOwnership, so success is signaled only by returning without an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ChangeOwnership();

        /// <summary>
        /// The argument crosses as the underlying value of PLATFORM_MANAGER_ERRORS.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Dummy([System.Runtime.InteropServices.In] TrustedPlatformManager.PLATFORM_MANAGER_ERRORS Dummy);

        /// <summary>
        /// Uses DispId 13, which late-bound callers must use to reach it. Failures are raised as
        /// exceptions.
        /// </summary>
        [System.Runtime.InteropServices.DispId(13)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClearOwnership();
    }

    /// <summary>
    /// Members must match IPlatformManagerEx in order, DispIds and marshaling.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("03F81CBA-B1F4-436D-938F-40589EE00A2A")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FAggregatable | System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CPlatformManagerExClass : TrustedPlatformManager.IPlatformManagerEx, TrustedPlatformManager.CPlatformManagerEx
    {
        /// <summary>
        /// The Int32 is the call's return value, delivered only when the HRESULT signals success.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern System.Int32 TakeTpmOwnership();

        /// <summary>
        /// Returns an Int32 in the same way as TakeTpmOwnership.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern System.Int32 ChangeTpmOwnership();

        /// <summary>
        /// Returns an Int32 in the same way as TakeTpmOwnership.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern System.Int32 ClearTpmOwnership();

        /// <summary>
        /// The password string is marshaled as a BSTR, so a copy of it is made in native memory for
        /// the call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void TakeTpmOwnershipEx([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String pwd);

        /// <summary>
        /// The old password comes first and the new one second. Both are passed as BSTRs, and
        /// swapping them compiles without complaint.
        /// </summary>
        [System.Runtime.InteropServices.DispId(13)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ChangeTpmOwnershipEx([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String old_pwd, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String new_pwd);
    }

    /// <summary>
    /// Backed by int, so the values match a 32-bit HRESULT bit for bit.
    /// </summary>
    public enum DELEGATION_STORE_ERRORS : int
    {
        /// <summary>
        /// The hex literals exceed int.MaxValue, so unchecked casts reinterpret them as negative
        /// ints. If the COM object fails a call with one of these codes, the resulting
        /// COMException.ErrorCode compares equal to the member: for example,
        /// (int)DELEGATION_STORE_ERROR_INV_UUID equals unchecked((int)0x80040803).
        /// </summary>
        DELEGATION_STORE_ERROR_NO_DELEGATION_STORE = unchecked((int)0x80040800),
        DELEGATION_STORE_ERROR_GENERIC_ERROR = unchecked((int)0x80040801),
        DELEGATION_STORE_ERROR_INVALID_STORE_LOCATION = unchecked((int)0x80040802),
        DELEGATION_STORE_ERROR_INV_UUID = unchecked((int)0x80040803),
    }

    /// <summary>
    /// FDual marks the interface as callable both through its vtable and through IDispatch. Because
    /// this is a ComImport interface, the declaration order of members defines the vtable slots, so
    /// reordering or inserting members breaks early-bound calls.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("A15D092D-A6A1-4831-9C3F-195BF3C8424E")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    public interface IDelegation
    {
        /// <summary>
        /// Must match the declaration in CDelegationClass, which forwards to this slot.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        System.UInt64 get_Ordinal();
    }

    /// <summary>
    /// Member order fixes the vtable layout, and the DispIds serve late-bound callers.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("455A0075-D348-43B5-9162-6B52DBC18EA6")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    public interface IDelegationCollection
    {
        /// <summary>
        /// The VARIANT argument accepts any value the caller boxes, and the COM object decides what
        /// it selects.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1610743809)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        TrustedPlatformManager.CDelegation Item([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] System.Object v);

        /// <summary>
        /// Returns an enumerator interface that is used through Next and Reset.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1610743810)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        TrustedPlatformManager.CDelegationEnum Enum();

        /// <summary>
        /// A null UUID string is marshaled as a null BSTR.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1610743811)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        TrustedPlatformManager.CDelegation Find([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String UUID);

        /// <summary>
        /// Passes the delegation back as an interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743812)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Remove([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] TrustedPlatformManager.CDelegation @delegate);
    }

    /// <summary>
    /// Two members, so the vtable after the inherited slots holds Next and then Reset in that
    /// order.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("DC99999A-97E1-4595-827C-BC3768C9BFE5")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    public interface IDelegationEnum
    {
        /// <summary>
        /// The end-of-sequence behavior is determined by the COM object.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        TrustedPlatformManager.CDelegation Next();

        /// <summary>
        /// Restarts the enumeration held inside the COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Reset();
    }

    /// <summary>
    /// Member order here defines the vtable that CDelegationManagerClass dispatches through.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("28987FA5-408B-412C-9C36-7A8836F729A8")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    public interface IDelegationManager
    {
        /// <summary>
        /// Takes Delegatee before Delegator, the reverse of UploadDelegation.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        TrustedPlatformManager.CDelegation CreateDelegation([System.Runtime.InteropServices.In] TrustedPlatformManager.ST_TYPE st, [System.Runtime.InteropServices.In] System.UInt64 ordinal, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String label, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Delegatee, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Delegator);

        /// <summary>
        /// Takes an interface pointer, not a UUID string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] TrustedPlatformManager.CDelegation @delegate);

        /// <summary>
        /// Returns the collection that gives access to the individual delegations.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        TrustedPlatformManager.CDelegationCollection GetDelegationCollection();

        /// <summary>
        /// A COM method, unrelated to the runtime's release of the wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Dispose();

        /// <summary>
        /// The Int32 result is separate from the HRESULT that signals failure.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        System.Int32 CheckTPMOwnerPassword();
    }

    /// <summary>
    /// Every string parameter is a BSTR, and every output is an out parameter, so the return values
    /// stay void.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("DD3B5581-25DB-42C5-8B8B-E3B448D07EB7")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    public interface IDelegationStoreManager
    {
        /// <summary>
        /// The caller must supply an out variable, which receives a managed copy of the callee's
        /// BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DownloadDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String id, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String response);

        /// <summary>
        /// Input-only strings passed in the order Delegator, Delegatee, inUUID.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UploadDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Delegator, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Delegatee, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String inUUID);

        /// <summary>
        /// The response string carries all results of the query.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void QueryDelegations([System.Runtime.InteropServices.In] System.Int32 max, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String response);

        /// <summary>
        /// Takes a UUID string; compare IDelegationManager.DeleteDelegation, which takes an object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String UUID);

        /// <summary>
        /// The enum crosses as its int value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Dummy([System.Runtime.InteropServices.In] TrustedPlatformManager.DELEGATION_STORE_ERRORS error);

        /// <summary>
        /// The location string is validated, if at all, by the COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CreateDelegationStore([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String location);

        /// <summary>
        /// Three out strings are filled only when the call succeeds.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FindDelegation([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String id, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String Delegatee, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String Delegator, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out System.String storageTime);
    }

    /// <summary>
    /// Dual interface whose member order sets the vtable used by CPlatformManagerClass.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("FC1DDEDF-D327-4ABB-A318-2198B6D2F734")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    public interface IPlatformManager
    {
        /// <summary>
        /// Get-only, so managed code cannot set it through this interface.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Get-only, like Enabled.
        /// </summary>
        bool Owned { get; }

        /// <summary>
        /// Reports failure only by exception, since the return type is void.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TakeOwnership();

        /// <summary>
        /// Void, with failures raised as exceptions.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ChangeOwnership();

        /// <summary>
        /// The parameter's type is PLATFORM_MANAGER_ERRORS, passed by value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Dummy([System.Runtime.InteropServices.In] TrustedPlatformManager.PLATFORM_MANAGER_ERRORS Dummy);

        /// <summary>
        /// DispId 13 identifies this member for late-bound callers.
        /// </summary>
        [System.Runtime.InteropServices.DispId(13)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearOwnership();
    }

    /// <summary>
    /// InterfaceIsIDispatch means the source calls these members only through IDispatch::Invoke,
    /// matched by DispId rather than by vtable slot. The sink helper implements this interface to
    /// receive them.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("CD594562-3AEB-4DB6-A227-FB70BFDD35B1")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IPlatformManagerEvents
    {
        /// <summary>
        /// DispId 1 is how an incoming Invoke finds this method, so it must stay unchanged for
        /// notifications to reach the sink.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OwnershipTaken();
    }

    /// <summary>
    /// The delegate is hidden from COM. It is the managed signature
    /// the sink invokes, taking no arguments and returning nothing.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void IPlatformManagerEvents_OwnershipTakenEventHandler();
}
