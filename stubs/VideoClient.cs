// Stand-in for the video server's client controls (CVClientControlLib.CVVideo and the ActiveX
// control's wrapper AxCVClientControlLib.AxCVVideo), which can't be had here. They check login and
// camera against the stand-in server of VideoServer.cs; the replay clock really moves, and PTZ goes
// to the stand-in camera. No video is drawn. CVVideo is a COM object, as the real one: a connected
// one counts as open on the server until it is released with Marshal.ReleaseComObject. Mono's COM
// interop can't pass a DateTime, so its GetServerTime is a managed extension method (at the end).
using System;
using System.Runtime.InteropServices;
using VideoServerStandIn;

namespace CVClientControlLib
{
    /// <summary>The client control without a window; "new CVVideo()" creates a CVVideoClass.</summary>
    [ComImport]
    [Guid("8A3C5E71-2B9D-4F06-B1E4-6D0C7A92F358")]
    [CoClass(typeof(CVVideoClass))]
    public interface CVVideo : ICVVideo
    {
    }

    [ComImport]
    [Guid("8A3C5E71-2B9D-4F06-B1E4-6D0C7A92F358")]
    public interface ICVVideo
    {
        string Server { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        short Camera { get; set; }
        void Connect();
    }

    /// <summary>The COM object; Mono creates it through VideoServer.Register's hook as a ClientVideo.</summary>
    [ComImport]
    [Guid("3F9B1D24-7E6A-4C58-9D13-A2B5C0E8F471")]
    public class CVVideoClass
    {
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ClientVideo : CVVideo
    {
        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public short Camera { get; set; }

        public void Connect()
        {
            LoggedIn(Server, Username, Password).ClientConnected(this);
        }

        /// <summary>True while a caller still holds this COM object.</summary>
        internal bool IsHeld
        {
            get { return Marshal.Release(Marshal.GetIUnknownForObject(this)) > 0; }
        }

        internal static VideoServer LoggedIn(string host, string userName, string password)
        {
            VideoServer server = VideoServer.Current;
            if (server == null || !server.Accepts(host, userName, password))
            {
                throw new COMException("Login refused by " + host, unchecked((int)0x80070005));
            }

            return server;
        }

        internal static StandInCamera LoggedInCamera(string host, string userName, string password, short camera)
        {
            return LoggedIn(host, userName, password).Camera(camera);
        }
    }
}

namespace AxCVClientControlLib
{
    /// <summary>The video control placed into a form: live video, replay and PTZ.</summary>
    public class AxCVVideo : System.Windows.Forms.Control
    {
        private StandInCamera _camera;
        private DateTime _startPosition;
        private DateTime _endPosition;
        private DateTime _seekPosition;
        private DateTime _startedAt;
        private bool _started;
        private double _rate = 1.0;

        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public short Camera { get; set; }

        /// <summary>True while live video streams; false in replay or before Connect.</summary>
        public bool IsLive { get; private set; }

        /// <summary>Starts live video of Camera.</summary>
        public void Connect()
        {
            _camera = CVClientControlLib.ClientVideo.LoggedInCamera(Server, Username, Password, Camera);
            IsLive = true;
        }

        /// <summary>Replays Camera's recording from begin to end, starting at once at 1x.</summary>
        public void Playback(DateTime begin, DateTime end)
        {
            _camera = CVClientControlLib.ClientVideo.LoggedInCamera(Server, Username, Password, Camera);
            IsLive = false;
            _startPosition = begin;
            _endPosition = end;
            _rate = 1.0;
            Seek(begin);
            Start();
        }

        /// <summary>Pan, tilt and zoom speeds for the live camera; 0, 0, 0 stops it.</summary>
        public void PTZ(int pan, int tilt, int zoom)
        {
            if (!IsLive)
            {
                throw new COMException("No live video", unchecked((int)0x80004005));
            }

            _camera.Pan = pan;
            _camera.Tilt = tilt;
            if (zoom != 0)
            {
                _camera.LastZoom = zoom;
                _camera.ZoomStarted = DateTime.UtcNow;
            }
            else if (_camera.Zoom != 0)
            {
                _camera.ZoomStopped = DateTime.UtcNow;
            }

            _camera.Zoom = zoom;
        }

        /// <summary>The replay position: seek point plus elapsed time times rate while started.</summary>
        public DateTime Position()
        {
            DateTime position = _seekPosition;
            if (_started)
            {
                position = position.AddTicks((long)((DateTime.UtcNow - _startedAt).Ticks * _rate));
            }

            return position < _startPosition ? _startPosition : position > _endPosition ? _endPosition : position;
        }

        public DateTime StartPosition()
        {
            return _startPosition;
        }

        public void Seek(DateTime position)
        {
            _seekPosition = position;
            _startedAt = DateTime.UtcNow;
        }

        public void Start()
        {
            if (!_started)
            {
                _seekPosition = Position();
                _startedAt = DateTime.UtcNow;
                _started = true;
            }
        }

        public void Stop()
        {
            _seekPosition = Position();
            _started = false;
        }

        public void PlaybackRate(double rate)
        {
            _seekPosition = Position();
            _startedAt = DateTime.UtcNow;
            _rate = rate;
        }

        /// <summary>The rate set last, for the example host and tests to show.</summary>
        public double Rate
        {
            get { return _rate; }
        }

        public bool IsStarted
        {
            get { return _started; }
        }
    }
}

/// <summary>CVVideo's GetServerTime, in managed code: Mono's COM interop can't pass a DateTime.</summary>
public static class CVVideoServerTime
{
    /// <summary>The server's clock, in UTC and in the server's own zone.</summary>
    public static void GetServerTime(this CVClientControlLib.CVVideo video, out DateTime serverTime, out DateTime localServerTime)
    {
        VideoServer server = CVClientControlLib.ClientVideo.LoggedIn(video.Server, video.Username, video.Password);
        serverTime = server.UtcNow;
        localServerTime = serverTime + server.UtcOffset;
    }
}
