// Stand-in for the video server and its COM control (CVServerControlLib.CCVServerControl), which
// can't be had here. Register() loads the server's data from VideoServer.xml and hooks Mono's COM
// creation of CCVServerControlClass, so that "new CCVServerControl()" and every call on it reach a
// ServerControl of this file (and of CVVideoClass, for the client control of VideoClient.cs).
// Members that no project code calls throw NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Xml.Linq;
using CVServerControlLib;

namespace VideoServerStandIn
{
    /// <summary>
    /// One camera of the stand-in server with what was last sent to it.
    /// </summary>
    public class StandInCamera
    {
        public string Name { get; set; }
        public bool IsPtz { get; set; }
        public int Pan { get; set; }
        public int Tilt { get; set; }
        public int Zoom { get; set; }
        public int LastZoom { get; set; }
        public DateTime? ZoomStarted { get; set; }
        public DateTime? ZoomStopped { get; set; }
        public short? Preset { get; set; }
        public bool AlarmOn { get; set; }
        public DateTime? AlarmStarted { get; set; }
        public DateTime? AlarmStopped { get; set; }
    }

    /// <summary>
    /// The server's state: the host name it answers to, users, cameras and clock.
    /// </summary>
    public class VideoServer
    {
        private readonly Dictionary<string, string> _users = new Dictionary<string, string>();
        private readonly List<ServerControl> _controls = new List<ServerControl>();
        private readonly List<CVClientControlLib.ClientVideo> _clients = new List<CVClientControlLib.ClientVideo>();
        private TimeSpan _skew;
        private TimeSpan _utcOffset;

        public static VideoServer Current { get; private set; }

        public string Host { get; private set; }

        public List<StandInCamera> Cameras { get; private set; }

        /// <summary>
        /// Loads the data file (VideoServer.xml beside this assembly by default) and makes it the
        /// server that every new CCVServerControl and client control talks to.
        /// </summary>
        public static VideoServer Register(string dataFile = null)
        {
            dataFile = dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(VideoServer).Assembly.Location), "VideoServer.xml");
            XElement root = XDocument.Load(dataFile).Root;
            XElement clock = root.Element("clock");
            var server = new VideoServer
            {
                Host = (string)root.Attribute("host"),
                Cameras = root.Elements("camera").Select(c => new StandInCamera { Name = (string)c.Attribute("name"), IsPtz = (bool)c.Attribute("ptz") }).ToList(),
                _skew = TimeSpan.FromSeconds((double?)clock?.Attribute("skewSeconds") ?? 0),
                _utcOffset = TimeSpan.FromMinutes((double?)clock?.Attribute("utcOffsetMinutes") ?? 0)
            };
            foreach (XElement user in root.Elements("user"))
            {
                server._users[(string)user.Attribute("name")] = (string)user.Attribute("password");
            }

            Current = server;
            // Mono's __ComObject asks this table for a creation callback before it calls
            // CoCreateInstance, which Linux does not have.
            var table = (Hashtable)typeof(ExtensibleClassFactory).GetField("hashtable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            table[typeof(CCVServerControlClass)] = new ObjectCreationDelegate(aggregator => Marshal.GetIUnknownForObject(new ServerControl(Current)));
            table[typeof(CVClientControlLib.CVVideoClass)] = new ObjectCreationDelegate(aggregator => Marshal.GetIUnknownForObject(new CVClientControlLib.ClientVideo()));
            table[typeof(ConnectionPointObject)] = new ObjectCreationDelegate(aggregator => Marshal.GetIUnknownForObject(ServerControl.HandingOut));
            return server;
        }

        /// <summary>The server's clock in UTC.</summary>
        public DateTime UtcNow
        {
            get { return DateTime.UtcNow + _skew; }
        }

        /// <summary>The offset of the server's time zone from UTC.</summary>
        public TimeSpan UtcOffset
        {
            get { return _utcOffset; }
        }

        /// <summary>Client controls connected and not yet released.</summary>
        public int ClientConnections
        {
            get { lock (_clients) return _clients.Count(c => c.IsHeld); }
        }

        internal void ClientConnected(CVClientControlLib.ClientVideo client)
        {
            lock (_clients) _clients.Add(client);
        }

        public bool Accepts(string host, string userName, string password)
        {
            string known;
            return string.Equals(host, Host, StringComparison.OrdinalIgnoreCase)
                && userName != null && _users.TryGetValue(userName, out known) && known == password;
        }

        /// <summary>Camera n (from 1); an unknown one fails as the server does.</summary>
        public StandInCamera Camera(int cameraId)
        {
            if (cameraId < 1 || cameraId > Cameras.Count)
            {
                throw new COMException("Unknown camera " + cameraId, unchecked((int)0x80070057));
            }

            return Cameras[cameraId - 1];
        }

        /// <summary>
        /// The network drops: every logged-in control loses its connection and tells its sinks.
        /// </summary>
        public void DropConnections()
        {
            List<ServerControl> controls;
            lock (_controls)
            {
                controls = _controls.ToList();
                _controls.Clear();
            }

            foreach (ServerControl control in controls)
            {
                control.ConnectionLost();
            }
        }

        internal void LoggedIn(ServerControl control, bool loggedIn)
        {
            lock (_controls)
            {
                _controls.Remove(control);
                if (loggedIn)
                {
                    _controls.Add(control);
                }
            }
        }
    }

    /// <summary>
    /// One instance of the server's COM control, with the connection point for _ICVServerEvents.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ServerControl : ICVServerControl2, IConnectionPointContainer, IConnectionPoint
    {
        private const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
        private readonly VideoServer _server;
        private readonly Dictionary<int, _ICVServerEvents> _sinks = new Dictionary<int, _ICVServerEvents>();
        private int _nextCookie;
        private bool _connected;

        public ServerControl(VideoServer server)
        {
            _server = server;
        }

        public string Server { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        [ThreadStatic]
        internal static ServerControl HandingOut;

        /// <summary>The connection point last handed out, for a test to look at.</summary>
        public IConnectionPoint LastConnectionPoint { get; private set; }

        /// <summary>The sinks advised now, for a test to count.</summary>
        public int SinkCount
        {
            get { lock (_sinks) return _sinks.Count; }
        }

        public void Connect()
        {
            _connected = _server.Accepts(Server, UserName, Password);
            _server.LoggedIn(this, _connected);
        }

        public void Disconnect()
        {
            _connected = false;
            _server.LoggedIn(this, false);
        }

        public void IsServerConnected(out bool Connected)
        {
            Connected = _connected;
        }

        public void GetNumberOfCameras(out short Count)
        {
            CheckConnected();
            Count = (short)_server.Cameras.Count;
        }

        public void GetCameraInfo(short CameraID, out string CameraName, out uint CameraStatus)
        {
            CheckConnected();
            StandInCamera camera = _server.Camera(CameraID);
            CameraName = camera.Name;
            // Bit 0x10 of the status marks a PTZ camera.
            CameraStatus = camera.IsPtz ? 0x10u : 0u;
        }

        public void StartAlarm(short CameraID)
        {
            CheckConnected();
            StandInCamera camera = _server.Camera(CameraID);
            camera.AlarmOn = true;
            camera.AlarmStarted = DateTime.UtcNow;
            camera.AlarmStopped = null;
        }

        public void StopAlarm(short CameraID)
        {
            CheckConnected();
            StandInCamera camera = _server.Camera(CameraID);
            camera.AlarmOn = false;
            camera.AlarmStopped = DateTime.UtcNow;
        }

        public void GotoPreset(short CameraID, short Preset)
        {
            CheckConnected();
            _server.Camera(CameraID).Preset = Preset;
        }

        internal void ConnectionLost()
        {
            _connected = false;
            List<_ICVServerEvents> sinks;
            lock (_sinks)
            {
                sinks = _sinks.Values.ToList();
            }

            foreach (_ICVServerEvents sink in sinks)
            {
                sink.OnConnectionLost(Server, _server.UtcNow);
            }
        }

        private void CheckConnected()
        {
            if (!_connected)
            {
                throw new COMException("Not connected to the server", unchecked((int)0x80004005));
            }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_ICVServerEvents).GUID)
            {
                throw new COMException("No such connection point", CONNECT_E_NOCONNECTION);
            }

            // Handed out as a COM object, as the real control does, so that the caller can
            // release it with Marshal.ReleaseComObject.
            HandingOut = this;
            ppCP = (IConnectionPoint)new ConnectionPointObject();
            HandingOut = null;
            LastConnectionPoint = ppCP;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (_sinks)
            {
                pdwCookie = ++_nextCookie;
                _sinks.Add(pdwCookie, (_ICVServerEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (_sinks)
            {
                if (!_sinks.Remove(dwCookie))
                {
                    throw new COMException("No such sink", CONNECT_E_NOCONNECTION);
                }
            }
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
        public void GetConnectionInterface(out Guid pIID) { throw new NotSupportedException(); }
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotSupportedException(); }
        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
        public void StartAlarmReason(short CameraID, string Reason) { throw new NotSupportedException(); }
        public void TimedAlarm(short CameraID, short Seconds) { throw new NotSupportedException(); }
        public void TimedAlarmReason(short CameraID, short Seconds, string Reason) { throw new NotSupportedException(); }
        public void StartMotion(short CameraID) { throw new NotSupportedException(); }
        public void StartMotionReason(short CameraID, string Reason) { throw new NotSupportedException(); }
        public void TimedMotion(short CameraID, short Seconds) { throw new NotSupportedException(); }
        public void TimedMotionReason(short CameraID, short Seconds, string Reason) { throw new NotSupportedException(); }
        public void StopMotion(short CameraID) { throw new NotSupportedException(); }
        public void FlushCamera(short CameraID) { throw new NotSupportedException(); }
        public void GetStorageInfo(out int UsedSpace, out int AvailableSpace) { throw new NotSupportedException(); }
        public void SetCameraOverlay(short CameraID, string OverlayText, bool ShowTimeStamp, bool ShowCameraName) { throw new NotSupportedException(); }
        public void GetNumberOfUsers(out short Count) { throw new NotSupportedException(); }
        public void GetUserNameA(short UserID, out string UserName) { throw new NotSupportedException(); }
        public void SetServerTime(DateTime Time, bool UTC) { throw new NotSupportedException(); }
        public void GotoPattern(short CameraID, short Pattern) { throw new NotSupportedException(); }
        public void GetServerName(out string ServerName) { throw new NotSupportedException(); }
        public void GetServerVersion(out int Major, out int Minor, out int Release, out int Build) { throw new NotSupportedException(); }
        public bool SearchVideo(object Cameras, DateTime Start, DateTime End, out object ClipStart, out object ClipEnd) { throw new NotSupportedException(); }
        public void PurgeCache() { throw new NotSupportedException(); }
        public void GetCameraPermissions(short UserID, short CameraID, out int Permissions) { throw new NotSupportedException(); }
        public void TestCameraPermissions(int Permissions, CameraPermission Permission, out bool Authorized) { throw new NotSupportedException(); }
        public void SetClientName(string ClientName) { throw new NotSupportedException(); }
        public void SetClientVersion(string ClientVersion) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// The COM object that FindConnectionPoint hands out; Mono creates it through Register's hook.
    /// </summary>
    [ComImport]
    [Guid("5C1F3E2A-8D47-4B0E-9A61-2F7C0B9D4E13")]
    internal class ConnectionPointObject
    {
    }
}
