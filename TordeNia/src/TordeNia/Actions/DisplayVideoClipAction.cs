using System;
using System.Xml;
using System.Xml.Linq;
using TordeNia.Helpers;

namespace TordeNia.Actions
{
    /// <summary>
    /// The action that shows the video recorded at a retrieval time, given in UTC.
    /// </summary>
    public class DisplayVideoClipAction
    {
        public const string XML_ROOT = "displayvideoclip";
        public const string XML_RETRIEVAL_TIME = "retrievaltime";

        public DisplayVideoClipAction(DateTime retrievalTime)
        {
            RetrievalTime = DateTime.SpecifyKind(retrievalTime, DateTimeKind.Utc);
        }

        public DateTime RetrievalTime { get; private set; }

        /// <summary>The action specification that the host stores.</summary>
        public XDocument ToXml()
        {
            return new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                new XElement(XML_ROOT,
                    new XElement(XML_RETRIEVAL_TIME, XmlConvert.ToString(RetrievalTime, XmlDateTimeSerializationMode.Utc))));
        }

        /// <summary>Makes the action back from its specification.</summary>
        public static DisplayVideoClipAction Parse(XElement actionSpec)
        {
            Guard.ArgumentIsNotNull(actionSpec, "actionSpec");
            return new DisplayVideoClipAction(XmlConvert.ToDateTime(actionSpec.Element(XML_RETRIEVAL_TIME).Value, XmlDateTimeSerializationMode.Utc));
        }
    }
}
