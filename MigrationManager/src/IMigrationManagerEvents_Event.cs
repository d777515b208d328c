/*
 * Exposes the manager's outgoing KeyGenerated callback as a .NET event. ComEventInterface pairs it
 * with the source interface and a provider type, and adding or removing handlers goes through that
 * provider.
 */
namespace MigrationManager {
    /// <summary>
    /// The two type arguments name the COM source interface and the provider that implements this
    /// event.
    /// </summary>
    [System.Runtime.InteropServices.ComEventInterface(typeof(IMigrationManagerEvents), typeof(IMigrationManagerEvents_EventProvider))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("F186383B-6D0A-4F5B-AC1D-8267A2444ADD")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IMigrationManagerEvents_Event {
        
        /// <summary>
        /// Handlers receive the key UUID string passed to KeyGenerated.
        /// </summary>
        event IMigrationManagerEvents_KeyGeneratedEventHandler IMigrationManagerEvents_KeyGeneratedEvent;
    }
}
