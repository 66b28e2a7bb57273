/*
 * A preset configuration control that keeps its data context, cast to GotoPresetConfigViewModel,
 * in a field each time the context changes. It also offers a PropertyChanged event, which
 * OnPropertyChanged raises with the given property name.
 */
using System.ComponentModel;
using System.Windows.Controls;
using TordeNia.UI.ViewModels;

namespace TordeNia.UI.Views
{
    /// <summary>
    /// Interaction logic for GotoPresetConfig.xaml
    /// </summary>
    public partial class GotoPresetConfig : UserControl
    {
        private GotoPresetConfigViewModel _viewModel;

        public GotoPresetConfig()
        {
            this.InitializeComponent();
            this.DataContextChanged += GotoPresetConfigDataContextChanged;
        }

        void GotoPresetConfigDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The as cast leaves the field null when the new context is null or not a
            // GotoPresetConfigViewModel.
            this._viewModel = this.DataContext as GotoPresetConfigViewModel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first stops a subscriber removed between the check
            // and the call from causing a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
