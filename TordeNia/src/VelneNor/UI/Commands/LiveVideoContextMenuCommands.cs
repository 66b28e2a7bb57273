/*
 * Provides the live video context menu's commands. One opens a modal preset window and the other
 * opens a replay window for a chosen offset. Both commands are created lazily on first read, and
 * both work from the view model passed at construction.
 */
using PluginSupport.Commands;
using System;
using System.Windows.Input;
using TordeNia;
using TordeNia.Enums;
using TordeNia.Models;
using TordeNia.UI.ViewModels;
using TordeNia.UI.Views;

namespace VelneNor.UI.Commands
{
    public class LiveVideoContextMenuCommands : TordeNia.Interfaces.ILiveVideoContexMenuCommands
    {
        private readonly VideoControlViewModel _viewModel;
        private RelayCommand _gotoPresetCommand;
        private RelayCommand<ReplayOffset> _replayCommand;

        public LiveVideoContextMenuCommands(VideoControlViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// This reads through to the view model on each access and is not cached.
        /// </summary>
        public bool IsPtzEnabled
        {
            get { return _viewModel.IsPtzEnabled; }
        }

        public ICommand GotoPresetCommand
        {
            get
            {
                if (_gotoPresetCommand == null)
                {
                    _gotoPresetCommand = new RelayCommand(GotoPreset);
                }
                return _gotoPresetCommand;
            }
        }

        /// <summary>
        /// The parameter is the ReplayOffset that is passed to a new ReplayVideoViewModel.
        /// </summary>
        public ICommand ReplayCommand
        {
            get
            {
                if (_replayCommand == null)
                {
                    _replayCommand = new RelayCommand<ReplayOffset>(Replay);
                }
                return _replayCommand;
            }
        }

        /// <summary>
        /// ShowDialog blocks until the preset window closes. The window receives the same view
        /// model that these commands hold.
        /// </summary>
        private void GotoPreset()
        {
            var window = new GotoPresetWindow(_viewModel);
            window.ShowDialog();
        }

        /// <summary>
        /// Each call builds a new view model and a new window, and Show returns without waiting, so
        /// several replay windows can be open at once. Exceptions raised while creating or showing
        /// them are logged and not rethrown.
        /// </summary>
        private void Replay(ReplayOffset replayOffset)
        {
            try
            {
                TordeNia.VelneNor.WriteToLog("LiveVideoContextMenuCommands Replay Start", LogTypes.Debug);
                var vm = new ReplayVideoViewModel(replayOffset);
                var window = new ReplayVideoWindow(vm);
                window.Show();
                TordeNia.VelneNor.WriteToLog("LiveVideoContextMenuCommands Replay Complete", LogTypes.Debug);

            }
            catch (Exception ex)
            {
                TordeNia.VelneNor.WriteToLog(ex);
            }
        }
    }
}
