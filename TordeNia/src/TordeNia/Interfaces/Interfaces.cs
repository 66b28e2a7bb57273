using System.Windows.Input;

namespace TordeNia.Interfaces
{
    /// <summary>Pan, tilt and zoom of a live camera view.</summary>
    public interface ILiveVideoCameraCommands
    {
        bool IsPtzEnabled { get; }

        ICommand MoveCommand { get; }

        ICommand StopMovingCommand { get; }

        ICommand ZoomCommand { get; }

        void Zoom(int value);
    }

    /// <summary>The live view's context menu.</summary>
    public interface ILiveVideoContexMenuCommands
    {
        bool IsPtzEnabled { get; }

        ICommand GotoPresetCommand { get; }

        ICommand ReplayCommand { get; }
    }

    /// <summary>The replay view's context menu.</summary>
    public interface IReplayVideoContextMenuCommands
    {
        ICommand CopyClipBoardCommand { get; }

        ICommand ExportVideoCommand { get; }

        ICommand MarkStartCommand { get; }

        ICommand MarkStopCommand { get; }

        ICommand PrintImageCommand { get; }

        ICommand SaveImageCommand { get; }
    }
}
