namespace TordeNia.UI.ViewModels
{
    using System.Windows.Input;
    using PluginSupport.Commands;
    using PluginSupport.ViewModels;

    /// <summary>
    /// View model of the go-to-preset window: sends the live camera to the chosen preset.
    /// </summary>
    public class GotoPresetViewModel : NotifyPropertyChangedBase
    {
        private readonly VideoControlViewModel _videoControlViewModel;

        private int _presetNumber = 1;

        private RelayCommand _gotoPresetCommand;

        public GotoPresetViewModel(VideoControlViewModel videoControlViewModel)
        {
            this._videoControlViewModel = videoControlViewModel;
        }

        public int PresetNumber
        {
            get
            {
                return this._presetNumber;
            }

            set
            {
                if (this._presetNumber != value)
                {
                    this._presetNumber = value;
                    this.OnPropertyChanged("PresetNumber");
                }
            }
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
