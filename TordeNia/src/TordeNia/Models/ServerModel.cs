using System;
using System.Xml.Linq;
using CVServerControlLib;
using TordeNia.Helpers;

namespace TordeNia.Models
{
    [Serializable]
    public class ServerModel
    {
        private const ushort DEFAULT_PORT = 50080;

        public const string XML_ROOT = "server";
        public const string XML_HOST = "host";
        public const string XML_PORT = "port";
        public const string XML_USER = "username";
        public const string XML_PASSWORD = "password";
        public const string XML_URL = "url";

        public ServerModel()
            : this(false)
        {
            // Default constructor; forces isNew to be false as the default
        }
        
        public ServerModel(bool isNew)
        {
            // The port is stored as a string so it can be bound and edited as text; 50080 is used
            // until the configuration supplies another.
            Port = DEFAULT_PORT.ToString();
            // Each model owns its own server control; Parse also creates a fresh one, since the
            // control is not written to XML.
            Ccvserver = new CCVServerControl();
            IsNew = isNew;
        }

        public CCVServerControl Ccvserver { get; set; }

        public string HostOrIP { get; set; }

        public string Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string TestResult { get; set; }

        public bool IsChanged { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this alert server has been newly added or if its been changed
        /// </summary>
        public bool IsNew { get; set; }

        public bool IsConnected { get; set; }

        /// <summary>
        /// Only clears the connected flag; the server name and time are not used.
        /// </summary>
        public void lostConnection(string server, DateTime date)
        {
            IsConnected = false;
        }

        #region Xml handling

        /// <summary>
        /// Should be used by clients to convert this to an XML document
        /// </summary>
        /// <returns></returns>
        public XDocument ToXmlDocument()
        {
            var document = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"), ToXmlElement());
            return document;
        }

        /// <summary>
        /// Should be used by child classes to convert this to an xml element
        /// </summary>
        /// <returns></returns>
        public XElement ToXmlElement()
        {
            // The host is written as the url attribute of the host element, and Parse reads it
            // back from there. The password is written as plain element text.
            return new XElement(XML_ROOT,
                    new XElement(XML_HOST, new XAttribute(XML_URL, HostOrIP)),
                    new XElement(XML_PORT, Port),
                    new XElement(XML_USER, UserName),
                    new XElement(XML_PASSWORD, Password),
                    new XElement("StateMonitored", true)
                );
        }

        /// <summary>
        /// Use to create a new server model from XML
        /// </summary>
        public static ServerModel Parse(XElement serverConfiguration)
        {
            Guard.ArgumentIsNotNull(serverConfiguration, "serverConfiguration");
            XElement hostElement = serverConfiguration.Element(XML_HOST);
            XElement portElement = serverConfiguration.Element(XML_PORT);
            XElement userElement = serverConfiguration.Element(XML_USER);
            XElement passwordElement = serverConfiguration.Element(XML_PASSWORD);
            // A missing host, port, user or password element, or a missing url attribute, causes a
            // NullReferenceException here or below; TryParse turns it into a false result.
            XAttribute hostUrlattribute = hostElement.Attribute(XML_URL);
            // The port must fit an unsigned 16-bit value, so "70000" or "abc" throws.
            var port = ushort.Parse(portElement.Value);
            // Parsed models leave IsNew, IsChanged and IsConnected false, so callers must log in
            // before use.
            var model = new ServerModel
            {
                HostOrIP = hostUrlattribute.Value,
                Port = port.ToString(),
                UserName = userElement.Value,
                Password = passwordElement.Value,
                Ccvserver = new CCVServerControl()
            };

            return model;
        }

        /// <summary>
        /// This implementation will look for all the required elements, if all are found, they are initialized with the read
        /// value
        /// </summary>
        public static bool TryParse(XElement serverConfiguration, out ServerModel model, out string errorMessage)
        {
            Guard.ArgumentIsNotNull(serverConfiguration, "serverConfiguration");
            errorMessage = string.Empty;
            model = null;

            bool isValid = true;
            try
            {
                // Every parse failure is caught and logged, and a fixed message is returned, so
                // callers do not see the specific cause.
                model = Parse(serverConfiguration);
            }
            catch (Exception e)
            {
                isValid = false;
                errorMessage = "Unexpected situation was happened during parsing a server config.";
                VelneNor.WriteToLog(e);
            }

            return isValid;
        }
        #endregion

        public static bool Equals(ServerModel server1, ServerModel server2)
        {
            Guard.ArgumentIsNotNull(server1, "server1");
            Guard.ArgumentIsNotNull(server2, "server2");
            // Two servers count as equal when their host strings match exactly, even if the port
            // or user differ.
            return server1.HostOrIP == server2.HostOrIP;
        }

        // Use this function in config page to create a unique id string for each category
        public string GetIdString()
        {
            // The host alone is the id, so two entries with the same host but different ports
            // collide.
            return string.Format("{0}", HostOrIP);
        }

        public static bool Validate(XElement serverConfiguration, out string errorMessage)
        {
            Guard.ArgumentIsNotNull(serverConfiguration, "serverConfiguration");
            ServerModel model = null;
            // Parses the configuration only to check it; the resulting model is thrown away.
            return TryParse(serverConfiguration, out model, out errorMessage);
        }
    }
}
