using System;
using System.Linq;
using System.Windows.Forms;
using AxCVClientControlLib;
using TordeNia.Enums;
using TordeNia.Models;
using TordeNia.Properties;
using TordeNia.UI.ViewModels;
using TordeNia.UI.ViewModels.VideoStrategies;
using VideoServerStandIn;
using Xunit;

namespace Tests
{
    // Replay from a live view's offset, and its speed commands.
    public class ReplayTests : IDisposable
    {
        private readonly VideoServer _server = Plugin.Server();
        private readonly PictureBox _pictureBox = Plugin.PictureBox();
        private readonly LiveVideoViewModel _live;
        private ReplayVideoViewModel _replay;

        public ReplayTests()
        {
            _live = new LiveVideoViewModel(Plugin.CameraConfig(2));
            _live.VideoControlViewModel.PlayVideo(_pictureBox.Handle);
        }

        public void Dispose()
        {
            _replay.Dispose();
            _live.Dispose();
            Plugin.Close(_pictureBox);
        }

        private AxCVVideo Replay(string label)
        {
            // Single throws unless exactly one offset carries that label.
            _replay = new ReplayVideoViewModel(_live.ReplayOffsets.Single(o => o.Label == label));
            _replay.VideoControlViewModel.PlayVideo(_pictureBox.Handle);
            // Returns the replay's viewer so that tests can read its rate, position and started
            // state.
            return _replay.VideoControlViewModel.PViewer;
        }

        [Fact]
        public void ReplayOffsetPlaysTheWindowBeforeTheServersTime()
        {
            AxCVVideo video = Replay("5 minutes ago");
            CameraModel camera = _replay.VideoControlViewModel.CameraModel;

            Assert.Equal(DisplayMode.ReplayRecordedVideo, camera.Mode);
            // The live view stays in live mode while the replay runs.
            Assert.Equal(DisplayMode.LiveVideo, _live.VideoControlViewModel.DisplayMode);
            // The window is exactly the offset's length, here 5 minutes from begin to end.
            Assert.Equal(TimeSpan.FromMinutes(5), camera.ReplayEndTime - camera.ReplayBeginTime);
            // The stand-in server's clock runs 90 s behind this machine's.
            Assert.InRange((_server.UtcNow - camera.ReplayEndTime).TotalSeconds, 0, 5);
            // The viewer starts at the beginning of the window, not at its end.
            Assert.Equal(camera.ReplayBeginTime, video.StartPosition());
            Assert.True(video.IsStarted);
            Assert.Same(_pictureBox, video.Parent);
            Assert.True(_replay.VideoControlViewModel.IsVisible);
            // Before any speed change the forward tooltip names the first step, 2x.
            Assert.Equal(Resources.PLUS_TWO, _replay.F2XToolTip);
        }

        [Fact]
        public void ForwardStepsUpToEightAndTheTooltipsFollow()
        {
            AxCVVideo video = Replay("1 minute ago");

            // Each forward press doubles the rate from 1 to 2, 4 and 8, and the tooltip names the
            // next step; a fourth press stays at 8.
            _replay.Forward2XCommand.Execute(null);
            Assert.Equal(2, video.Rate);
            Assert.Equal(Resources.PLUS_FOUR, _replay.F2XToolTip);
            _replay.Forward2XCommand.Execute(null);
            Assert.Equal(4, video.Rate);
            Assert.Equal(Resources.PLUS_EIGHT, _replay.F2XToolTip);
            _replay.Forward2XCommand.Execute(null);
            _replay.Forward2XCommand.Execute(null);
            Assert.Equal(8, video.Rate);

            // Pause stops playback and resets the forward tooltip to the 2x step.
            _replay.PauseCommand.Execute(null);
            Assert.False(video.IsStarted);
            Assert.Equal(Resources.PLUS_TWO, _replay.F2XToolTip);
            Assert.Equal(Resources.PAUSE_VIDEO, _replay.PauseToolTip);
            // Forward 1x restarts playback at normal rate after the pause.
            _replay.Forward1XCommand.Execute(null);
            Assert.Equal(1, video.Rate);
            Assert.True(video.IsStarted);
        }

        [Fact]
        public void ReverseSeeksBackButNeverBeforeTheStart()
        {
            AxCVVideo video = Replay("30 seconds ago");
            // From 20 s in, the position lands 10 to 12 s after the start following a 2x reverse,
            // then 7 to 9 s after a 1x reverse. Another 2x reverse is clamped to 0 to 1 s instead
            // of going before the start.
            video.Seek(video.StartPosition().AddSeconds(20));
            _replay.Reverse2XCommand.Execute(null);
            Assert.InRange((video.Position() - video.StartPosition()).TotalSeconds, 10, 12);
            _replay.Reverse1XCommand.Execute(null);
            Assert.InRange((video.Position() - video.StartPosition()).TotalSeconds, 7, 9);
            _replay.Reverse2XCommand.Execute(null);
            Assert.InRange((video.Position() - video.StartPosition()).TotalSeconds, 0, 1);
            // Reversing seeks without stopping playback.
            Assert.True(video.IsStarted);
        }

        [Fact]
        public void ReplayOfACameraUsesItsOwnTimes()
        {
            CameraModel camera = CameraModel.Parse(Plugin.CameraConfig(3).Root);
            // Begin and end times set on the camera are used as given, with no offset involved.
            camera.ReplayBeginTime = new DateTime(2026, 12, 1, 8, 0, 0);
            camera.ReplayEndTime = new DateTime(2026, 12, 1, 8, 10, 0);
            _replay = new ReplayVideoViewModel(camera);
            _replay.VideoControlViewModel.PlayVideo(_pictureBox.Handle);

            Assert.Equal(camera.ReplayBeginTime, _replay.VideoControlViewModel.PViewer.StartPosition());
            Assert.Equal((short)3, _replay.VideoControlViewModel.PViewer.Camera);
        }

        [Fact]
        public void AFailedConnectionShowsTheFailureNotTheReplay()
        {
            _replay = new ReplayVideoViewModel(CameraModel.Parse(Plugin.CameraConfig(3, "wrong").Root));
            VideoControlViewModel video = _replay.VideoControlViewModel;
            video.VideoPictureBoxHandle = _pictureBox.Handle;
            // Calls the replay strategy directly, so the message is the strategy's own failure
            // text, as in the live case.
            new ReplayVideoStrategy(video.CameraModel, video).Play();
            Assert.Null(video.PViewer);
            Assert.False(video.IsVisible);
            Assert.Equal("Failed To Connect", video.ProgressMessage);
        }
    }
}
