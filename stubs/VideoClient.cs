// Stand-in for the video server's client controls (CVClientControlLib.CVVideo and the ActiveX
// control's wrapper AxCVClientControlLib.AxCVVideo), which can't be had here. They check login and
// camera against the stand-in server of VideoServer.cs; the replay clock really moves, and PTZ goes
// to the stand-in camera. No video is drawn.
using System;
using System.Runtime.InteropServices;
using VideoServerStandIn;

namespace CVClientControlLib
{
    /// <summary>The client control without a window.</summary>
    public class CVVideo
    {
        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public short Camera { get; set; }

        public void Connect()
        {
            LoggedIn(Server, Username, Password);
        }

        /// <summary>The server's clock, in UTC and in the server's own zone.</summary>
        public void GetServerTime(out DateTime serverTime, out DateTime localServerTime)
        {
            VideoServer server = LoggedIn(Server, Username, Password);
            serverTime = server.UtcNow;
            localServerTime = serverTime + server.UtcOffset;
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
            _camera = CVClientControlLib.CVVideo.LoggedInCamera(Server, Username, Password, Camera);
            IsLive = true;
        }

        /// <summary>Replays Camera's recording from begin to end, starting at once at 1x.</summary>
        public void Playback(DateTime begin, DateTime end)
        {
            _camera = CVClientControlLib.CVVideo.LoggedInCamera(Server, Username, Password, Camera);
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
