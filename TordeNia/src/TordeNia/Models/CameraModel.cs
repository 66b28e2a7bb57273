/*
 * Holds one camera of a video server with its settings, and converts it to and from an XML
 * element. ToXmlElement writes the camera's fields and nests its server's element inside. Parse
 * reads the same element names back and calls ServerModel.Parse on the nested element; the XML_
 * constants are the names both methods share. Mode and the replay times are runtime state that the
 * XML leaves out but Clone carries over. The video control is made on first use, and a clone makes
 * its own.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using AxCVClientControlLib;
using TordeNia.Enums;
using TordeNia.Helpers;

namespace TordeNia.Models
{
    /// <summary>
    /// A camera of a video server, with the video control that shows it.
    /// </summary>
    public class CameraModel
    {
        /// <summary>
        /// Element names of the camera XML. Renaming one means configurations stored under the old
        /// name no longer parse.
        /// </summary>
        public const string XML_ROOT = "camera";
        public const string XML_DEVICE_ID = "deviceid";
        public const string XML_LOGICAL_ID = "logicalid";
        public const string XML_NAME = "name";
        public const string XML_DESCRIPTION = "description";
        public const string XML_GLOBAL_NUMBER = "globalnumber";
        public const string XML_ACTIVE = "isactive";
        public const string XML_PTZ = "isptzenabled";
        public const string XML_POST_RECORD_TIME = "postrecordtime";

        /// <summary>
        /// Backing field of Axcvvideo; it stays null until the property is first read.
        /// </summary>
        private AxCVVideo _axcvvideo;

        public CameraModel(string deviceId, uint logicalId, string name, string description, ServerModel server,
            int globalNumber, bool isActive, bool isPtzEnabled, int? postRecordTime)
        {
            DeviceId = deviceId;
            LogicalId = logicalId;
            Name = name;
            Description = description;
            Server = server;
            GlobalNumber = globalNumber;
            IsActive = isActive;
            IsPtzEnabled = isPtzEnabled;
            PostRecordTime = postRecordTime;
        }

        public string DeviceId { get; set; }

        /// <summary>The server's number of the camera, from 1.</summary>
        public uint LogicalId { get; set; }

        public string Name { get; set; }

        public string Description { get; private set; }

        public ServerModel Server { get; set; }

        public int GlobalNumber { get; private set; }

        public bool IsActive { get; private set; }

        public bool IsPtzEnabled { get; set; }

        /// <summary>Seconds that a video clip goes on recording.</summary>
        public int? PostRecordTime { get; set; }

        public DisplayMode Mode { get; set; }

        public DateTime ReplayBeginTime { get; set; }

        public DateTime ReplayEndTime { get; set; }

        /// <summary>The video control of this camera, made when first asked for.</summary>
        public AxCVVideo Axcvvideo
        {
            // The null-coalescing assignment makes the control on the first read and returns that
            // same instance on every later read.
            get { return _axcvvideo ?? (_axcvvideo = new AxCVVideo()); }
        }

        /// <summary>
        /// A copy with the same server and settings and a video control of its own.
        /// </summary>
        public CameraModel Clone()
        {
            // Server is passed by reference, so both copies share one ServerModel. _axcvvideo is
            // left unset, so the copy makes its own control when first asked.
            return new CameraModel(DeviceId, LogicalId, Name, Description, Server, GlobalNumber, IsActive, IsPtzEnabled, PostRecordTime)
            {
                Mode = Mode,
                ReplayBeginTime = ReplayBeginTime,
                ReplayEndTime = ReplayEndTime
            };
        }

        /// <summary>
        /// The camera's configuration, with its server's.
        /// </summary>
        public XElement ToXmlElement()
        {
            // XElement turns null content into an empty element, so a null PostRecordTime is
            // written as <postrecordtime />, which Parse reads back as null. Numbers and bools are
            // written in XML form, for example <isptzenabled>true</isptzenabled>. A null Server
            // throws here.
            return new XElement(XML_ROOT,
                new XElement(XML_DEVICE_ID, DeviceId),
                new XElement(XML_LOGICAL_ID, LogicalId),
                new XElement(XML_NAME, Name),
                new XElement(XML_DESCRIPTION, Description),
                new XElement(XML_GLOBAL_NUMBER, GlobalNumber),
                new XElement(XML_ACTIVE, IsActive),
                new XElement(XML_PTZ, IsPtzEnabled),
                new XElement(XML_POST_RECORD_TIME, PostRecordTime),
                Server.ToXmlElement());
        }

        /// <summary>
        /// Makes a camera back from the configuration that ToXmlElement writes.
        /// </summary>
        public static CameraModel Parse(XElement cameraConfiguration)
        {
            // A null configuration throws ArgumentNullException before any element is read.
            Guard.ArgumentIsNotNull(cameraConfiguration, "cameraConfiguration");
            // Read as a string first so that an absent element and an empty one both map to null;
            // a direct (int?) cast would throw on an empty element.
            string postRecordTime = (string)cameraConfiguration.Element(XML_POST_RECORD_TIME);
            // The explicit XElement casts throw ArgumentNullException when a uint, int or bool
            // element is absent, and FormatException when its text is not in XML form; a missing
            // string element gives null. For example, <logicalid>3</logicalid> gives 3u and
            // <isactive>true</isactive> gives true.
            return new CameraModel(
                (string)cameraConfiguration.Element(XML_DEVICE_ID),
                (uint)cameraConfiguration.Element(XML_LOGICAL_ID),
                (string)cameraConfiguration.Element(XML_NAME),
                (string)cameraConfiguration.Element(XML_DESCRIPTION),
                ServerModel.Parse(cameraConfiguration.Element(ServerModel.XML_ROOT)),
                (int)cameraConfiguration.Element(XML_GLOBAL_NUMBER),
                (bool)cameraConfiguration.Element(XML_ACTIVE),
                (bool)cameraConfiguration.Element(XML_PTZ),
                string.IsNullOrEmpty(postRecordTime) ? (int?)null : XmlConvert.ToInt32(postRecordTime));
        }
    }
}
