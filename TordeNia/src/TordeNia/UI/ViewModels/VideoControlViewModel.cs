namespace TordeNia.UI.ViewModels
{
    using System;
    using System.ComponentModel;
    using AxCVClientControlLib;
    using PluginSupport.ViewModels;
    using Salient;
    using TordeNia.Enums;
    using TordeNia.Models;
    using TordeNia.UI.Commands;
    using TordeNia.UI.ViewModels.VideoStrategies;
    using global::VelneNor.UI.Commands;

    /// <summary>
    /// Drives an AxCVVideo viewer for one camera. The play strategy is chosen from the camera's
    /// mode when the object is built.
    /// </summary>
    public class VideoControlViewModel : NotifyPropertyChangedBase, IDisposable
    {
        private CameraModel _cameraModel;

        private int _videoWidth;

        private int _videoHeight;

        private bool _ptzInitialized;

        private bool _initialized;

        private bool _isVisible;

        private bool _isConnectionProgress;

        private ISalientAPIWrapper _apiWrapper;

        private VideoStrategyBase _videoStrategy;

        private BackgroundWorker _replayVideoBackgroundWorker = new BackgroundWorker();

        private string _progressMessage = "Connecting...";

        /// <summary>
        /// Initializes a new instance of the VideoControlViewModel class.
        /// </summary>
        /// <param name="camera">Camera model.</param>
        public VideoControlViewModel(CameraModel camera)
        {
            VelneNor.Log.Info("Start VideoControlViewModel.Constructor. CameraMode is {0}.", camera.Mode.ToString());
            this._apiWrapper = new SalientApiWrapper();
            this._cameraModel = camera;
            this.LiveVideoCommands = new LiveVideoCameraCommands(this);
            this.LiveVideoContextCommands = new LiveVideoContextMenuCommands(this);
            this.ReplayVideoContextCommands = new ReplayVideoContextMenuComands(this);
            // The result can be null for a mode the factory doesn't list. PlayVideo would then
            // fail when it calls Play.
            this._videoStrategy = Factory.Create(camera, this);
            VelneNor.Log.Info("Finish VideoControlViewModel.Constructor.");
        }

        /// <summary>
        /// Occurs when the PTZ camera is initalized.
        /// </summary>
        public event EventHandler PtzInitializedEvent;

        /// <summary>
        /// Occurs when the camera and/or PTZ camera is initialized.
        /// </summary>
        public event EventHandler InitializedEvent;

        /// <summary>
        /// Gets or sets the AxCVVideo instance used to display video.
        /// </summary>
        public AxCVVideo PViewer { get; set; }

        /// <summary>
        /// Gets or sets the ISalientAPIWrapper instance used to access the server.
        /// </summary>
        public ISalientAPIWrapper APIWrapper
        {
            get
            {
                return this._apiWrapper;
            }

            set
            {
                _apiWrapper = value;
            }
        }

        /// <summary>
        /// Gets or sets the handle to the <see cref="System.Windows.Forms.PictureBox">
        /// PictureBox</see> to display video in.
        /// </summary>
        public IntPtr VideoPictureBoxHandle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if PTZ is enabled.
        /// </summary>
        public bool IsPtzEnabled
        {
            get
            {
                return this._cameraModel.IsPtzEnabled;
            }

            set
            {
                this._cameraModel.IsPtzEnabled = value;
                // It fires on every set, even when the value is unchanged.
                this.OnPropertyChanged("IsPtzEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if this instance has been disposed.
        /// </summary>
        public bool IsDisposed { get; set; }

        /// <summary>
        /// Gets or sets the camera PTZ wrapper.
        /// </summary>
        public CameraPtz PtzWrapper { get; set; }
        
        /// <summary>
        /// Gets or sets the commands relating to the live video view camera.
        /// </summary>
        public LiveVideoCameraCommands LiveVideoCommands { get; set; }

        /// <summary>
        /// Gets or sets the commands relating to the live video view camera
        /// context menu.
        /// </summary>
        public LiveVideoContextMenuCommands LiveVideoContextCommands { get; set; }

        /// <summary>
        /// Gets or sets the commands relating to the replay video view camera
        /// context menu.
        /// </summary>
        public ReplayVideoContextMenuComands ReplayVideoContextCommands { get; set; }

        /// <summary>
        /// Gets the CameraModel instance associated with this view model.
        /// </summary>
        public CameraModel CameraModel
        {
            get
            {
                return this._cameraModel;
            }
        }

        /// <summary>
        /// Gets the display mode refers with camera model.
        /// </summary>
        public DisplayMode DisplayMode
        {
            get
            {
                return this._cameraModel.Mode;
            }
        }

        /// <summary>
        /// Gets or sets the device ID.
        /// </summary>
        public string DeviceId
        {
            get
            {
                return this._cameraModel.DeviceId;
            }

            set
            {
                this._cameraModel.DeviceId = value;
                this.OnPropertyChanged("DeviceId");
            }
        }

        /// <summary>
        /// Gets or sets the width of the incoming video data.
        /// </summary>
        public int VideoWidth
        {
            get
            {
                return _videoWidth;
            }

            set
            {
                if (this._videoWidth != value)
                {
                    this._videoWidth = value;
                    this.OnPropertyChanged("VideoWidth");
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the incoming video data.
        /// </summary>
        public int VideoHeight
        {
            get
            {
                return this._videoHeight;
            }

            set
            {
                if (this._videoHeight != value)
                {
                    this._videoHeight = value;
                    this.OnPropertyChanged("VideoHeight");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether PTZ has been initialized.
        /// </summary>
        public bool PtzInitialized
        {
            get
            {
                return this._ptzInitialized;
            }

            set
            {
                if (this._ptzInitialized != value)
                {
                    this._ptzInitialized = value;
                    // Events fire only when the value changes from false to true. Setting true
                    // again raises nothing.
                    if (this._ptzInitialized)
                    {
                        this.OnPtzInitializedEvent(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the camera and the PTZ camera have been
        /// initialized.
        /// </summary>
        public bool Initialized
        {
            get
            {
                return this._initialized;
            }

            set
            {
                if (this._initialized != value)
                {
                    this._initialized = value;
                    if (this._initialized)
                    {
                        this.OnInitializedEvent(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the camera is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }

            set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.OnPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets the current message relating to the progress of the camera connection
        /// process.
        /// </summary>
        public string ProgressMessage
        {
            get
            {
                return this._progressMessage;
            }

            set
            {
                if (this._progressMessage != value)
                {
                    this._progressMessage = value;
                    this.OnPropertyChanged("ProgressMessage");
                }
            }
        }

        /// <summary>
        /// Gets or sets  A value indicating whether the connection process is in progress.
        /// </summary>
        public bool IsConnectionProgress
        {
            get
            {
                return this._isConnectionProgress;
            }

            set
            {
                if (this._isConnectionProgress != value)
                {
                    this._isConnectionProgress = value;
                    this.OnPropertyChanged("IsConnectionProgress");
                }
            }
        }

        /// <summary>
        /// Using x 2 speed to reverse play video.
        /// </summary>
        /// <param name="speed">Speed value.</param>
        public void Reverse2X(float speed)
        {
            // The speed argument is not used. Each call seeks back 10 seconds, but never before
            // the recording start, and then plays forward from there.
            var fromPos = this.PViewer.Position();
            fromPos = fromPos.AddSeconds(-10);
            if (this.PViewer.StartPosition() > fromPos)
            {
                fromPos = this.PViewer.StartPosition();
            }

            this.PViewer.Seek(fromPos);
            this.PViewer.Start();
        }

        /// <summary>
        /// Using x 1 speed to reverse play video.
        /// </summary>
        public void Reverse1X()
        {
            var fromPos = this.PViewer.Position();
            // This seeks back 3 seconds, but never before the recording start, and then plays
            // forward.
            fromPos = fromPos.AddSeconds(-3);
            if (this.PViewer.StartPosition() > fromPos)
            {
                fromPos = this.PViewer.StartPosition();
            }

            this.PViewer.Seek(fromPos);
            this.PViewer.Start();
        }

        /// <summary>
        /// Stop replay video.
        /// </summary>
        public void Pause()
        {
            this.PViewer.Stop();
        }

        /// <summary>
        /// Restart to play video.
        /// </summary>
        public void Resume()
        {
            this.PViewer.Start();
        }

        /// <summary>
        /// Using x 1 speed to play video.
        /// </summary>
        public void Forward1X()
        {
            this.PViewer.PlaybackRate(1.0);
            this.PViewer.Start();
        }

        /// <summary>
        /// Using x 2 speed to play video.
        /// </summary>
        /// <param name="speed">Speed value.</param>
        public void Forward2X(float speed)
        {
            // Rates above 8 are cut to 8. Smaller values, including 0 or negative ones, are passed
            // through as they are.
            if (speed > 8.0)
            {
                speed = 8;
            }

            this.PViewer.PlaybackRate(speed);
            this.PViewer.Start();
        }

        /// <summary>
        /// Play video in the specified window.
        /// </summary>
        /// <param name="handle">HandleRef pointed to window that played in.</param>
        public void PlayVideo(IntPtr handle)
        {
            VelneNor.Log.Info("Start VideoControlViewModel.PlayVideo(IntPtr handle). handle=" + handle.ToString());
            this.VideoPictureBoxHandle = handle;
            // Login is tried only when the server isn't connected yet. If it fails, nothing plays.
            if (!this._cameraModel.Server.IsConnected)
            {
                if (this._apiWrapper.TestLogin(_cameraModel.Server) == ResultCode.ResultCode_Success)
                {
                    this._videoStrategy.Play();
                }
                else
                {
                    this.ProgressMessage = "Not Connected.";
                }
            }
            else
            {
                this._videoStrategy.Play();
            }

            VelneNor.Log.Info("Finish VideoControlViewModel.PlayVideo(IntPtr handle).");
        }

        /// <summary>
        /// Disposes resources held by this instance.
        /// </summary>
        public void Dispose()
        {
            VelneNor.Log.Info("Start VideoControlViewModel.Dispose() execution.");
            if (!this.IsDisposed)
            {
                // The flag is set first so that a repeated call does nothing. PViewer is nulled
                // after disposal, so later calls that use it throw.
                this.IsDisposed = true;
                if (this.PViewer != null)
                {
                    this.PViewer.Dispose();
                    this.PViewer = null;
                }

                if (this._replayVideoBackgroundWorker != null)
                {
                    this._replayVideoBackgroundWorker.Dispose();
                }
            }
        }

        /// <summary>
        /// Raises the InitializedEvent event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnInitializedEvent(object sender, EventArgs e)
        {
            if (this.InitializedEvent != null)
            {
                this.InitializedEvent(this, e);
            }
        }

        /// <summary>
        /// Raises the PtzInitializedEvent event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnPtzInitializedEvent(object sender, EventArgs e)
        {
            if (this.PtzInitializedEvent != null)
            {
                this.PtzInitializedEvent(this, e);
            }
        }
    }
}
