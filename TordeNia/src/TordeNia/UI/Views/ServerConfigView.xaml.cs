/*
 * A server configuration control whose view model, passed to the constructor, becomes its data
 * context. Dispose disposes that context when it implements IDisposable.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TordeNia.UI.ViewModels;

namespace TordeNia.UI.Views
{
    /// <summary>
    /// Interaction logic for ServerConfigView.xaml
    /// </summary>
    public partial class ServerConfigView : UserControl
    {
        public ServerConfigView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent before the data context is set.
        /// </summary>
        public ServerConfigView(ServerConfigViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }

        public void Dispose()
        {
            if (this.DataContext is IDisposable)
            {
                (this.DataContext as IDisposable).Dispose();
            }
        }
    }
}
