/*
 * Abstract base for video playback strategies that tie a camera model to a video control view
 * model. Play calls the subclass's StartInitialize and then InitializeCompleted on the calling
 * thread. InitializeCompleted marks the view model initialized and clears the connection-progress
 * flag, then shows the video or sets a failure message depending on whether Model.LogicalId is
 * positive. The constructor also wires a BackgroundWorker to run the same two steps, with
 * StartInitialize in the background, but Play does not start that worker.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TordeNia.UI.ViewModels.VideoStrategies
{
    public abstract class VideoStrategyBase
    {
        #region Properties
        protected Salient.ISalientAPIWrapper APIWrapper;

        /// <summary>
        /// Subclasses do their setup here; InitializeCompleted then reads Model.LogicalId, so a
        /// value of zero or less after this call is shown as a failed connection.
        /// </summary>
        protected abstract void StartInitialize();
        protected TordeNia.Models.CameraModel Model { get; set; }

        protected VideoControlViewModel ViewModel { get; set; }

        protected BackgroundWorker PlayVideoBackgroundWorker = new BackgroundWorker();

        #endregion

        #region Constructor

        protected VideoStrategyBase(TordeNia.Models.CameraModel model, VideoControlViewModel viewModel)
        {
            this.Model = model;
            this.ViewModel = viewModel;
            this.APIWrapper = new SalientApiWrapper();

            // Handlers are attached once per instance, so each worker run calls StartInitialize in
            // DoWork and InitializeCompleted on completion.
            this.PlayVideoBackgroundWorker.DoWork += new DoWorkEventHandler(PlayVideoBackgroundWorker_DoWork);
            this.PlayVideoBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(PlayVideoBackgroundWorker_RunWorkerCompleted);

        }

        #endregion

        #region Public Methods

        public virtual void Play()
        {
            VelneNor.Log.Info("Start VideoStrategyBase.Play()");
            // StartInitialize must finish before InitializeCompleted reads LogicalId to decide
            // success or failure.
            this.StartInitialize();
            this.InitializeCompleted();
            VelneNor.Log.Info("Finish VideoStrategyBase.Play()");
        }

        #endregion

        #region Protected Methods

        protected void SetPictureBoxSize(int width, int height)
        {
            VelneNor.Log.Info("Start VideoStrategyBase.SetPictureBoxSize(int width, int height). width={0}, height={1}, Model.SessionID={2}", width.ToString(), height.ToString(), this.Model.DeviceId);

            // Sizes are applied only for a positive LogicalId; with LogicalId 0 the view model
            // keeps its previous width and height.
            if (this.Model.LogicalId > 0)
            {
                this.ViewModel.VideoWidth = width;
                this.ViewModel.VideoHeight = height;
            }

            VelneNor.Log.Info("Finish VideoStrategyBase.SetPictureBoxSize(int width, int height).");
        }

        private void PlayVideoBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.InitializeCompleted();
        }

        protected virtual void InitializeCompleted()
        {
            this.ViewModel.Initialized = true;
            this.ViewModel.IsConnectionProgress = false;

            // A LogicalId of 5 makes the video visible, while 0 or -1 leaves IsVisible unchanged
            // and shows the failure message instead.
            if (this.Model.LogicalId > 0)
            {
                this.ViewModel.IsVisible = true;
            }
            else
            {
                this.ViewModel.ProgressMessage = "Failed To Connect";
            }
            VelneNor.Log.Info("VideoStrategyBase.PlayVideoBackgroundWorker_RunWorkerCompleted. Model.DeviceID=" + this.Model.DeviceId);
        }

        void PlayVideoBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.StartInitialize();
        }

        #endregion

    }
}
