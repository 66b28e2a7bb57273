namespace TordeNia.UI.ViewModels
{
    using System;
    using System.Xml.Linq;
    using TordeNia.Models;

    /// <summary>
    /// View model of the camera configuration view.
    /// </summary>
    public class CameraConfigViewModel : IDisposable
    {
        private readonly CameraModel _camera;

        /// <summary>
        /// Initializes a new instance of the CameraConfigViewModel class.
        /// </summary>
        /// <param name="cameraConfig">The camera configuration document.</param>
        public CameraConfigViewModel(XDocument cameraConfig)
        {
            this._camera = CameraModel.Parse(cameraConfig.Root);
        }

        public string CameraName
        {
            get { return this._camera.Name; }
        }

        /// <summary>
        /// Nothing is held open: the camera is only read, and its video control is never made here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
