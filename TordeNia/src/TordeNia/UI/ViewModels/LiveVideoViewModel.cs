namespace TordeNia.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using TordeNia.Enums;
    using TordeNia.Models;

    /// <summary>
    /// View model of the live video view: the camera of the configuration in live mode, and the
    /// replay offsets of its context menu.
    /// </summary>
    public class LiveVideoViewModel : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the LiveVideoViewModel class.
        /// </summary>
        /// <param name="cameraConfig">The camera configuration document.</param>
        public LiveVideoViewModel(XDocument cameraConfig)
        {
            CameraModel camera = CameraModel.Parse(cameraConfig.Root);
            camera.Mode = DisplayMode.LiveVideo;
            this.VideoControlViewModel = new VideoControlViewModel(camera);
            this.ReplayOffsets = ReplayOffset.Enumerate(camera);
        }

        public VideoControlViewModel VideoControlViewModel { get; private set; }

        public List<ReplayOffset> ReplayOffsets { get; private set; }

        public void Dispose()
        {
            this.VideoControlViewModel.Dispose();
        }
    }
}
