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

        /// <summary>
        /// The host's UI thread: it owns the forms and pumps their messages, so that the plug-in's
        /// calls from other threads reach the picture box as in the host.
        /// </summary>
        private static readonly Control Ui = StartUi();

        private static Control StartUi()
        {
            Control ui = null;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                ui = new Control();
                ui.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return ui;
        }

        /// <summary>A picture box on a form of the UI thread, with its handle made.</summary>
        public static PictureBox PictureBox()
        {
            return (PictureBox)Ui.Invoke(new Func<PictureBox>(() =>
            {
                var form = new Form();
                var box = new PictureBox();
                form.Controls.Add(box);
                form.CreateControl();
                box.CreateControl();
                return box;
            }));
        }

        public static void Close(PictureBox box)
        {
            Ui.Invoke(new Action(() => box.FindForm().Dispose()));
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
