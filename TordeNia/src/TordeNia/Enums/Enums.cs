namespace TordeNia.Enums
{
    /// <summary>Result of a call to the video server.</summary>
    public enum ResultCode
    {
        ResultCode_Success,
        ResultCode_Failure
    }

    /// <summary>What a camera view shows; the video strategy is chosen from it.</summary>
    public enum DisplayMode
    {
        Configuration,
        LiveVideo,
        RecordedVideo,
        RecordedVideoClip,
        ReplayRecordedVideo
    }

    /// <summary>Replay speeds; each value is the rate passed on to the video control.</summary>
    public enum PlaySpeed
    {
        Stop = 0,
        Forward1X = 1,
        Forward2X = 2,
        Forward4X = 4,
        Forward8X = 8,
        Reverse1X = -1,
        Reverse2X = -2,
        Reverse4X = -4,
        Reverse8X = -8
    }

    /// <summary>The regions over a live video, each a direction the camera moves in.</summary>
    public enum PtzHoverRegion
    {
        PanLeft,
        PanRight,
        TiltUp,
        TiltDown,
        PanLeftTiltUp,
        PanRightTiltUp,
        PanLeftTiltDown,
        PanRightTiltDown
    }

    /// <summary>Level of a log entry.</summary>
    public enum LogTypes
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
