// A short stand-in for the host program that loads the plug-in, which can't be had here. It reads
// commands from standard input, one a line, calls the plug-in's own classes as the host and its
// views would, and prints what comes back and what the stand-in server saw.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using TordeNia;
using TordeNia.Actions;
using TordeNia.Enums;
using TordeNia.Models;
using TordeNia.UI.ViewModels;
using VideoServerStandIn;

namespace Host
{
    /// <summary>
    /// Drives the plug-in's view models from a console loop; all state sits in static fields, so
    /// each command works on what earlier commands loaded.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Keys for the view model's indexer, which returns a field's error text or null.
        /// </summary>
        private static readonly string[] Fields = { "HostOrIP", "UserName", "Password" };
        /// <summary>
        /// Never shown; it only parents the picture boxes whose window handles the video controls
        /// draw into.
        /// </summary>
        private static readonly Form Form = new Form();
        private static VideoServer _server;
        private static XDocument _serverConfig;
        /// <summary>
        /// Filled by "discover" and replaced whole each time; "live N" and "clip N" index it from
        /// 1.
        /// </summary>
        private static List<XDocument> _cameras = new List<XDocument>();
        private static LiveVideoViewModel _live;
        private static ReplayVideoViewModel _replay;

        [STAThread]
        public static void Main()
        {
            _server = VideoServer.Register();
            Console.WriteLine("commands: validate FILE, server FILE, discover, live N, move REGION, stop, zoom MS, preset N,");
            Console.WriteLine("  offsets, replay N, r2x, r1x, pause, f1x, f2x, clip N SECONDS, action LOCAL-TIME, quit");
            string line;
            // Ends on end of input or a "quit" line; the view models still open are then disposed.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Splits at the first space only, so "clip 2 30" gives the command "clip" and the
                // argument "2 30"; an empty line gives the command "" and is reported unknown.
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                string argument = words.Length > 1 ? words[1] : string.Empty;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    if (!Run(words[0], argument))
                    {
                        Console.WriteLine("unknown command: " + words[0]);
                        continue;
                    }
                }
                catch (Exception e)
                {
                    // Catches parse errors and calls made before their prerequisite, such as
                    // "move" before "live" (a null _live); only the message's first line is
                    // printed.
                    Console.WriteLine("bad argument or state for " + words[0] + ": " + e.Message.Split('\n')[0]);
                    continue;
                }

                // Runs after every successful command and lists only cameras the server has
                // changed, so earlier moves, presets and alarms keep showing.
                foreach (StandInCamera c in _server.Cameras.Where(c => c.Pan != 0 || c.Tilt != 0 || c.ZoomStarted != null || c.Preset != null || c.AlarmStarted != null))
                {
                    // The zoom duration is null, and prints empty, until the camera has both a
                    // start and a stop time.
                    Console.WriteLine("  [server saw] {0}: pan {1} tilt {2} zoom {3}, last zoom {4} for {5:0} ms, preset {6}, alarm {7} (on {8:HH:mm:ss.fff}, off {9:HH:mm:ss.fff})",
                        c.Name, c.Pan, c.Tilt, c.Zoom, c.LastZoom, (c.ZoomStopped - c.ZoomStarted)?.TotalMilliseconds, c.Preset?.ToString() ?? "-",
                        c.AlarmOn ? "on" : "off", c.AlarmStarted, c.AlarmStopped);
                }
            }

            if (_replay != null) _replay.Dispose();
            if (_live != null) _live.Dispose();
        }

        private static bool Run(string command, string argument)
        {
            switch (command)
            {
                case "validate":
                    string message;
                    Console.WriteLine(ServerModel.Validate(XDocument.Load(argument).Root, out message) ? "valid" : "invalid: " + message);
                    return true;
                case "server":
                    LoadServer(argument);
                    return true;
                case "discover":
                    // Needs "server" first, since it reads the configuration that LoadServer kept.
                    XDocument nodes = new SalientApiWrapper().DiscoverDescendents(ServerModel.Parse(_serverConfig.Root));
                    Console.WriteLine(nodes);
                    // Each configuration element's camera child becomes its own document, as
                    // LiveVideoViewModel and CameraModel.Parse take it.
                    _cameras = nodes.Descendants("configuration").Select(c => new XDocument(c.Element(CameraModel.XML_ROOT))).ToList();
                    return true;
                case "live":
                    if (_live != null) _live.Dispose();
                    // "live 1" opens _cameras[0]; the previous live view model is disposed first.
                    _live = new LiveVideoViewModel(_cameras[int.Parse(argument) - 1]);
                    VideoControlViewModel video = _live.VideoControlViewModel;
                    video.PlayVideo(NewPictureBox());
                    Console.WriteLine("visible {0}, message '{1}', video {2}x{3}, PTZ {4}", video.IsVisible, video.ProgressMessage, video.VideoWidth, video.VideoHeight, video.IsPtzEnabled);
                    return true;
                case "move":
                    // The name must match a PtzHoverRegion member exactly; the sleep gives the
                    // command time to reach the camera before the server's state is printed.
                    _live.VideoControlViewModel.LiveVideoCommands.MoveCommand.Execute((PtzHoverRegion)Enum.Parse(typeof(PtzHoverRegion), argument));
                    Thread.Sleep(100);
                    return true;
                case "stop":
                    _live.VideoControlViewModel.LiveVideoCommands.StopMovingCommand.Execute(null);
                    Thread.Sleep(100);
                    return true;
                case "zoom":
                    int milliseconds = int.Parse(argument);
                    _live.VideoControlViewModel.LiveVideoCommands.ZoomCommand.Execute(milliseconds);
                    // Waits the zoom's length plus a margin: "zoom -500" sleeps 500 + 200 = 700
                    // ms, and "zoom 0" sleeps 20 + 200 = 220 ms.
                    Thread.Sleep(Math.Max(20, Math.Abs(milliseconds)) + 200);
                    return true;
                case "preset":
                    new GotoPresetViewModel(_live.VideoControlViewModel) { PresetNumber = int.Parse(argument) }.GotoPresetCommand.Execute(null);
                    return true;
                case "offsets":
                    int number = 0;
                    // Numbered from 1 to match the argument of "replay N".
                    _live.ReplayOffsets.ForEach(o => Console.WriteLine("{0}. {1} ({2} s)", ++number, o.Label, o.Offset));
                    return true;
                case "replay":
                    if (_replay != null) _replay.Dispose();
                    // Replay offsets come from the live view model, so "live" must come first.
                    _replay = new ReplayVideoViewModel(_live.ReplayOffsets[int.Parse(argument) - 1]);
                    _replay.VideoControlViewModel.PlayVideo(NewPictureBox());
                    CameraModel camera = _replay.VideoControlViewModel.CameraModel;
                    Console.WriteLine("replay of {0} from {1:HH:mm:ss} to {2:HH:mm:ss} (server time), visible {3}", camera.Name, camera.ReplayBeginTime, camera.ReplayEndTime, _replay.VideoControlViewModel.IsVisible);
                    PrintReplay();
                    return true;
                case "r2x":
                case "r1x":
                case "pause":
                case "f1x":
                case "f2x":
                    // Keyed by the command text, so all five speed commands share one path.
                    var commands = new Dictionary<string, System.Windows.Input.ICommand>
                    {
                        { "r2x", _replay.Reverse2XCommand }, { "r1x", _replay.Reverse1XCommand }, { "pause", _replay.PauseCommand },
                        { "f1x", _replay.Forward1XCommand }, { "f2x", _replay.Forward2XCommand }
                    };
                    commands[command].Execute(null);
                    PrintReplay();
                    return true;
                case "clip":
                    string[] clip = argument.Split(' ');
                    // "clip 2 30" parses the second discovered camera and sets 30 s of post-record
                    // time on the parsed model; a missing seconds word throws and is reported.
                    CameraModel clipCamera = CameraModel.Parse(_cameras[int.Parse(clip[0]) - 1].Root);
                    clipCamera.PostRecordTime = int.Parse(clip[1]);
                    new SalientApiWrapper().CreateVideoClip(clipCamera);
                    Console.WriteLine("clip of {0} recorded for {1} s", clipCamera.Name, clipCamera.PostRecordTime);
                    return true;
                case "action":
                    // The argument is read as local time and converted to UTC before the action is
                    // built.
                    Console.WriteLine(new DisplayVideoClipAction(DateTime.Parse(argument).ToUniversalTime()).ToXml());
                    return true;
            }

            return false;
        }

        private static void LoadServer(string file)
        {
            // Kept for "discover", which parses the server from it.
            _serverConfig = XDocument.Load(file);
            var viewModel = new ServerConfigViewModel(_serverConfig);
            // The view's bindings read each field's error before Validate is asked.
            foreach (string field in Fields)
            {
                // The value is discarded; only the read matters.
                string unused = viewModel[field];
            }

            string message;
            Console.WriteLine(viewModel.Validate(out message) ? "valid" : "invalid: " + message);
            // Prints only the fields that still report an error.
            foreach (string field in Fields.Where(f => viewModel[f] != null))
            {
                Console.WriteLine("  {0}: {1}", field, viewModel[field]);
            }

            viewModel.TestConnectionCommand.Execute(null);
            // Pumps queued window messages while polling, so work posted back to this thread can
            // finish and re-enable the test.
            while (!viewModel.IsTestConnectionEnabled)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            Console.WriteLine("Test Connection: " + viewModel.TestResult);
            bool refreshNeed;
            Console.WriteLine(viewModel.GetDeviceConfig(out refreshNeed));
            Console.WriteLine("refresh needed: " + refreshNeed);
            viewModel.Dispose();
        }

        private static IntPtr NewPictureBox()
        {
            var pictureBox = new PictureBox();
            // Reading Handle creates the box's native window, which needs a parent control to live
            // in.
            Form.Controls.Add(pictureBox);
            return pictureBox.Handle;
        }

        private static void PrintReplay()
        {
            // The replay control works out Position from its seek point plus the elapsed time
            // times the rate, clamped to the replay range.
            var video = _replay.VideoControlViewModel.PViewer;
            Console.WriteLine("position {0:HH:mm:ss.f}, rate {1}, {2}; tooltips << '{3}' < '{4}' || '{5}' > '{6}' >> '{7}'",
                video.Position(), video.Rate, video.IsStarted ? "playing" : "paused",
                _replay.R2XToolTip, _replay.R1XToolTip, _replay.PauseToolTip, _replay.F1XToolTip, _replay.F2XToolTip);
        }
    }
}
