/*
 * Checks the COM interop layer for the fingerprint sensor and for the migration and platform
 * manager events. SensorControlTests push events into the ActiveX wrapper's sink and check two
 * things: handlers receive them with the wrapper as sender, and members throw while no control is
 * attached. TestConnectionPoint and TestContainer take the place of the connection-point plumbing.
 * The container records every interface lookup and hands out a new COM-created point each time,
 * and all points write into one static Sinks table keyed by cookie. EventProviderTests create the
 * event providers by name, then fire events into whatever is advised and watch sinks come and go
 * in that table.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AxSensorControl;
using SensorControl;
using Xunit;

#pragma warning disable 618 // UCOMIConnectionPoint is what the providers take

namespace Security.Tests
{
    public class SensorControlTests
    {
        [Fact]
        public void EventsFromTheSinkReachHandlersOnTheWrapperWithTheWrapperAsSender()
        {
            // The wrapper is never hosted, so only the multicaster and the event plumbing run
            // here.
            AxCATSensor sensor = new AxCATSensor();
            List<object> senders = new List<object>();
            int status = 0;
            object template = null;
            sensor.OnStatusChange += (sender, e) => { senders.Add(sender); status = e.status; };
            sensor.OnDataReady += (sender, e) => { senders.Add(sender); template = e.matchTemplate; };
            // The multicaster acts as the COM sink: calling its methods raises the matching events
            // on the wrapper it was built with.
            AxCATSensorEventMulticaster sink = new AxCATSensorEventMulticaster(sensor);
            byte[] data = { 1, 2, 3 };

            sink.OnStatusChange(7);
            // Only the last argument of OnDataReady is checked; it must arrive as the very same
            // array instance in matchTemplate.
            sink.OnDataReady(0, null, null, data);

            Assert.Equal(7, status);
            Assert.Same(data, template);
            Assert.Equal(new object[] { sensor, sensor }, senders);
        }

        [Fact]
        public void MembersThrowWhileNoControlIsAttached()
        {
            AxCATSensor sensor = new AxCATSensor();
            // No ActiveX control was created, so both a method call and a property read throw
            // InvalidActiveXStateException.
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => sensor.Open());
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => sensor.SensorName);
        }
    }

    /// <summary>
    /// The connection point that the test's container hands out, created through COM so that the
    /// provider can release it as it releases the sensor's.
    /// </summary>
    [ComVisible(true), Guid("3E8D5A7C-0B1F-4C6E-9A2D-7F4B1C3E5D60"), ClassInterface(ClassInterfaceType.None)]
    public class TestConnectionPoint : UCOMIConnectionPoint
    {
        /// <summary>
        /// Static so that every COM-created point writes into one table the tests can read; it
        /// outlives each test, which is why the tests clear it first.
        /// </summary>
        public static readonly Dictionary<int, object> Sinks = new Dictionary<int, object>();
        /// <summary>
        /// Cookie counter shared by all points. Pre-increment makes the first cookie 1, and a
        /// cookie is not handed out twice within a process, so a stale Unadvise cannot remove a
        /// newer sink.
        /// </summary>
        private static int cookies;

        /// <summary>
        /// Stores the sink under a new cookie and returns that cookie through the out parameter in
        /// a single expression.
        /// </summary>
        public void Advise(object pUnkSink, out int pdwCookie)
        {
            Sinks[pdwCookie = ++cookies] = pUnkSink;
        }

        /// <summary>
        /// Dictionary.Remove returns false for an unknown cookie rather than throwing, so
        /// unadvising twice is harmless.
        /// </summary>
        public void Unadvise(int dwCookie)
        {
            Sinks.Remove(dwCookie);
        }

        /// <summary>
        /// The providers must not need these members; throwing NotSupportedException makes any use
        /// of them fail the test.
        /// </summary>
        public void GetConnectionInterface(out Guid pIID) { throw new NotSupportedException(); }
        public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC) { throw new NotSupportedException(); }
        public void EnumConnections(out UCOMIEnumConnections ppEnum) { throw new NotSupportedException(); }
    }

    public class TestContainer : UCOMIConnectionPointContainer
    {
        /// <summary>
        /// Every riid passed to FindConnectionPoint, in order; its count shows how often a provider
        /// looked its point up again.
        /// </summary>
        public readonly List<Guid> Lookups = new List<Guid>();
        public UCOMIConnectionPoint Last;

        public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
        {
            Lookups.Add(riid);
            // Each lookup creates a new point, so a provider that looks up again after a release
            // gets a fresh object; Last holds the most recent one.
            ppCP = Last = (UCOMIConnectionPoint)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(TestConnectionPoint).GUID));
        }

        public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
    }

    public class EventProviderTests
    {
        /// <summary>
        /// Creates a provider by its full type name from the assembly that holds inAssembly,
        /// passing the container to the provider's constructor.
        /// </summary>
        private static T Provider<T>(Type inAssembly, string name, TestContainer container)
        {
            return (T)Activator.CreateInstance(inAssembly.Assembly.GetType(name), container);
        }

        /// <summary>
        /// Raises OnStatusChange on every advised sink. It iterates a copy, so a handler may advise
        /// or unadvise without breaking the enumeration.
        /// </summary>
        private static void Fire(int status)
        {
            foreach (object sink in new List<object>(TestConnectionPoint.Sinks.Values))
                ((_IATSensorEvents)sink).OnStatusChange(status);
        }

        [Fact]
        public void SensorProviderKeepsOneSinkPerHandlerAndReleasesTheConnectionWithTheLast()
        {
            TestConnectionPoint.Sinks.Clear();
            TestContainer container = new TestContainer();
            _IATSensorEvents_Event events = Provider<_IATSensorEvents_Event>(typeof(_IATSensorEvents_Event), "SensorControl._IATSensorEvents_EventProvider", container);
            int calls = 0;
            SensorControl._IATSensorEvents_OnStatusChangeEventHandler handler = status => calls += status;
            // Removing handlers before any add must not fail or look up a point; the single entry
            // in Lookups later confirms that no lookup happened.
            events.remove_OnStatusChange(handler);
            events.remove_OnDataReady((status, raw, bmp, template) => { });

            // The same handler added twice gets its own sink each time, so Fire(1) adds 1 twice,
            // giving 2, and still only one lookup is made.
            events.add_OnStatusChange(handler);
            events.add_OnStatusChange(handler);
            Fire(1);
            Assert.Equal(2, calls);
            Assert.Equal(new[] { typeof(_IATSensorEvents).GUID }, container.Lookups);

            // Removing a delegate that was never added changes nothing; removing handler once
            // leaves one sink, so Fire(1) raises calls from 2 to 3.
            events.remove_OnStatusChange(status => { });
            events.remove_OnStatusChange(handler);
            Fire(1);
            Assert.Equal(3, calls);

            // The last remove releases the connection point (calling a released one would end the
            // process under Mono), so the next add looks it up again.
            events.remove_OnStatusChange(handler);
            Assert.Empty(TestConnectionPoint.Sinks);

            events.add_OnDataReady((status, raw, bmp, template) => { });
            // A second lookup follows the release: Lookups reaches 2 and one sink is advised for
            // the new handler.
            Assert.Equal(2, container.Lookups.Count);
            Assert.Single(TestConnectionPoint.Sinks);

            // Disposing unadvises what is still subscribed; an add after it looks the point up again.
            ((IDisposable)events).Dispose();
            Assert.Empty(TestConnectionPoint.Sinks);
            events.add_OnStatusChange(handler);
            // Three lookups in all: the first add, the add after the last remove, and the add
            // after Dispose.
            Assert.Equal(3, container.Lookups.Count);
        }

        [Fact]
        public void MigrationAndPlatformProvidersAdviseAndUnadviseTheirSinks()
        {
            TestConnectionPoint.Sinks.Clear();
            TestContainer container = new TestContainer();
            // Each provider gets its own container and only the migration container's lookups are
            // checked, but both providers advise into the shared static Sinks.
            var migration = Provider<MigrationManager.IMigrationManagerEvents_Event>(typeof(MigrationManager.CManager), "MigrationManager.IMigrationManagerEvents_EventProvider", container);
            var platform = Provider<TrustedPlatformManager.IPlatformManagerEvents_Event>(typeof(TrustedPlatformManager.CPlatformManager), "TrustedPlatformManager.IPlatformManagerEvents_EventProvider", new TestContainer());
            string generated = null;
            bool taken = false;
            MigrationManager.IMigrationManagerEvents_KeyGeneratedEventHandler keyHandler = uuid => generated = uuid;
            TrustedPlatformManager.IPlatformManagerEvents_OwnershipTakenEventHandler ownerHandler = () => taken = true;
            // As with the sensor provider, removing before any add must be harmless.
            migration.IMigrationManagerEvents_KeyGeneratedEvent -= keyHandler;
            platform.OwnershipTaken -= ownerHandler;

            migration.IMigrationManagerEvents_KeyGeneratedEvent += keyHandler;
            platform.OwnershipTaken += ownerHandler;
            // Sinks of both providers share one table, so each sink is offered both calls and the
            // as-casts pick the interface it actually implements.
            foreach (object sink in TestConnectionPoint.Sinks.Values)
            {
                (sink as MigrationManager.IMigrationManagerEvents)?.KeyGenerated("key-1");
                (sink as TrustedPlatformManager.IPlatformManagerEvents)?.OwnershipTaken();
            }
            Assert.Equal("key-1", generated);
            Assert.True(taken);
            Assert.Equal(typeof(MigrationManager.IMigrationManagerEvents).GUID, container.Lookups[0]);

            migration.IMigrationManagerEvents_KeyGeneratedEvent -= keyHandler;
            platform.OwnershipTaken -= ownerHandler;
            // Removing the only handler from each provider unadvises both sinks.
            Assert.Empty(TestConnectionPoint.Sinks);

            migration.IMigrationManagerEvents_KeyGeneratedEvent += keyHandler;
            platform.OwnershipTaken += ownerHandler;
            ((IDisposable)migration).Dispose();
            ((IDisposable)platform).Dispose();
            // Dispose after fresh adds also unadvises, leaving the table empty.
            Assert.Empty(TestConnectionPoint.Sinks);
        }

        [Fact]
        public void SinkHelpersOf003And006ForwardToTheirDelegates()
        {
            // The sink helpers are created through their non-public constructors (nonPublic true),
            // and their delegate fields are then set directly.
            var key = (MigrationManager.IMigrationManagerEvents_SinkHelper)Activator.CreateInstance(typeof(MigrationManager.IMigrationManagerEvents_SinkHelper), true);
            var owner = (TrustedPlatformManager.IPlatformManagerEvents_SinkHelper)Activator.CreateInstance(typeof(TrustedPlatformManager.IPlatformManagerEvents_SinkHelper), true);
            string uuid = null;
            int taken = 0;
            // A call made before any delegate is set must return without throwing.
            key.KeyGenerated("ignored while no delegate is set");
            key.m_KeyGeneratedDelegate = id => uuid = id;
            owner.m_OwnershipTakenDelegate = () => taken++;

            key.KeyGenerated("1234");
            owner.OwnershipTaken();

            // Each helper forwards exactly once to the delegate it holds, passing the argument
            // through unchanged.
            Assert.Equal("1234", uuid);
            Assert.Equal(1, taken);
        }
    }
}
