using System;
using AxCVClientControlLib;
using TordeNia.Enums;
using TordeNia.Models;

namespace Salient
{
    /// <summary>
    /// Access to the video server that the video strategies and view models use.
    /// </summary>
    public interface ISalientAPIWrapper
    {
        ResultCode TestLogin(ServerModel server);

        AxCVVideo PlayLiveVideo(IntPtr videoPictureBoxHandle, CameraModel camera);

        AxCVVideo ReplayVideo(IntPtr videoPictureBoxHandle, CameraModel camera, DateTime beginTime, DateTime endTime);
    }

    /// <summary>
    /// A camera as the server lists it. A struct, so an unfilled slot of the list reads LogicalID 0.
    /// </summary>
    public struct CameraDetails
    {
        public string DeviceID;
        public uint LogicalID;
        public string Name;
        public string Desc;
        public int GlobalNumber;
        public bool IsActive;
        public bool IsPTZEnabled;
    }
}
