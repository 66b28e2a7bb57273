using System.Xml.Linq;
using TordeNia.Models;
using TordeNia.UI.ViewModels;
using Xunit;

namespace Tests
{
    // Server configuration and its validation.
    public class ServerConfigTests
    {
        public ServerConfigTests()
        {
            Plugin.Server();
        }

        private static string TestConnection(XDocument config)
        {
            var viewModel = new ServerConfigViewModel(config);
            viewModel.TestConnectionCommand.Execute(null);
            // All three conditions are needed: the result is read only once the command has
            // finished and has replaced the in-progress text with a final one.
            Plugin.WaitFor(() => viewModel.IsTestConnectionEnabled && viewModel.TestResult != "Testing ..." && viewModel.TestResult != null);
            return viewModel.TestResult;
        }

        [Fact]
        public void TestConnectionTellsGoodFromBadCredentials()
        {
            Assert.Equal("Connected Successfully", TestConnection(Plugin.ServerConfig()));
            Assert.Equal("Failed To Connect", TestConnection(Plugin.ServerConfig("wrong")));
        }

        [Fact]
        public void ValidationMessagesWaitForValidate()
        {
            var viewModel = new ServerConfigViewModel(null);
            // Before Validate the indexer reports no error even though the host is empty.
            Assert.Null(viewModel["HostOrIP"]);
            string message;
            Assert.False(viewModel.Validate(out message));
            Assert.Equal("A host is required", message);
            Assert.Equal("A host is required", viewModel["HostOrIP"]);
            viewModel.HostOrIP = "localhost";
            // Once shown, the message clears as soon as the property becomes valid.
            Assert.Null(viewModel["HostOrIP"]);

            // Asking for a test with an error shows the messages instead of testing.
            var untested = new ServerConfigViewModel(null) { HostOrIP = "localhost", UserName = "admin" };
            Assert.Null(untested["Password"]);
            // The password is missing, so the command shows that error, and TestResult stays null
            // because no test ran.
            untested.TestConnectionCommand.Execute(null);
            Assert.Equal("Password cannot be null or empty string", untested["Password"]);
            Assert.Null(untested.TestResult);
        }

        [Fact]
        public void GetDeviceConfigAsksForRefreshOnlyForAnEditedStoredServer()
        {
            bool refresh;
            var stored = new ServerConfigViewModel(Plugin.ServerConfig());
            // The device config writes the host as the url attribute of a host element and the
            // user as a username element.
            Assert.Equal("localhost", stored.GetDeviceConfig(out refresh).Root.Element("host").Attribute("url").Value);
            Assert.False(refresh);
            stored.UserName = "operator";
            Assert.Equal("operator", stored.GetDeviceConfig(out refresh).Root.Element("username").Value);
            // Editing a config that came from storage sets refresh; a server built from nothing
            // leaves it false.
            Assert.True(refresh);

            var added = new ServerConfigViewModel(null) { HostOrIP = "localhost", UserName = "admin", Password = "admin" };
            Assert.NotNull(added.GetDeviceConfig(out refresh));
            Assert.False(refresh);
        }

        [Fact]
        public void ValidateAcceptsAStoredServerAndRefusesABrokenOne()
        {
            string message;
            Assert.True(ServerModel.Validate(Plugin.ServerConfig().Root, out message));
            Assert.Equal("", message);

            XElement badPort = Plugin.ServerConfig().Root;
            // 70000 is above 65535, the largest TCP port, and Validate reports it through a
            // general parse-failure message.
            badPort.SetElementValue(ServerModel.XML_PORT, "70000");
            Assert.False(ServerModel.Validate(badPort, out message));
            Assert.Equal("Unexpected situation was happened during parsing a server config.", message);

            XElement noHost = Plugin.ServerConfig().Root;
            noHost.Element(ServerModel.XML_HOST).Remove();
            ServerModel model;
            // TryParse returns false and leaves the model null when the host element is removed.
            Assert.False(ServerModel.TryParse(noHost, out model, out message));
            Assert.Null(model);
        }
    }
}
