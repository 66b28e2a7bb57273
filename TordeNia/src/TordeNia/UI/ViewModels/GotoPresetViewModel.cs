namespace TordeNia.UI.ViewModels
{
    using System.Windows.Input;
    using PluginSupport.Commands;

    /// <summary>
    /// View model of the go-to-preset window: sends the live camera to the chosen preset, whose
    /// number it holds as the go-to-preset action's configuration does.
    /// </summary>
    public class GotoPresetViewModel : GotoPresetConfigViewModel
    {
        private readonly VideoControlViewModel _videoControlViewModel;

        private RelayCommand _gotoPresetCommand;

        public GotoPresetViewModel(VideoControlViewModel videoControlViewModel)
        {
            this._videoControlViewModel = videoControlViewModel;
        }

        public ICommand GotoPresetCommand
        {
            get
            {
                if (this._gotoPresetCommand == null)
                {
                    this._gotoPresetCommand = new RelayCommand(this.GotoPreset);
                }

                return this._gotoPresetCommand;
            }
        }

        private void GotoPreset()
        {
            // The PTZ wrapper exists once live video has started.
            if (this._videoControlViewModel.PtzWrapper != null)
            {
                this._videoControlViewModel.PtzWrapper.GotoPreset(this.PresetNumber);
            }
        }
    }
}
