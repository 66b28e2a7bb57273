using System;
using System.Windows.Controls;
using TordeNia.UI.ViewModels;

namespace TordeNia.UI.Views
{
    /// <summary>
    /// Interaction logic for CameraConfigView.xaml
    /// </summary>
    public partial class CameraConfigView : UserControl, IDisposable
    {
        public CameraConfigView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The view model is assigned before the XAML loads, so it is already the DataContext while
        /// the elements are created.
        /// </summary>
        public CameraConfigView(CameraConfigViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the view model if it is a camera configuration view model
        /// </summary>
        public void Dispose()
        {
            // Only a CameraConfigViewModel is disposed. A null context or one of any other type is
            // left untouched.
            if (this.DataContext is CameraConfigViewModel)
            {
                (this.DataContext as CameraConfigViewModel).Dispose();
            }
        }

        #endregion
    }
}
