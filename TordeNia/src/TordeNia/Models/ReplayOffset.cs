using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TordeNia.Properties;

namespace TordeNia.Models
{
    /// <summary>
    /// Model class for storing data about slected replay time offset.
    /// </summary>
    public class ReplayOffset
    {
        private const string XML_Root = "replayoffsets";
        private const string XML_Offset = "offset";
        private const string XML_Seconds = "seconds";

        public ReplayOffset(int offset, string label, CameraModel camera)
        {
            Offset = offset;
            Label = label;
            Camera = camera;
        }

        /// <summary>
        /// Falls back to a zero offset labelled "Now" when the element is null or not an "offset"
        /// element.
        /// </summary>
        public ReplayOffset(XElement offsetElement, CameraModel camera)
            : this(0, "Now", camera)
        {
            if (offsetElement != null && offsetElement.Name == XML_Offset)
            {
                XAttribute secondsAttribute = offsetElement.Attribute(XML_Seconds);
                int seconds = 0;
                if (secondsAttribute != null)
                {
                    // A missing or non-numeric seconds attribute leaves the offset at zero instead
                    // of throwing.
                    int.TryParse(secondsAttribute.Value, out seconds);
                }

                // The element text becomes the label, so an element with no text gives an empty
                // label.
                Label = offsetElement.Value;
                Offset = seconds;
            }
        }

        /// <summary>
        /// Gets the number of seconds to add to current time to vet the replay offset
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Gets the label of the replay offset in our defined order
        /// </summary>
        public string Label { get; private set; }

        public CameraModel Camera { get; private set; }

        /// <summary>
        /// Gets a list of replay offsets from the embedded Resource file
        /// </summary>
        /// <returns>List of ReplayOffsets</returns>
        public static List<ReplayOffset> Enumerate(CameraModel camera)
        {
            // Throws if the embedded resource is not well-formed XML; a wrong root name yields an
            // empty list instead.
            XDocument document = XDocument.Parse(Resources.ReplayOffsets);
            var offsets = new List<ReplayOffset>();
            if (document.Root != null && document.Root.Name == XML_Root)
            {
                // Offsets keep the order they have in the resource file, and each one is bound to
                // the given camera.
                offsets.AddRange(document.Root.Elements(XML_Offset).Select(item => new ReplayOffset(item, camera)));
            }

            return offsets;
        }
    }
}
