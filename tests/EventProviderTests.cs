using System;
using System.Collections.Generic;
using CVServerControlLib;
using VideoServerStandIn;
using Xunit;

namespace Tests
{
    // The real event provider and sink helper, created with the control as the .NET
    // runtime creates them on Windows.
    public class EventProviderTests : IDisposable
    {
        private readonly VideoServer _server = VideoServer.Register();
        private readonly ServerControl _control;
        private readonly _ICVServerEvents_EventProvider _provider;
        private readonly List<string> _lost = new List<string>();

        public EventProviderTests()
        {
            _control = new ServerControl(_server) { Server = "localhost", UserName = "admin", Password = "admin" };
            _provider = new _ICVServerEvents_EventProvider(_control);
        }

        // Run before the runtime ends: on Mono its finalizer could run after the connection
        // point's own.
        public void Dispose()
        {
            _provider.Dispose();
        }

        private void Lost(string serverIP, DateTime eventTime)
        {
            _lost.Add(serverIP);
        }

        private _ICVServerEvents_Event Events
        {
            get { return _provider; }
        }

        [Fact]
        public void AddedHandlerHearsTheDropAndRemovedOneNoLonger()
        {
            Events.OnConnectionLost += Lost;
            _control.Connect();
            _server.DropConnections();
            Assert.Equal(new[] { "localhost" }, _lost);

            Events.OnConnectionLost -= Lost;
            _control.Connect();
            _server.DropConnections();
            Assert.Single(_lost);
        }

        [Fact]
        public void EachHandlerHasItsSinkAndTheLastRemovalReleasesTheConnectionPoint()
        {
            _ICVServerEvents_OnAlarmEventHandler alarm = (start, ip, camera, time) => { };
            Events.OnConnectionLost += Lost;
            Events.OnAlarm += alarm;
            var first = _control.LastConnectionPoint;
            Assert.Equal(2, _control.SinkCount);

            // Removing an alarm handler matches only the alarm sink.
            Events.OnAlarm -= alarm;
            Events.OnAlarm -= alarm;
            Assert.Equal(1, _control.SinkCount);
            Events.OnConnectionLost -= Lost;
            Assert.Equal(0, _control.SinkCount);

            // The connection point was let go: the next add asks the control for a new one.
            Events.OnConnectionLost += Lost;
            Assert.NotSame(first, _control.LastConnectionPoint);
        }

        [Fact]
        public void DisposeUnadvisesWhatIsLeft()
        {
            Events.OnConnectionLost += Lost;
            Events.OnConnectionLost += Lost;
            _provider.Dispose();
            Assert.Equal(0, _control.SinkCount);
            _control.Connect();
            _server.DropConnections();
            Assert.Empty(_lost);
        }
    }
}
