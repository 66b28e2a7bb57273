using System;
using System.Linq;
using System.Xml.Linq;
using TordeNia;
using TordeNia.Models;
using Xunit;

namespace Tests
{
    // Discovering cameras, and a video clip on one of them.
    public class DiscoveryTests
    {
        private readonly VideoServerStandIn.VideoServer _server = Plugin.Server();

        [Fact]
        public void DiscoveryListsEachCameraWithItsConfigurationAndPtzFlag()
        {
            ServerModel server = ServerModel.Parse(Plugin.ServerConfig().Root);
            XDocument nodes = new SalientApiWrapper().DiscoverDescendents(server);

            Assert.True(server.IsConnected);
            Assert.Equal("addnodes", nodes.Root.Name);
            XElement[] cameras = nodes.Root.Element("node").Element("children").Elements("node").ToArray();
            Assert.Equal(new[] { "Entrance", "Parking", "Lobby" }, cameras.Select(c => c.Element("name").Value));
            CameraModel parking = CameraModel.Parse(cameras[1].Element("configuration").Element("camera"));
            // Logical ids are one-based: Parking, second in the list, has id 2.
            Assert.Equal(2u, parking.LogicalId);
            Assert.True(parking.IsPtzEnabled);
            // The camera configuration embeds its server, so each camera node carries what it
            // needs to connect.
            Assert.Equal("localhost", parking.Server.HostOrIP);
            Assert.False(CameraModel.Parse(cameras[0].Element("configuration").Element("camera")).IsPtzEnabled);
            // The client controls that discovery connects are released.
            Assert.Equal(0, _server.ClientConnections);
        }

        [Fact]
        public void DiscoveryListsMoreThanAHundredCameras()
        {
            string data = System.IO.Path.GetTempFileName();
            new XElement("videoserver", new XAttribute("host", "localhost"),
                new XElement("user", new XAttribute("name", "admin"), new XAttribute("password", "admin")),
                Enumerable.Range(1, 101).Select(n => new XElement("camera", new XAttribute("name", "Camera " + n), new XAttribute("ptz", false)))).Save(data);
            VideoServerStandIn.VideoServer.Register(data);
            // Deleting the file straight after Register relies on Register having read it already.
            System.IO.File.Delete(data);

            XDocument nodes = new SalientApiWrapper().DiscoverDescendents(ServerModel.Parse(Plugin.ServerConfig().Root));
            Assert.Equal(101, nodes.Root.Element("node").Element("children").Elements("node").Count());
        }

        [Fact]
        public void RefusedLoginDiscoversNoChildren()
        {
            ServerModel server = ServerModel.Parse(Plugin.ServerConfig("wrong").Root);
            XDocument nodes = new SalientApiWrapper().DiscoverDescendents(server);
            // With the login refused the server node is still returned, but with no children
            // element at all rather than an empty one.
            Assert.Null(nodes.Root.Element("node").Element("children"));
        }

        [Fact]
        public void ClipHoldsTheAlarmForPostRecordTimeSeconds()
        {
            CameraModel camera = CameraModel.Parse(Plugin.CameraConfig(3).Root);
            camera.PostRecordTime = 1;
            new SalientApiWrapper().CreateVideoClip(camera);

            var lobby = _server.Cameras[2];
            Assert.False(lobby.AlarmOn);
            TimeSpan held = lobby.AlarmStopped.Value - lobby.AlarmStarted.Value;
            // One second of post-record time; the upper bound of 3000 ms leaves room for
            // scheduling delay around the hold.
            Assert.InRange(held.TotalMilliseconds, 1000, 3000);

            // Discovery writes no post-record time (-1): the clip fails, and the alarm goes off.
            camera.PostRecordTime = -1;
            Assert.ThrowsAny<ArgumentException>(() => new SalientApiWrapper().CreateVideoClip(camera));
            Assert.False(lobby.AlarmOn);
        }
    }
}
