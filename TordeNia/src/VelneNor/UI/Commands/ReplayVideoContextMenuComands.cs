/*
 * Exposes six parameterless commands for a replay video context menu. Each property creates its
 * RelayCommand on first read and binds it to the matching private handler. Later reads return that
 * same instance, so bindings made at different times share one command object.
 */
using PluginSupport.Commands;
using TordeNia.Interfaces;
using TordeNia.UI.ViewModels;

namespace VelneNor.UI.Commands
{
    public class ReplayVideoContextMenuComands : IReplayVideoContextMenuCommands
    {
        private readonly VideoControlViewModel _viewModel;
        private RelayCommand _copyClipBoardCommand;
        private RelayCommand _printImageCommand;
        private RelayCommand _saveImageCommand;
        private RelayCommand _exportVideoCommand;
        private RelayCommand _markStopCommand;
        private RelayCommand _markStartCommand;

        /// <summary>
        /// The view model is kept for the lifetime of these commands. No command is built until its
        /// property is first read.
        /// </summary>
        public ReplayVideoContextMenuComands(VideoControlViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public System.Windows.Input.ICommand CopyClipBoardCommand
        {
            get
            {
                if (_copyClipBoardCommand == null)
                {
                    _copyClipBoardCommand = new RelayCommand(CopyClipBoard);
                }
                return _copyClipBoardCommand;
            }
        }

        public System.Windows.Input.ICommand ExportVideoCommand
        {
            get
            {
                if (_exportVideoCommand == null)
                {
                    _exportVideoCommand = new RelayCommand(ExportVideo);
                }
                return _exportVideoCommand;
            }
        }

        public System.Windows.Input.ICommand MarkStartCommand
        {
            get
            {
                if (_markStartCommand == null)
                {
                    _markStartCommand = new RelayCommand(MarkStart);
                }
                return _markStartCommand;
            }
        }

        public System.Windows.Input.ICommand MarkStopCommand
        {
            get
            {
                if (_markStopCommand == null)
                {
                    _markStopCommand = new RelayCommand(MarkStop);
                }
                return _markStopCommand;
            }
        }

        public System.Windows.Input.ICommand PrintImageCommand
        {
            get
            {
                if (_printImageCommand == null)
                {
                    _printImageCommand = new RelayCommand(PrintImage);
                }
                return _printImageCommand;
            }
        }

        public System.Windows.Input.ICommand SaveImageCommand
        {
            get
            {
                if (_saveImageCommand == null)
                {
                    _saveImageCommand = new RelayCommand(SaveImage);
                }
                return _saveImageCommand;
            }
        }

        private void CopyClipBoard()
        {
        }

        private void PrintImage()
        {
        }

        private void SaveImage()
        {
        }

        private void ExportVideo()
        {
        }

        private void MarkStop()
        {
        }

        private void MarkStart()
        {
        }
    }
}
