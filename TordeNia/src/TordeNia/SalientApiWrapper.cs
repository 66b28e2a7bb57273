/*
 * Drives cameras through the Salient control libraries. Live and recorded video are shown by
 * setting up each camera's own video control and binding it to a window handle, and clips are
 * recorded by raising and lowering a server alarm. The server's cameras are also listed into an
 * addnodes XML tree. ReplayVideo, PlayLiveVideo, CreateVideoClip, DiscoverDescendents and the
 * CameraPtz constructor all call TestLogin first when the server's IsConnected flag is false. The
 * camera's Axcvvideo control carries video and movement commands, while its Server's Ccvserver
 * object carries alarms, presets and camera queries.
 */
using System;
using System.Xml.Linq;
using AxCVClientControlLib;
using Salient;
using TordeNia.Enums;
using TordeNia.Models;
using System.Threading;
using CVClientControlLib;
using System.Windows.Forms;
using TordeNia.Helpers;

namespace TordeNia
{
    public partial class SalientApiWrapper : ISalientAPIWrapper
    {
        private delegate void controlDelegate(AxCVVideo axCVVideo, IntPtr videoPictureBoxHandle);

        #region Public functions

        public SalientApiWrapper()
        {

        }

        /// <summary>
        /// Returns the camera's Axcvvideo control playing the span from beginTime to endTime, or
        /// null when a needed login does not return success. Exceptions are only logged, so the
        /// control is still returned and the caller cannot tell a failed playback from a started
        /// one.
        /// </summary>
        public AxCVVideo ReplayVideo(IntPtr videoPictureBoxHandle, CameraModel camera, DateTime beginTime, DateTime endTime)
        {
            try
            {
                VelneNor.Log.Info("Start SalientApiWrapper.ReplayVideo(...). beginTime = " + beginTime.ToString());

                ResultCode result = ResultCode.ResultCode_Success;

                // Login is tried only when the server is flagged as disconnected; otherwise result
                // stays Success and playback goes ahead without checking the server.
                if (!camera.Server.IsConnected)
                {
                    result = this.TestLogin(camera.Server);
                }

                if (result != ResultCode.ResultCode_Success)
                {
                    VelneNor.Log.Info("End SalientApiWrapper.ReplayVideo(...). beginTime = " + beginTime.ToString());
                    return null;
                }

                setControl(camera.Axcvvideo, videoPictureBoxHandle);

                camera.Axcvvideo.Server = camera.Server.HostOrIP;
                camera.Axcvvideo.Username = camera.Server.UserName;
                camera.Axcvvideo.Password = camera.Server.Password;
                // A LogicalId outside the short range throws here; the catch below logs it and the
                // control is returned without playback.
                camera.Axcvvideo.Camera = Convert.ToInt16(camera.LogicalId);

                camera.Axcvvideo.Playback(beginTime, endTime);

                VelneNor.Log.Info("End SalientApiWrapper.ReplayVideo(...). beginTime = " + beginTime.ToString());
            }
            catch (Exception exc)
            {
                VelneNor.WriteToLog(exc);
            }

            return camera.Axcvvideo;
        }

        /// <summary>
        /// Same steps as ReplayVideo, but Connect starts the live stream instead of Playback; it
        /// returns null only when a needed login fails, and exceptions are logged with the control
        /// still returned.
        /// </summary>
        public AxCVVideo PlayLiveVideo(IntPtr videoPictureBoxHandle, CameraModel camera)
        {
            try
            {
                VelneNor.Log.Info("Start SalientApiWrapper.PlayLiveVideo(...). videoPictureBoxHandle = " + videoPictureBoxHandle.ToString());

                ResultCode result = ResultCode.ResultCode_Success;

                if (!camera.Server.IsConnected)
                {
                    result = TestLogin(camera.Server);
                }

                if (result != ResultCode.ResultCode_Success)
                {
                    VelneNor.Log.Info("Finish SalientApiWrapper.PlayLiveVideo(...). Error connecting to Salient Server.");
                    return null;
                }
                setControl(camera.Axcvvideo, videoPictureBoxHandle);
                camera.Axcvvideo.Server = camera.Server.HostOrIP;
                camera.Axcvvideo.Username = camera.Server.UserName;
                camera.Axcvvideo.Password = camera.Server.Password;
                camera.Axcvvideo.Camera = Convert.ToInt16(camera.LogicalId);
                camera.Axcvvideo.Connect();

                VelneNor.Log.Info("Finish SalientApiWrapper.PlayLiveVideo(...).");
            }
            catch (Exception exc)
            {
                VelneNor.WriteToLog(exc);
            }

            return camera.Axcvvideo;
        }

        /// <summary>
        /// Records a clip by starting the server alarm for the camera, blocking the calling thread
        /// for PostRecordTime seconds, then stopping it; a PostRecordTime of 10 sleeps 10000 ms
        /// between StartAlarm and StopAlarm. Nothing is returned or caught, so a failed login
        /// silently skips recording.
        /// </summary>
        public void CreateVideoClip(CameraModel camera)
        {
            VelneNor.Log.Info("Start SalientApiWrapper.CreateVideoClip(...).");

            if (!camera.Server.IsConnected)
            {
                TestLogin(camera.Server);
            }

            // This second check, not the result of TestLogin, decides whether recording happens.
            if (camera.Server.IsConnected)
            {
                camera.Server.Ccvserver.StartAlarm(Convert.ToInt16(camera.LogicalId));
                try
                {
                    // A missing or negative PostRecordTime throws here; the alarm is still stopped.
                    Thread.Sleep(camera.PostRecordTime.Value * 1000);
                }
                finally
                {
                    camera.Server.Ccvserver.StopAlarm(Convert.ToInt16(camera.LogicalId));
                }
            }
            
            VelneNor.Log.Info("Finish SalientApiWrapper.CreateVideoClip(...).");
        }

        /// <summary>
        /// Builds an addnodes document whose root node is the Camera(s) collection; each listed
        /// camera becomes a child node whose parentnamespaceid matches the root's namespaceid and
        /// whose configuration holds the camera's XML. When listing fails or returns no entries,
        /// the root node goes out without a children element.
        /// </summary>
        public XDocument DiscoverDescendents(ServerModel server)
        {
            var rootNode =
                new XElement("node",
                             new XElement("name", "Camera(s)"),
                             new XElement("description", ""),
                             new XElement("namespaceid", 1087),
                             new XElement("parentnamespaceid", 1088),
                             new XElement("iscollection", Boolean.TrueString));

            if (!server.IsConnected)
            {
                TestLogin(server);
            }

            Array cameraList;
            // The && short-circuits, so cameraList.Length is read only after success, when
            // cameraList has been assigned the array.
            if (GetCameraList(server, out cameraList) == ResultCode.ResultCode_Success
                && cameraList.Length > 0)
            {
                XElement children = new XElement("children");
                for (int i = 0; i < cameraList.Length; i++)
                {
                    CameraDetails cameraDetails = (CameraDetails)cameraList.GetValue(i);
                    // Stops at the first entry with LogicalID zero; LogicalID is unsigned, so this
                    // is the only case the test catches. Entries filled by GetCameraList carry ids
                    // 1 to itemCount.
                    if (cameraDetails.LogicalID <= 0)
                    {
                        break;
                    }

                    // The CameraModel is built only to render its configuration element for the
                    // node.
                    var camera = new CameraModel(cameraDetails.DeviceID, cameraDetails.LogicalID, cameraDetails.Name, cameraDetails.Desc,
                        server, cameraDetails.GlobalNumber, cameraDetails.IsActive, cameraDetails.IsPTZEnabled, -1);
                    children.Add(new XElement("node",
                                              new XElement("name", cameraDetails.Name),
                                              new XElement("description", cameraDetails.Desc),
                                              new XElement("namespaceid", 1089),
                                              new XElement("parentnamespaceid", 1087),
                                              new XElement("iscollection", Boolean.FalseString),
                                              new XElement("configuration", camera.ToXmlElement())));
                }
                rootNode.Add(children);
            }

            var addNodesElement = new XElement("addnodes", rootNode);
            var document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), addNodesElement);

            return document;
        }

        #endregion public functions


        #region Private Methods

        /// <summary>
        /// Fills cameraList with one CameraDetails per camera the server reports, or leaves it null
        /// and returns Failure without querying when the server is flagged as disconnected. Success
        /// is returned on every other path that does not throw.
        /// </summary>
        private static ResultCode GetCameraList(ServerModel server, out Array cameraList)
        {
            cameraList = null;
            if (!server.IsConnected)
            {
                return ResultCode.ResultCode_Failure;
            }

            short itemCount = 0;
            uint cameraStatus = 0;
            // At least 100 slots, and one for each camera when the server reports more.
            CameraDetails[] cameraArray = new CameraDetails[100];

            server.Ccvserver.GetNumberOfCameras(out itemCount);
            // For example, itemCount 5 keeps 100 slots with indices 5 to 99 left unset, while
            // itemCount 130 grows the array to 130.
            Array.Resize(ref cameraArray, Math.Max(itemCount, cameraArray.Length));

            // Server camera numbers start at 1, so camera i is stored at index i - 1.
            for (short i = 1; i <= itemCount; i++)
            {
                var cameraDetails = new CameraDetails();

                cameraDetails.LogicalID = Convert.ToUInt32(i);
                server.Ccvserver.GetCameraInfo(i, out cameraDetails.Name, out cameraStatus);
                // PTZ support is read from the 0x10 bit of the status: 0x13 gives true, 0x03 gives
                // false.
                cameraDetails.IsPTZEnabled = ((cameraStatus & 0x00000010) == 0x00000010);
                
                CVClientControlLib.CVVideo cvClient = new CVClientControlLib.CVVideo();
                cvClient.Server = server.Ccvserver.Server;
                cvClient.Username = server.Ccvserver.UserName;
                cvClient.Password = server.Ccvserver.Password;
                // A new client control is created, connected and released for every camera in the
                // loop.
                cvClient.Connect();
                // The COM reference is released right after Connect; nothing from the connection
                // is kept.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(cvClient);

                // defaultCamera is true here, so IsActive ends up true for every listed camera.
                bool defaultCamera = true;
                cameraDetails.IsActive = false;

                if (defaultCamera)
                {
                    cameraDetails.IsActive = true;
                }
                cameraArray.SetValue(cameraDetails, i - 1);
            }

            // The whole array is returned, so its Length is at least 100 and can exceed itemCount.
            cameraList = cameraArray;

            return ResultCode.ResultCode_Success;
        }

        #endregion
    }

    /// <summary>
    /// Sends preset, pan, tilt and zoom commands for one camera: presets go through the server
    /// control, while moves and zoom go through the camera's video control. Each command returns
    /// true when it was sent and false when the PTZ flags rule it out.
    /// </summary>
    public class CameraPtz : IDisposable
    {
        private readonly CameraModel _cameraModel;

        private const Int32 ZOOM_STOP = 0;
        private const Int32 ZOOM_IN = 1;
        private const Int32 ZOOM_OUT = 2;

        /// <summary>
        /// Creates the Salient Ptz API
        /// </summary>
        public CameraPtz(CameraModel camera)
        {
            _cameraModel = camera;

            var apiWrapper = new SalientApiWrapper();

            if (!camera.Server.IsConnected)
            {
                apiWrapper.TestLogin(camera.Server);
            }

            // The flag is copied once here. GotoPreset needs both this copy and the camera's
            // current flag, StartMoving and Zoom check only the current flag, and StopMoving
            // checks only this copy.
            IsPtzEnabled = camera.IsPtzEnabled;
        }

        /// <summary>
        /// Gets a value indicating whether Salient PTZ is supported and the associated camera supports it
        /// </summary>
        public bool IsPtzEnabled { get; private set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Returns true once the preset command is sent through the server control, and false when
        /// either PTZ flag is off.
        /// </summary>
        public bool GotoPreset(int presetId)
        {
            bool result = false;

            // Verify we can use Salient PTZ on this camera
            if (IsPtzEnabled)
            {
                // Verify this camera can use PTZ
                if (!_cameraModel.IsPtzEnabled)
                {
                    result = false;
                }
                else
                {
                    // A presetId or LogicalId outside the short range throws from Convert.ToInt16
                    // here and is not caught.
                    _cameraModel.Server.Ccvserver.GotoPreset(Convert.ToInt16(_cameraModel.LogicalId), Convert.ToInt16(presetId));
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Start camera motion
        /// </summary>
        /// <param name="direction">One of the defined hover regions that map to a direction</param>
        /// <returns>True if successful</returns>
        /// <remarks>
        /// All standard directions are supported - Up, Down, Left, Right, Left+Up, Left+Down, Right+Up, Right+Down
        /// </remarks>
        public bool StartMoving(PtzHoverRegion direction)
        {
            bool result = false;

            // Verify this camera is using preset PTZ control
            if (!_cameraModel.IsPtzEnabled)
            {
                return result; // False
            }

            // Pan is the first PTZ argument and tilt the second, each at 500: negative pans left
            // or tilts up, positive pans right or tilts down, and diagonals set both. A region not
            // listed sends nothing and returns false.
            switch (direction)
            {
                case PtzHoverRegion.PanLeft:
                    _cameraModel.Axcvvideo.PTZ(-500, 0, 0);
                    result = true;
                    break;

                case PtzHoverRegion.PanRight:
                    _cameraModel.Axcvvideo.PTZ(500, 0, 0);
                    result = true;
                    break;

                case PtzHoverRegion.TiltUp:
                    _cameraModel.Axcvvideo.PTZ(0, -500, 0);
                    result = true;
                    break;

                case PtzHoverRegion.TiltDown:
                    _cameraModel.Axcvvideo.PTZ(0, 500, 0);
                    result = true;
                    break;

                case PtzHoverRegion.PanLeftTiltUp:
                    _cameraModel.Axcvvideo.PTZ(-500, -500, 0);
                    result = true;
                    break;

                case PtzHoverRegion.PanRightTiltUp:
                    _cameraModel.Axcvvideo.PTZ(500, -500, 0);
                    result = true;
                    break;

                case PtzHoverRegion.PanLeftTiltDown:
                    _cameraModel.Axcvvideo.PTZ(-500, 500, 0);
                    result = true;
                    break;

                case PtzHoverRegion.PanRightTiltDown:
                    _cameraModel.Axcvvideo.PTZ(500, 500, 0);
                    result = true;
                    break;
            }

            return result;
        }

        public bool StopMoving()
        {
            bool result = false;

            // Verify this camera was using preset PTZ control; a move started then is stopped
            // even when the camera's flag was cleared since.
            if (!IsPtzEnabled)
            {
                return result; // False
            }

            // All three axes at zero halt any pan, tilt and zoom at once.
            _cameraModel.Axcvvideo.PTZ(0, 0, 0);
            result = true;

            return result;
        }

        public bool Zoom(int inOut)
        {
            bool result = false;

            // Verify this camera is using preset PTZ control
            if (!_cameraModel.IsPtzEnabled)
            {
                return result; // False
            }

            // inOut 1 zooms in at 1500, 2 zooms out at -1500 and 0 stops; any other value sends
            // nothing and returns false.
            switch (inOut)
            {
                case ZOOM_IN:
                    _cameraModel.Axcvvideo.PTZ(0, 0, 1500);
                    result = true;
                    break;

                case ZOOM_OUT:
                    _cameraModel.Axcvvideo.PTZ(0, 0, -1500);
                    result = true;
                    break;

                case ZOOM_STOP:
                    _cameraModel.Axcvvideo.PTZ(0, 0, 0);
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Called to wrap up any open resources
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
