/*
 * Chooses the video strategy for a VideoControlViewModel from the camera's display mode.
 * Configuration and live modes get a live strategy; the recorded, clip and replay modes get
 * ReplayVideoStrategy.
 */
namespace TordeNia.UI.ViewModels.VideoStrategies
{
    using TordeNia.Enums;
    using TordeNia.Models;

    public static class Factory
    {
        public static VideoStrategyBase Create(CameraModel model, VideoControlViewModel viewModel)
        {
            VideoStrategyBase result = null;

            switch (model.Mode)
            {
                case DisplayMode.Configuration:
                case DisplayMode.LiveVideo:
                    result = new global::VelneNor.UI.ViewModels.VideoStrategies.LiveVideoStrategy(model, viewModel);
                    break;
                case DisplayMode.RecordedVideo:
                case DisplayMode.RecordedVideoClip:
                case DisplayMode.ReplayRecordedVideo:
                    result = new ReplayVideoStrategy(model, viewModel);
                    break;
            }

            // Any other mode leaves result null, so the caller receives null rather than an
            // exception.
            return result;
        }
    }
}
