/*
 * Holds the preset number that the go-to-preset action is configured with, and raises
 * PropertyChanged when that number changes so bound views update.
 */
namespace TordeNia.UI.ViewModels
{
    using PluginSupport.ViewModels;

    /// <summary>
    /// View model of the go-to-preset action's configuration: the preset number.
    /// </summary>
    public class GotoPresetConfigViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Starts at 1, the lowest value PresetNumberUpDown allows.
        /// </summary>
        private int _presetNumber = 1;

        public int PresetNumber
        {
            get
            {
                return this._presetNumber;
            }

            set
            {
                // Setting the same value raises no notification, which stops two-way bindings from
                // echoing the change back.
                if (this._presetNumber != value)
                {
                    this._presetNumber = value;
                    this.OnPropertyChanged("PresetNumber");
                }
            }
        }
    }
}
