using System;
using System.Diagnostics;
using TordeNia;
using TordeNia.Models;

namespace TordeNia.UI.ViewModels.VideoStrategies
{
    /// <summary>
    /// Plays recorded video for the span from Model.ReplayBeginTime to Model.ReplayEndTime.
    /// </summary>
    public class ReplayVideoStrategy : VideoStrategyBase
    {
        private bool _started;

        public ReplayVideoStrategy(CameraModel model, VideoControlViewModel viewModel)
            : base(model, viewModel)
        { }

        protected override void StartInitialize()
        {
            //Hide the video
            this.ViewModel.IsVisible = false;
            //progress should be shown
            this.ViewModel.IsConnectionProgress = true;
            this._started = false;

            try
            {
                VelneNor.Log.Info("ReplayVideoStrategy.StartInitialize - Vendor API wrapper run ReplayVideo.");
                //PictureBox control for displaying video (ViewModel.VideoPictureBoxHandle)
                //is passed to APIWrapper.ReplayVideo() as parameter.
                this.ViewModel.PViewer = APIWrapper.ReplayVideo(this.ViewModel.VideoPictureBoxHandle, this.Model, this.Model.ReplayBeginTime, this.Model.ReplayEndTime);

                // The replay picture box is always sized 600x480, whatever VideoWidth and
                // VideoHeight hold. This runs only if ReplayVideo did not throw.
                this.SetPictureBoxSize(600, 480);
                // A null viewer means the login failed.
                this._started = this.ViewModel.PViewer != null;
            }
            catch (Exception ex)
            {
                this.ViewModel.ProgressMessage = "Failed To Connect";
                Trace.Write("VideoControlViewModel.PlayLiveVideoBackgroundWorkerDoWork execption catched. Error: " + ex.Message);
            }
        }

        protected override void InitializeCompleted()
        {
            this.ViewModel.Initialized = true;
            this.ViewModel.IsConnectionProgress = false;
            // A failed start is reported as such. A zero or negative LogicalId is reported as
            // having no recorded video, not as a connection failure.
            if (!this._started)
            {
                this.ViewModel.ProgressMessage = "Failed To Connect";
            }
            else if (this.Model.LogicalId > 0)
            {
                this.ViewModel.IsVisible = true;
            }
            else
            {
                this.ViewModel.ProgressMessage = "No replay video found to play";
            }
            VelneNor.Log.Info("VideoStrategyBase.PlayVideoBackgroundWorker_RunWorkerCompleted. Model.DeviceID=" + this.Model.DeviceId);
        }
    }
}
