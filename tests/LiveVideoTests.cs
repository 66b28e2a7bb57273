using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using TordeNia;
using TordeNia.Enums;
using TordeNia.Models;
using TordeNia.UI.ViewModels;
using VelneNor.UI.ViewModels.VideoStrategies;
using VideoServerStandIn;
using Xunit;

namespace Tests
{
    // Live video, PTZ and presets.
    public class LiveVideoTests : IDisposable
    {
        private readonly VideoServer _server = Plugin.Server();
        private readonly PictureBox _pictureBox = Plugin.PictureBox();
        private readonly List<string> _changed = new List<string>();
        /// <summary>
        /// Set by Play, or directly by a test that bypasses Play.
        /// </summary>
        private LiveVideoViewModel _live;

        private VideoControlViewModel Play(int camera, string password = "admin")
        {
            _live = new LiveVideoViewModel(Plugin.CameraConfig(camera, password));
            // Subscribed before PlayVideo, so notifications raised while connecting are recorded
            // too.
            _live.VideoControlViewModel.PropertyChanged += (sender, e) => _changed.Add(e.PropertyName);
            // PlayVideo takes the raw window handle, yet the first test finds the viewer parented
            // to the picture box itself.
            _live.VideoControlViewModel.PlayVideo(_pictureBox.Handle);
            return _live.VideoControlViewModel;
        }

        public void Dispose()
        {
            _live.Dispose();
            Plugin.Close(_pictureBox);
        }

        [Fact]
        public void LiveVideoPlaysIntoThePictureBox()
        {
            VideoControlViewModel video = Play(2);

            Assert.Equal(DisplayMode.LiveVideo, video.DisplayMode);
            Assert.True(video.IsVisible);
            Assert.False(video.IsConnectionProgress);
            Assert.Equal(600, video.VideoWidth);
            Assert.Equal(480, video.VideoHeight);
            Assert.True(video.IsPtzEnabled);
            Assert.Contains("IsPtzEnabled", _changed);
            Assert.NotNull(video.PtzWrapper);
            Assert.Same(_pictureBox, video.PViewer.Parent);
            Assert.True(video.PViewer.IsLive);
            Assert.Equal((short)2, video.PViewer.Camera);
            // Five replay offsets are offered; ReplayTests picks one of them by its label.
            Assert.Equal(5, _live.ReplayOffsets.Count);
        }

        [Fact]
        public void RefusedLoginPlaysNothing()
        {
            VideoControlViewModel video = Play(2, "wrong");
            Assert.False(video.IsVisible);
            Assert.Null(video.PViewer);
            // Going through PlayVideo gives "Not Connected."; the next test calls the strategy
            // directly and gets "Failed To Connect" instead.
            Assert.Equal("Not Connected.", video.ProgressMessage);
            Assert.Contains("ProgressMessage", _changed);
        }

        [Fact]
        public void AFailedConnectionShowsTheFailureNotTheVideo()
        {
            _live = new LiveVideoViewModel(Plugin.CameraConfig(2, "wrong"));
            VideoControlViewModel video = _live.VideoControlViewModel;
            video.VideoPictureBoxHandle = _pictureBox.Handle;
            // Setting the handle and calling the strategy's Play directly skips PlayVideo, so this
            // checks the strategy's own failure path.
            new LiveVideoStrategy(video.CameraModel, video).Play();
            Assert.Null(video.PViewer);
            Assert.False(video.IsVisible);
            Assert.Equal("Failed To Connect", video.ProgressMessage);
        }

        [Fact]
        public void MoveStartsOnceUntilStopMoving()
        {
            VideoControlViewModel video = Play(2);
            StandInCamera parking = _server.Cameras[1];

            video.LiveVideoCommands.MoveCommand.Execute(PtzHoverRegion.PanLeftTiltUp);
            Plugin.WaitFor(() => parking.Pan == -500 && parking.Tilt == -500);
            // Issued while the first move is still running; after StopMoving both axes must be
            // back at 0.
            video.LiveVideoCommands.MoveCommand.Execute(PtzHoverRegion.PanRight);
            video.LiveVideoCommands.StopMovingCommand.Execute(null);
            Plugin.WaitFor(() => parking.Pan == 0 && parking.Tilt == 0);

            // After a stop a new move starts again, and a tilt-only region leaves Pan at 0.
            video.LiveVideoCommands.MoveCommand.Execute(PtzHoverRegion.TiltDown);
            Plugin.WaitFor(() => parking.Tilt == 500);
            Assert.Equal(0, parking.Pan);
        }

        [Fact]
        public void LosingPtzOrItsWrapperWhileMovingNeitherCrashesNorLeavesTheCameraMoving()
        {
            VideoControlViewModel video = Play(2);
            StandInCamera parking = _server.Cameras[1];

            video.LiveVideoCommands.MoveCommand.Execute(PtzHoverRegion.PanLeft);
            Plugin.WaitFor(() => parking.Pan == -500);
            // Turning PTZ off mid-move must not block the stop: the camera still returns to Pan 0.
            video.IsPtzEnabled = false;
            video.LiveVideoCommands.StopMovingCommand.Execute(null);
            Plugin.WaitFor(() => parking.Pan == 0);

            video.IsPtzEnabled = true;
            // With no wrapper the move has nothing to send through; the fixed 200 ms sleep gives
            // any stray move time to show before Tilt is read.
            video.PtzWrapper = null;
            video.LiveVideoCommands.MoveCommand.Execute(PtzHoverRegion.TiltUp);
            Thread.Sleep(200);
            Assert.Equal(0, parking.Tilt);
        }

        [Fact]
        public void ZoomHoldsAtLeast20MillisecondsInTheSignsDirection()
        {
            VideoControlViewModel video = Play(3);
            StandInCamera lobby = _server.Cameras[2];

            // The stop is sent no sooner than the magnitude in ms after the command.
            DateTime sent = DateTime.UtcNow;
            // Only the sign reaches the camera as direction: 5 and -300 both arrive as a zoom of
            // ±1500, and the magnitude sets the hold time alone.
            video.LiveVideoCommands.ZoomCommand.Execute(5);
            Plugin.WaitFor(() => lobby.ZoomStopped != null);
            Assert.Equal(1500, lobby.LastZoom);
            // 5 is below the 20 ms floor, so the hold is 20 ms; 19 leaves a millisecond of clock
            // rounding.
            Assert.True((lobby.ZoomStopped.Value - sent).TotalMilliseconds >= 19);

            // Cleared so that the wait below sees only the second zoom's stop.
            lobby.ZoomStopped = null;
            sent = DateTime.UtcNow;
            video.LiveVideoCommands.ZoomCommand.Execute(-300);
            Plugin.WaitFor(() => lobby.ZoomStopped != null);
            Assert.Equal(-1500, lobby.LastZoom);
            // -300 holds 300 ms, checked as 299 with the same millisecond of slack.
            Assert.True((lobby.ZoomStopped.Value - sent).TotalMilliseconds >= 299);
        }

        [Fact]
        public void GotoPresetSendsTheCameraThere()
        {
            var preset = new GotoPresetViewModel(Play(2)) { PresetNumber = 4 };
            preset.GotoPresetCommand.Execute(null);
            Assert.Equal((short)4, _server.Cameras[1].Preset);
        }

        [Fact]
        public void PtzIsRefusedForACameraWithoutIt()
        {
            VideoControlViewModel video = Play(1);
            Assert.False(video.IsPtzEnabled);
            Assert.False(video.PtzWrapper.StartMoving(PtzHoverRegion.PanLeft));
            Assert.False(video.PtzWrapper.Zoom(1));
            Assert.False(video.PtzWrapper.GotoPreset(2));
            Assert.Null(_server.Cameras[0].Preset);
            Assert.Null(_server.Cameras[0].ZoomStarted);
        }
    }
}
