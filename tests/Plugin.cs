using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using TordeNia;
using TordeNia.Models;
using VideoServerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the host holds and does around the plug-in: the stand-in server, configurations from
    /// discovery, and a form with the picture box that video goes into.
    /// </summary>
    public static class Plugin
    {
        public static VideoServer Server()
        {
            return VideoServer.Register();
        }

        public static XDocument ServerConfig(string password = "admin")
        {
            return new ServerModel { HostOrIP = "localhost", UserName = "admin", Password = password }.ToXmlDocument();
        }

        /// <summary>The configuration of camera n as discovery writes it.</summary>
        public static XDocument CameraConfig(int n, string password = "admin")
        {
            ServerModel server = ServerModel.Parse(ServerConfig().Root);
            XElement camera = new SalientApiWrapper().DiscoverDescendents(server).Descendants("configuration").ElementAt(n - 1).Element(CameraModel.XML_ROOT);
            camera.Element(ServerModel.XML_ROOT).SetElementValue(ServerModel.XML_PASSWORD, password);
            return new XDocument(camera);
        }

        public static PictureBox PictureBox()
        {
            var form = new Form();
            var box = new PictureBox();
            form.Controls.Add(box);
            form.CreateControl();
            return box;
        }

        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
                Thread.Sleep(5);
            }
        }
    }
}
