/*
 * Turns pan, tilt and zoom commands from a live video view into calls on the view model's
 * PtzWrapper, with each camera call run on a thread-pool thread so the caller returns at once.
 * Move and StopMoving share the _isCameraMoving flag, so one StartMoving is issued per move and a
 * StopMoving is sent only after a move was started. Zoom is timed: ZoomThread starts a zoom
 * direction, sleeps for the requested number of milliseconds, then queues a stop. Each worker
 * checks IsDisposed and PtzWrapper again before it touches the camera, because the view can be
 * disposed between queueing and running.
 */
using System;
using System.Diagnostics;
using System.Threading;
using PluginSupport.Commands;
using TordeNia.Enums;
using TordeNia.Interfaces;
using TordeNia.UI.ViewModels;

namespace TordeNia.UI.Commands
{
    public class LiveVideoCameraCommands : ILiveVideoCameraCommands
    {
        private readonly VideoControlViewModel _viewModel;
        private RelayCommand<PtzHoverRegion> _moveCommand;
        private RelayCommand _stopMovingCommand;
        private RelayCommand<int> _zoomCommand;
        /// <summary>
        /// Move sets this when it queues a StartMoving, and StopMoving clears it. While it is set,
        /// further Move calls are dropped, so repeated hover events do not restart the move.
        /// </summary>
        private bool _isCameraMoving;

        public LiveVideoCameraCommands(VideoControlViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// This reads through to the view model on each access. Move checks it before starting a
        /// move, but StopMoving does not.
        /// </summary>
        public bool IsPtzEnabled
        {
            get { return _viewModel.IsPtzEnabled; }
        }

        /// <summary>
        /// The command is created on first read and cached, so every binding gets the same
        /// instance. Its parameter is the hover region passed on to StartMoving.
        /// </summary>
        public System.Windows.Input.ICommand MoveCommand
        {
            get
            {
                if (_moveCommand == null)
                {
                    _moveCommand = new RelayCommand<PtzHoverRegion>(Move);
                }
                return _moveCommand;
            }
        }

        public System.Windows.Input.ICommand StopMovingCommand
        {
            get
            {
                if (_stopMovingCommand == null)
                {
                    _stopMovingCommand = new RelayCommand(StopMoving);
                }
                return _stopMovingCommand;
            }
        }

        /// <summary>
        /// The int parameter is a signed duration in milliseconds, which ZoomThread interprets.
        /// </summary>
        public System.Windows.Input.ICommand ZoomCommand
        {
            get
            {
                if (_zoomCommand == null)
                {
                    _zoomCommand = new RelayCommand<int>(Zoom);
                }
                return _zoomCommand;
            }
        }

        /// <summary>
        /// Timing and camera calls happen on a pool thread. An exception raised while queueing is
        /// logged and not rethrown.
        /// </summary>
        public void Zoom(int value)
        {
            try
            {
                VelneNor.WriteToLog("LiveVideoCameraCommands Zoom", LogTypes.Debug);
                ThreadPool.QueueUserWorkItem(ZoomThread, value);
            }
            catch (Exception ex)
            {
                VelneNor.WriteToLog(ex);
            }
        }

        private void ZoomThread(object parameter)
        {
            if (!_viewModel.IsDisposed)
            {
                var value = (int) parameter;
                // Small magnitudes are raised to 20 ms and keep their sign, so 5 becomes 20 and -7
                // becomes -20. Zero stays zero because Math.Sign(0) is 0, and it falls to the
                // stop-only branch.
                if (Math.Abs(value) < 20) value = Math.Sign(value) * 20;

                // A positive value sends Zoom(1) and a negative value sends Zoom(2), and each is
                // followed by Zoom(0) after the sleep. For example, -300 starts Zoom(2), waits 300
                // ms, then queues the stop.
                if (value > 0)
                {
                    ThreadPool.QueueUserWorkItem(StartUnzoom);
                    // This blocks the current pool thread for the zoom duration. The camera keeps
                    // zooming until StopZoom runs.
                    Thread.Sleep(Math.Abs(value));
                    ThreadPool.QueueUserWorkItem(StopZoom);
                }
                else if (value < 0)
                {
                    ThreadPool.QueueUserWorkItem(StartZoom);
                    Thread.Sleep(Math.Abs(value));
                    ThreadPool.QueueUserWorkItem(StopZoom);
                }
                else
                {
                    // A zero request only sends Zoom(0), and it does so on a dedicated thread
                    // instead of the pool.
                    var thread = new Thread(StopZoom);
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Zoom(2) is sent for negative requests. A NullReferenceException from the wrapper is
        /// written to Trace and swallowed, and other exceptions are not caught here.
        /// </summary>
        private void StartZoom(object o)
        {
            if (!_viewModel.IsDisposed && _viewModel.PtzWrapper != null)
            {
                try
                {
                    _viewModel.PtzWrapper.Zoom(2);
                }
                catch (NullReferenceException e)
                {
                    Trace.Write(e.Message);
                }
            }
        }

        /// <summary>
        /// Zoom(0) ends the zoom in progress. It runs after every timed zoom and also for zero
        /// requests.
        /// </summary>
        private void StopZoom(object o)
        {
            if (!_viewModel.IsDisposed && _viewModel.PtzWrapper != null)
            {
                try
                {
                    _viewModel.PtzWrapper.Zoom(0);
                }
                catch (NullReferenceException e)
                {
                    Trace.Write(e.Message);
                }
            }
        }

        /// <summary>
        /// Zoom(1) is sent for positive requests.
        /// </summary>
        private void StartUnzoom(object o)
        {
            if (!_viewModel.IsDisposed && _viewModel.PtzWrapper != null)
            {
                try
                {
                    _viewModel.PtzWrapper.Zoom(1);
                }
                catch (NullReferenceException e)
                {
                    Trace.Write(e.Message);
                }
            }
        }

        /// <summary>
        /// StartMoving is queued only when the view is live, PTZ is enabled and no move is already
        /// marked active. The flag is set before queueing, so a second call that arrives before the
        /// worker runs is ignored.
        /// </summary>
        private void Move(PtzHoverRegion direction)
        {
            try
            {
                VelneNor.WriteToLog("LiveVideoCameraCommands Move _viewModel.IsDisposed=" + _viewModel.IsDisposed + " IsPtzEnabled=" + IsPtzEnabled + " _isCameraMoving=" + _isCameraMoving, LogTypes.Debug);
                if (!_viewModel.IsDisposed && IsPtzEnabled)
                {
                    if (!_isCameraMoving)
                    {
                        _isCameraMoving = true;
                        ThreadPool.QueueUserWorkItem(MoveThread, direction);
                    }
                }
            }
            catch (Exception ex)
            {
                VelneNor.WriteToLog(ex);
            }
        }

        /// <summary>
        /// The flag is cleared before the stop is queued, so the next Move can start a new
        /// movement.
        /// </summary>
        private void StopMoving()
        {
            try
            {
                VelneNor.WriteToLog("LiveVideoCameraCommands StopMoving _viewModel.IsDisposed=" + _viewModel.IsDisposed + " IsPtzEnabled=" + IsPtzEnabled + " _isCameraMoving=" + _isCameraMoving, LogTypes.Debug);
                // A started move is stopped even when PTZ was disabled meanwhile. If the view is
                // disposed at this point, the flag stays set and later Move calls are ignored.
                if (!_viewModel.IsDisposed)
                {
                    if (_isCameraMoving)
                    {
                        _isCameraMoving = false;
                        ThreadPool.QueueUserWorkItem(StopMoveThread);
                    }
                }
            }
            catch (Exception ex)
            {
                VelneNor.WriteToLog(ex);
            }
        }

        /// <summary>
        /// The boxed parameter is cast back to PtzHoverRegion. If the view was disposed or the
        /// wrapper is null by this time, nothing is sent, and _isCameraMoving stays set until
        /// StopMoving runs.
        /// </summary>
        private void MoveThread(object parameter)
        {
            if (!_viewModel.IsDisposed && _viewModel.PtzWrapper != null)
            {
                var direction = (PtzHoverRegion) parameter;
                _viewModel.PtzWrapper.StartMoving(direction);
            }
        }

        /// <summary>
        /// StopMoving is sent only if the view is still live and the wrapper exists.
        /// </summary>
        private void StopMoveThread(object o)
        {
            if (!_viewModel.IsDisposed && _viewModel.PtzWrapper != null)
            {
                _viewModel.PtzWrapper.StopMoving();
            }
        }
    }
}
