/*
 * Drives replay playback for one camera: it builds a VideoControlViewModel in replay mode, exposes
 * five playback commands, and keeps its own record of the current speed. It steps that speed on
 * each faster-forward or faster-reverse press and uses it to choose button tooltips. Both
 * constructors end in Initialize(CameraModel); the offset path first asks the video server for its
 * clock to fix the replay window. Each command, under one lock, updates the tracked speed, calls
 * the matching VideoControlViewModel method, then refreshes the tooltips. A DeviceId change raised
 * by the inner view model sets the tracked speed to Forward1X.
 */
namespace TordeNia.UI.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using PluginSupport.Commands;
    using PluginSupport.ViewModels;
    using TordeNia.Enums;
    using TordeNia.Models;
    using TordeNia.Properties;

    /// <summary>
    /// The inner VideoControlViewModel is created by this instance in Initialize and released by
    /// Dispose, so Dispose must be called when the replay view goes away.
    /// </summary>
    public class ReplayVideoViewModel : NotifyPropertyChangedBase, IDisposable
    {
        /// <summary>
        /// Assigned once in Initialize; its PropertyChanged event is handled by
        /// VideoControlViewModelPropertyChanged.
        /// </summary>
        private VideoControlViewModel _videoControlViewModel;

        private string _f1XToolTip;

        private string _f2XToolTip;

        private string _r1XToolTip;

        private string _r2XToolTip;

        private string _pauseToolTip;

        /// <summary>
        /// Speed this class records for the player. It starts at Stop, is changed only by the
        /// commands and the DeviceId handler, and decides both the next stepped speed and the
        /// tooltips.
        /// </summary>
        private PlaySpeed _currentSpeed;

        private RelayCommand _reverse2XCommand;

        private RelayCommand _reverse1XCommand;

        private RelayCommand _pauseCommand;

        private RelayCommand _forward1XCommand;

        private RelayCommand _forward2XCommand;

        /// <summary>
        /// Serializes the five command bodies, so a speed step, its player call and the tooltip
        /// refresh finish before another command can start.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        ///  Initializes a new instance of the ReplayVideoViewModel class.
        /// </summary>
        /// <param name="camera">Camera model.</param>
        public ReplayVideoViewModel(CameraModel camera)
        {
            this.Initialize(camera);
        }

        /// <summary>
        ///  Initializes a new instance of the ReplayVideoViewModel class.
        /// </summary>
        /// <param name="replayOffset">Replay offset.</param>
        public ReplayVideoViewModel(ReplayOffset replayOffset)
        {
            this.Initialize(replayOffset);
        }

        /// <summary>
        /// Gets the command to increase the video play speed into reverse direction.
        /// </summary>
        public ICommand Reverse2XCommand
        {
            // Created on first read and cached, so every binding gets the same command instance;
            // the other four command properties work the same way.
            get
            {
                if (this._reverse2XCommand == null)
                {
                    this._reverse2XCommand = new RelayCommand(this.Reverse2X);
                }

                return this._reverse2XCommand;
            }
        }

        /// <summary>
        /// Gets the command to play the video in reverse direction at normal speed.
        /// </summary>
        public ICommand Reverse1XCommand
        {
            get
            {
                if (this._reverse1XCommand == null)
                {
                    this._reverse1XCommand = new RelayCommand(this.Reverse1X);
                }

                return this._reverse1XCommand;
            }
        }

        /// <summary>
        /// Gets the command to pause the video.
        /// </summary>
        public ICommand PauseCommand
        {
            get
            {
                if (this._pauseCommand == null)
                {
                    this._pauseCommand = new RelayCommand(this.Pause);
                }

                return this._pauseCommand;
            }
        }

        /// <summary>
        /// Gets the command to set the video play speed into forward direction.
        /// </summary>
        public ICommand Forward1XCommand
        {
            get
            {
                if (this._forward1XCommand == null)
                {
                    this._forward1XCommand = new RelayCommand(this.Forward1X);
                }

                return this._forward1XCommand;
            }
        }

        /// <summary>
        /// Gets the command to increase the video play speed into the forward direction.
        /// </summary>
        public ICommand Forward2XCommand
        {
            get
            {
                if (this._forward2XCommand == null)
                {
                    this._forward2XCommand = new RelayCommand(this.Forward2X);
                }

                return this._forward2XCommand;
            }
        }

        /// <summary>
        /// Gets or sets the view model holding the state of the video control view.
        /// </summary>
        public VideoControlViewModel VideoControlViewModel
        {
            get
            {
                return this._videoControlViewModel;
            }

            set
            {
                // Raises PropertyChanged only when a different instance is assigned; assigning the
                // same reference is silent.
                if (this._videoControlViewModel != value)
                {
                    this._videoControlViewModel = value;
                    this.OnPropertyChanged("VideoControlViewModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip for the F1X button.
        /// </summary>
        public string F1XToolTip
        {
            get
            {
                return this._f1XToolTip;
            }

            set
            {
                // String inequality compares text, so when SetToolTips reassigns every tooltip,
                // only the tooltips whose text actually changed raise PropertyChanged.
                if (this._f1XToolTip != value)
                {
                    this._f1XToolTip = value;
                    this.OnPropertyChanged("F1XToolTip");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip for F2X button.
        /// </summary>
        public string F2XToolTip
        {
            get
            {
                return this._f2XToolTip;
            }

            set
            {
                if (this._f2XToolTip != value)
                {
                    this._f2XToolTip = value;
                    this.OnPropertyChanged("F2XToolTip");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip for R1X button.
        /// </summary>
        public string R1XToolTip
        {
            get
            {
                return this._r1XToolTip;
            }

            set
            {
                if (this._r1XToolTip != value)
                {
                    this._r1XToolTip = value;
                    this.OnPropertyChanged("R1XToolTip");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip for R2X button.
        /// </summary>
        public string R2XToolTip
        {
            get
            {
                return this._r2XToolTip;
            }

            set
            {
                if (this._r2XToolTip != value)
                {
                    this._r2XToolTip = value;
                    this.OnPropertyChanged("R2XToolTip");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip for pause button.
        /// </summary>
        public string PauseToolTip
        {
            get
            {
                return this._pauseToolTip;
            }

            set
            {
                if (this._pauseToolTip != value)
                {
                    this._pauseToolTip = value;
                    this.OnPropertyChanged("PauseToolTip");
                }
            }
        }

        /// <summary>
        /// Disposes resources of the ReplayVideoViewModel instance.
        /// </summary>
        public void Dispose()
        {
            // VideoControlViewModel also checks IsDisposed itself, so calling Dispose a second
            // time does nothing. The property is set on every constructor path through Initialize,
            // so it is non-null here unless construction threw.
            if (!this.VideoControlViewModel.IsDisposed)
            {
                this.VideoControlViewModel.Dispose();
            }
        }

        /// <summary>
        /// Initializes fields with the replay offset instance.
        /// </summary>
        /// <param name="replayOffset">Replay offset struct.</param>
        private void Initialize(ReplayOffset replayOffset)
        {
            // Mode and the replay window are written to this clone rather than to
            // replayOffset.Camera.
            CameraModel replayCamera = replayOffset.Camera.Clone();
            // The COM video client is created only to read the server's clock, using the
            // connection settings of the source camera.
            CVClientControlLib.CVVideo cvClient = new CVClientControlLib.CVVideo();
            cvClient.Server = replayOffset.Camera.Axcvvideo.Server;
            cvClient.Username = replayOffset.Camera.Axcvvideo.Username;
            cvClient.Password = replayOffset.Camera.Axcvvideo.Password;
            cvClient.Camera = replayOffset.Camera.Axcvvideo.Camera;
            // The sign of Offset is dropped, so the window always ends at server time and starts
            // before it. Example: Offset -3725 gives 3725 s, hour 1, minute 62 - 60 = 2, second 5,
            // a span of 1:02:05. Math.Abs throws OverflowException for int.MinValue.
            int hour = Math.Abs(replayOffset.Offset) / 3600;
            int minute = (Math.Abs(replayOffset.Offset) / 60) - (hour * 60);
            int second = Math.Abs(replayOffset.Offset) % 60;
            System.DateTime serverTime, localServerTime;
            cvClient.GetServerTime(out serverTime, out localServerTime);
            // Released right after the time is read; the client is not used again.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(cvClient);
            System.TimeSpan timeSpan = new System.TimeSpan(hour, minute, second);
            // Example: a server time of 10:00:00 with the 1:02:05 span gives a window from
            // 08:57:55 to 10:00:00.
            replayCamera.ReplayBeginTime = serverTime - timeSpan;
            replayCamera.ReplayEndTime = serverTime;
            // Continues with the shared initialization, which also sets the clone's Mode.
            this.Initialize(replayCamera);
        }

        /// <summary>
        /// Initializes fields with the camera model instance.
        /// </summary>
        /// <param name="camera">Camera model.</param>
        private void Initialize(CameraModel camera)
        {
            VelneNor.Log.Info("ReplayVideoViewModel.Initialize - initialize ReplayVideoViewModel properties.");
            // This must come before the VideoControlViewModel constructor, because Factory.Create
            // switches on Mode and ReplayRecordedVideo selects ReplayVideoStrategy. On the
            // CameraModel constructor path, this line changes the caller's own camera object.
            camera.Mode = DisplayMode.ReplayRecordedVideo;
            this.VideoControlViewModel = new VideoControlViewModel(camera);
            // Subscribed after construction, so any DeviceId change raised inside the
            // VideoControlViewModel constructor is not seen here.
            this.VideoControlViewModel.PropertyChanged += this.VideoControlViewModelPropertyChanged;
            // The speed stays at Stop until the DeviceId handler runs, so a first R2X or F2X press
            // goes straight to the 2X step.
            this._currentSpeed = PlaySpeed.Stop;
            // Fills all five tooltips for the Stop state before any command runs.
            this.SetToolTips();
        }

        /// <summary>
        /// Event handler for the VideoControlViewModel.PropertyChanged event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void VideoControlViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // VideoControlViewModel.DeviceId raises this on every set, even when the value is
            // unchanged; null or blank ids are ignored. SetToolTips is not called here, and its
            // output is the same for Stop and Forward1X.
            if (e.PropertyName == "DeviceId" && !string.IsNullOrWhiteSpace(this.VideoControlViewModel.DeviceId))
            {
                VelneNor.Log.Info("ReplayVideoViewModel.VideoControlViewModelPropertyChanged - SessionID property changed, DeviceID=" + this.VideoControlViewModel.DeviceId);
                this._currentSpeed = PlaySpeed.Forward1X;
            }
        }

        /// <summary>
        /// Reverse2X command.
        /// </summary>
        private void Reverse2X()
        {
            lock (this._lock)
            {
                // The speed is stepped first, so the new value is the one passed to the player.
                this.SetNextReverse();
                // The enum's integer value is passed as the speed argument; that method seeks back
                // 10 seconds from the current position, no earlier than the start position, and
                // starts playback.
                this.VideoControlViewModel.Reverse2X((int)this._currentSpeed);
                this.SetToolTips();
            }
        }

        /// <summary>
        /// Reverse1X command.
        /// </summary>
        private void Reverse1X()
        {
            lock (this._lock)
            {
                // Reverse1X is set directly, whatever the previous speed was; the player seeks
                // back 3 seconds, clamped to the start position.
                this._currentSpeed = PlaySpeed.Reverse1X;
                this.VideoControlViewModel.Reverse1X();
                this.SetToolTips();
            }
        }

        /// <summary>
        /// Pause command.
        /// </summary>
        private void Pause()
        {
            lock (this._lock)
            {
                // The player is stopped before the speed is recorded as Stop, so the tooltips
                // reflect the stopped state.
                this.VideoControlViewModel.Pause();
                this._currentSpeed = PlaySpeed.Stop;
                this.SetToolTips();
            }
        }

        /// <summary>
        /// Forward1X command.
        /// </summary>
        private void Forward1X()
        {
            lock (this._lock)
            {
                this._currentSpeed = PlaySpeed.Forward1X;
                this.VideoControlViewModel.Forward1X();
                this.SetToolTips();
            }
        }

        /// <summary>
        /// Forward2X command.
        /// </summary>
        private void Forward2X()
        {
            lock (this._lock)
            {
                // Example: from Forward2X the speed becomes Forward4X and its integer value is
                // passed on. VideoControlViewModel.Forward2X caps any rate above 8 at 8 before
                // setting PlaybackRate.
                this.SetNextForward();
                this.VideoControlViewModel.Forward2X((int)this._currentSpeed);
                this.SetToolTips();
            }
        }

        /// <summary>
        /// Sets next video reverse speed (with "R2X" button).
        /// </summary>
        private void SetNextReverse()
        {
            // Stop, Reverse1X and every forward speed jump to Reverse2X. Reverse2X steps to
            // Reverse4X, then Reverse8X, and Reverse8X stays there. Unlisted values fall to
            // default and also become Reverse8X. Example: three presses from Forward4X give
            // Reverse2X, Reverse4X, Reverse8X.
            switch (this._currentSpeed)
            {
                case PlaySpeed.Stop:
                    this._currentSpeed = PlaySpeed.Reverse2X;
                    break;
                case PlaySpeed.Reverse1X:
                    this._currentSpeed = PlaySpeed.Reverse2X;
                    break;
                case PlaySpeed.Reverse2X:
                    this._currentSpeed = PlaySpeed.Reverse4X;
                    break;
                case PlaySpeed.Reverse4X:
                    this._currentSpeed = PlaySpeed.Reverse8X;
                    break;
                case PlaySpeed.Reverse8X:
                default:
                    this._currentSpeed = PlaySpeed.Reverse8X;
                    break;
                case PlaySpeed.Forward1X:
                    this._currentSpeed = PlaySpeed.Reverse2X;
                    break;
                case PlaySpeed.Forward2X:
                    this._currentSpeed = PlaySpeed.Reverse2X;
                    break;
                case PlaySpeed.Forward4X:
                    this._currentSpeed = PlaySpeed.Reverse2X;
                    break;
                case PlaySpeed.Forward8X:
                    this._currentSpeed = PlaySpeed.Reverse2X;
                    break;
            }
        }

        /// <summary>
        /// Sets next video forward speed, (with "F2X" button).
        /// </summary>
        private void SetNextForward()
        {
            // Stop, every reverse speed and Forward1X jump to Forward2X. Forward2X steps to
            // Forward4X, then Forward8X, which stays there. Unlisted values also become Forward8X.
            // Example: four presses from Reverse4X give Forward2X, Forward4X, Forward8X,
            // Forward8X.
            switch (this._currentSpeed)
            {
                case PlaySpeed.Stop:
                    this._currentSpeed = PlaySpeed.Forward2X;
                    break;
                case PlaySpeed.Reverse8X:
                    this._currentSpeed = PlaySpeed.Forward2X;
                    break;
                case PlaySpeed.Reverse4X:
                    this._currentSpeed = PlaySpeed.Forward2X;
                    break;
                case PlaySpeed.Reverse2X:
                    this._currentSpeed = PlaySpeed.Forward2X;
                    break;
                case PlaySpeed.Reverse1X:
                    this._currentSpeed = PlaySpeed.Forward2X;
                    break;
                case PlaySpeed.Forward1X:
                    this._currentSpeed = PlaySpeed.Forward2X;
                    break;
                case PlaySpeed.Forward2X:
                    this._currentSpeed = PlaySpeed.Forward4X;
                    break;
                case PlaySpeed.Forward4X:
                    this._currentSpeed = PlaySpeed.Forward8X;
                    break;
                case PlaySpeed.Forward8X:
                default:
                    this._currentSpeed = PlaySpeed.Forward8X;
                    break;
            }
        }

        /// <summary>
        /// Sets the tooltips for buttons referring to the current play speed.
        /// </summary>
        private void SetToolTips()
        {
            // The pause tooltip is the same in every state.
            this.PauseToolTip = Resources.PAUSE_VIDEO;
            // Only the F2X tooltip varies, and it names the speed the next F2X press reaches:
            // PLUS_TWO from Stop up to Forward1X, PLUS_FOUR at Forward2X, and PLUS_EIGHT at
            // Forward4X and Forward8X. A speed with no case leaves the four speed tooltips
            // unchanged.
            switch (this._currentSpeed)
            {
                case PlaySpeed.Stop:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Reverse8X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Reverse4X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Reverse2X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Reverse1X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;

                case PlaySpeed.Forward1X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Forward2X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_FOUR;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Forward4X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_EIGHT;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Forward8X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_EIGHT;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
            }
        }
    }
}
