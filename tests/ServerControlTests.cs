using System.Runtime.InteropServices;
using CVServerControlLib;
using VideoServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The real CCVServerControlClass, created with "new CCVServerControl()", reaches the
    // video server's stand-in.
    public class ServerControlTests
    {
        private readonly VideoServer _server = VideoServer.Register();

        private static CCVServerControl LogIn(string password)
        {
            CCVServerControl control = new CCVServerControl();
            control.Server = "localhost";
            control.UserName = "admin";
            control.Password = password;
            control.Connect();
            return control;
        }

        [Fact]
        public void GoodLoginReadsCamerasAndDrivesAlarmsAndPresets()
        {
            CCVServerControl control = LogIn("admin");
            bool connected;
            control.IsServerConnected(out connected);
            Assert.True(connected);
            Assert.IsType<CCVServerControlClass>(control);

            short count;
            control.GetNumberOfCameras(out count);
            Assert.Equal(3, count);
            string name;
            uint status;
            control.GetCameraInfo(2, out name, out status);
            Assert.Equal("Parking", name);
            Assert.Equal(0x10u, status);
            control.GetCameraInfo(1, out name, out status);
            Assert.Equal(0u, status);

            control.StartAlarm(3);
            Assert.True(_server.Cameras[2].AlarmOn);
            control.StopAlarm(3);
            Assert.False(_server.Cameras[2].AlarmOn);
            control.GotoPreset(2, 7);
            Assert.Equal((short)7, _server.Cameras[1].Preset);

            // After Disconnect the same control object reports itself not connected.
            control.Disconnect();
            control.IsServerConnected(out connected);
            Assert.False(connected);
        }

        [Fact]
        public void RefusedLoginLeavesTheServerClosed()
        {
            CCVServerControl control = LogIn("wrong");
            bool connected;
            control.IsServerConnected(out connected);
            Assert.False(connected);
            short count;
            // The out variable is there only for the call's signature, since the call throws.
            Assert.Throws<COMException>(() => control.GetNumberOfCameras(out count));
        }

        [Fact]
        public void TheDerivedInterfaceKeepsTheBaseInterfacesVtableSlots()
        {
            // A COM interface's vtable holds its base's members first: the six property
            // accessors, then Connect.
            Assert.Equal(Marshal.GetComSlotForMethodInfo(typeof(ICVServerControl).GetMethod("Connect")),
                Marshal.GetComSlotForMethodInfo(typeof(ICVServerControl2).GetMethod("Connect")));
            // GetServerVersion is checked too, so a slot shift anywhere between the base's members
            // and the derived ones would fail here.
            Assert.Equal(Marshal.GetComSlotForMethodInfo(typeof(ICVServerControl).GetMethod("GetServerVersion")),
                Marshal.GetComSlotForMethodInfo(typeof(ICVServerControl2).GetMethod("GetServerVersion")));
        }
    }
}
