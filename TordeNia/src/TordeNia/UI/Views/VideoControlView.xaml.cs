using System;
using System.Windows;
using System.Windows.Controls;
using TordeNia.Enums;
using TordeNia.Interfaces;
using TordeNia.UI.ViewModels;
using Forms = System.Windows.Forms;

namespace TordeNia.UI.Views
{
    /// <summary>
    /// The video part of the live and replay views: a picture box that the VideoControlViewModel
    /// plays into once it is shown. Given PtzCommands (the live view does), the mouse over the
    /// video moves the camera towards the region it is in, and the wheel zooms.
    /// </summary>
    public partial class VideoControlView : UserControl
    {
        public static readonly DependencyProperty PtzCommandsProperty = DependencyProperty.Register(
            "PtzCommands", typeof(ILiveVideoCameraCommands), typeof(VideoControlView));

        /// <summary>The regions over the video by third of its width (column) and height (row).</summary>
        private static readonly PtzHoverRegion?[,] Regions =
        {
            { PtzHoverRegion.PanLeftTiltUp, PtzHoverRegion.PanLeft, PtzHoverRegion.PanLeftTiltDown },
            { PtzHoverRegion.TiltUp, null, PtzHoverRegion.TiltDown },
            { PtzHoverRegion.PanRightTiltUp, PtzHoverRegion.PanRight, PtzHoverRegion.PanRightTiltDown }
        };

        private PtzHoverRegion? _region;

        private bool _played;

        public VideoControlView()
        {
            this.InitializeComponent();
            // The video control is docked into the box and takes the mouse over it.
            this._pictureBox.ControlAdded += (sender, e) => this.HookMouse(e.Control);
            this.HookMouse(this._pictureBox);
        }

        public ILiveVideoCameraCommands PtzCommands
        {
            get { return (ILiveVideoCameraCommands)this.GetValue(PtzCommandsProperty); }
            set { this.SetValue(PtzCommandsProperty, value); }
        }

        private void VideoControlViewLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as VideoControlViewModel;
            if (viewModel != null && !this._played)
            {
                this._played = true;
                viewModel.PlayVideo(this._pictureBox.Handle);
            }
        }

        private void VideoControlViewUnloaded(object sender, RoutedEventArgs e)
        {
            this._windowsFormsHost.Dispose();
        }

        private void HookMouse(Forms.Control control)
        {
            control.MouseMove += this.VideoMouseMove;
            control.MouseLeave += (sender, e) => this.Hover(null);
            control.MouseWheel += (sender, e) =>
            {
                if (this.PtzCommands != null)
                {
                    this.PtzCommands.ZoomCommand.Execute(e.Delta);
                }
            };
        }

        private void VideoMouseMove(object sender, Forms.MouseEventArgs e)
        {
            var control = (Forms.Control)sender;
            int column = Math.Min(2, Math.Max(0, e.X * 3 / Math.Max(1, control.Width)));
            int row = Math.Min(2, Math.Max(0, e.Y * 3 / Math.Max(1, control.Height)));
            this.Hover(Regions[column, row]);
        }

        private void Hover(PtzHoverRegion? region)
        {
            if (this.PtzCommands == null || region == this._region)
            {
                return;
            }

            if (this._region != null)
            {
                this.PtzCommands.StopMovingCommand.Execute(null);
            }

            this._region = region;
            if (region != null)
            {
                this.PtzCommands.MoveCommand.Execute(region.Value);
            }
        }
    }
}
