/*
 * Starts live camera video for a video control view model in two steps. StartInitialize hides the
 * video and shows progress, then asks the vendor wrapper to play live video into the picture box
 * handle. On success it creates PTZ control for a positive logical id, applies a default size, and
 * records the success in _started. InitializeCompleted reads that flag and must run after
 * StartInitialize; it ends the progress display and shows either the video or a failure message.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using TordeNia;
using TordeNia.Models;

namespace VelneNor.UI.ViewModels.VideoStrategies
{
    public class LiveVideoStrategy : TordeNia.UI.ViewModels.VideoStrategies.VideoStrategyBase
    {
        /// <summary>
        /// Set true only at the end of a StartInitialize that succeeded; InitializeCompleted reads
        /// it to choose between the video and the failure message.
        /// </summary>
        private bool _started;

        public LiveVideoStrategy(CameraModel model, TordeNia.UI.ViewModels.VideoControlViewModel viewModel)
            : base(model, viewModel)
        { }

        protected override void StartInitialize()
        {
            TordeNia.VelneNor.Log.Info("Start LiveVideoStrategy.StartInitialize()");

            //Hide the video
            this.ViewModel.IsVisible = false;
            //progress should be shown
            this.ViewModel.IsConnectionProgress = true;
            // Reset on every start, so a strategy that started once and then fails later still
            // reports the failure.
            this._started = false;

            try
            {
                TordeNia.VelneNor.Log.Info("VideoControlViewModel.StartInitialize()");

                //PictureBox control for displaying video (ViewModel.VideoPictureBoxHandle)
                //is passed to APIWrapper.PlayLiveVideo() as parameter.
                this.ViewModel.PViewer = APIWrapper.PlayLiveVideo(this.ViewModel.VideoPictureBoxHandle, this.Model);

                // A null viewer means the connection failed. Returning here leaves the video
                // hidden.
                if (this.ViewModel.PViewer == null)
                {
                    this.ViewModel.ProgressMessage = "Failed To Connect";
                    TordeNia.VelneNor.Log.Info("VideoControlViewModel.StartInitialize(). Failed to connect to camera");
                    return;
                }

                TordeNia.VelneNor.Log.Info("VideoControlViewModel.StartInitialize(). ViewModel.DeviceID = " + this.ViewModel.DeviceId);

                // PTZ control is created only for a positive logical id; otherwise PtzWrapper and
                // IsPtzEnabled keep whatever values they held before.
                if (this.Model.LogicalId > 0)
                {
                    TordeNia.VelneNor.Log.Info("VideoControlViewModel.StartInitialize(). Before ViewModel.PTZwrapper is created. Model.DeviceID={0}",
                        this.Model.DeviceId);
                    this.ViewModel.PtzWrapper = new CameraPtz(Model);
                    this.ViewModel.IsPtzEnabled = this.ViewModel.PtzWrapper.IsPtzEnabled;
                    TordeNia.VelneNor.Log.Info("VideoControlViewModel.StartInitialize(). After ViewModel.PTZwrapper is created. Model.DeviceID={0}",
                        this.Model.DeviceId);
                }

                // The 600 by 480 default applies only when both dimensions are zero. A size set
                // earlier, even 600 by 0, is kept and the picture box is not resized.
                if (this.ViewModel.VideoWidth == 0 && this.ViewModel.VideoHeight == 0)
                {
                    this.ViewModel.VideoWidth = 600;
                    this.ViewModel.VideoHeight = 480;

                    this.SetPictureBoxSize(this.ViewModel.VideoWidth, this.ViewModel.VideoHeight);
                }

                // Reached only when the viewer is not null and no step above threw.
                this._started = true;
                TordeNia.VelneNor.Log.Info("Finish LiveVideoStrategy.StartInitialize()");
            }
            catch (Exception ex)
            {
                // An exception leaves _started false, so InitializeCompleted also shows this
                // message.
                this.ViewModel.ProgressMessage = "Failed To Connect";
                Trace.Write("VideoControlViewModel.StartInitialize() execption catched. Error: " + ex.Message);
                TordeNia.VelneNor.WriteToLog(ex);
            }
        }

        /// <summary>
        /// A positive Model.LogicalId whose video started shows the video; zero or negative, or a
        /// failed start, shows the failure message.
        /// </summary>
        protected override void InitializeCompleted()
        {
            // These flags are set on every completion, whether or not the start succeeded, so the
            // progress display ends either way.
            this.ViewModel.PtzInitialized = true;
            this.ViewModel.Initialized = true;
            this.ViewModel.IsConnectionProgress = false;

            // Both conditions must hold. A started video with LogicalId 0 still shows Failed To
            // Connect.
            if (this.Model.LogicalId > 0 && this._started)
            {
                this.ViewModel.IsVisible = true;
            }
            else
            {
                this.ViewModel.ProgressMessage = "Failed To Connect";
            }

            TordeNia.VelneNor.Log.Info("LiveVideoStrategy.InitializeCompleted(). Model.DeviceID=" + this.Model.DeviceId);
        }
    }
}
