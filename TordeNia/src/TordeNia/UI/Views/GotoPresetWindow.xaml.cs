/*
 * A dialog that wraps the given video control view model in a GotoPresetViewModel and uses it as
 * its data context. The OK button closes it with a true result.
 */
using TordeNia.UI.ViewModels;

namespace TordeNia.UI.Views
{
    /// <summary>
    /// Interaction logic for GotoPresetWindow.xaml
    /// </summary>
    public partial class GotoPresetWindow
    {
        private GotoPresetViewModel _viewModel;

        private GotoPresetWindow()
        {
            this.InitializeComponent();
        }

        public GotoPresetWindow(VideoControlViewModel videoControlViewModel) : this()
        {
            this._viewModel = new GotoPresetViewModel(videoControlViewModel);
            this.DataContext = this._viewModel;
        }

        private void ButtonOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, and that call then
            // returns true.
            this.DialogResult = true;
        }
    }
}
