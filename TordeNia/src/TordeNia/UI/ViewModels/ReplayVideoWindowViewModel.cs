/*
 * Holds a ReplayVideoViewModel for a replay window and passes Dispose on to it. The property is
 * settable, so Dispose disposes whichever instance is held at that moment, and does nothing when
 * it is null.
 */
namespace TordeNia.UI.ViewModels
{
    using System;
    using PluginSupport.ViewModels;

    public class ReplayVideoWindowViewModel : LockUnlockViewModel, IDisposable
    {
        public ReplayVideoWindowViewModel(ReplayVideoViewModel viewModel)
        {
            VelneNor.Log.Info("ReplayVideoWindowViewModel.ReplayVideoWindowViewModel - constructor execution");
            this.ReplayVideoViewModel = viewModel;
        }

        public ReplayVideoViewModel ReplayVideoViewModel { get; set; }

        public void Dispose()
        {
            if (this.ReplayVideoViewModel != null)
            {
                if (this.ReplayVideoViewModel != null)
                {
                    this.ReplayVideoViewModel.Dispose();
                }
            }
        }
    }
}
