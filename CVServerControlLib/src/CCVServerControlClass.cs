/*
 * Exposes a native COM object that runs camera alarms, motion recording, video search and server
 * queries; every property, method and event here is extern, so no managed code runs and each call
 * forwards to that object. Callers set Server, UserName and Password, call members such as
 * Connect, StartAlarm or GetCameraInfo, and receive events like OnMotion or OnConnectionLost
 * through the event interface. Results come back through out parameters because each native call
 * returns an HRESULT underneath, and without PreserveSig a failing HRESULT is raised as an
 * exception. Most methods appear twice, once publicly and once as explicit ICVServerControl
 * implementations, so either reference type reaches the same object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CVServerControlLib
{
    /// <summary>
    /// ComImport makes new CCVServerControlClass() create the registered COM class whose CLSID is
    /// the Guid below; if that class is not registered on the machine, construction throws a
    /// COMException. ClassInterfaceType.None means no extra class interface is generated, so the
    /// object is used only through the interfaces it lists. ComSourceInterfaces names
    /// _ICVServerEvents as the source of the events, and the trailing double null ends that list of
    /// names.
    /// </summary>
    [TypeLibType(2)]
    [Guid("DFEB29A7-FD60-44D2-A4FE-3B1DEF668C3C")]
    [ComImport]
    [ComSourceInterfaces("CVServerControlLib._ICVServerEvents\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CCVServerControlClass : ICVServerControl2, CCVServerControl, _ICVServerEvents_Event, ICVServerControl
    {
        /// <summary>
        /// DispId 1 is the same id ICVServerControl.Server uses, so late-bound and early-bound
        /// calls reach one property; as a BSTR, a null string crosses as a null BSTR and the
        /// getter's BSTR is copied into a new managed string.
        /// </summary>
        [DispId(1)]
        public virtual extern string Server
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(2)]
        public virtual extern string UserName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(3)]
        public virtual extern string Password
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void Connect();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Disconnect();

        /// <summary>
        /// CameraID is a 16-bit short, so ids above 32767 cannot be passed; nothing checks it in
        /// managed code, so an unknown id reaches the native object unchanged and any failure
        /// HRESULT surfaces as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void StartAlarm([In] short CameraID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void StartAlarmReason([In] short CameraID, [In][MarshalAs(UnmanagedType.BStr)] string Reason);

        /// <summary>
        /// Seconds is also a short, capping a timed alarm at 32,767 seconds, about 9.1 hours; a
        /// zero or negative value is sent as is, with no managed check.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void TimedAlarm([In] short CameraID, [In] short Seconds);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void TimedAlarmReason([In] short CameraID, [In] short Seconds, [In][MarshalAs(UnmanagedType.BStr)] string Reason);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void StopAlarm([In] short CameraID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void StartMotion([In] short CameraID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void StartMotionReason([In] short CameraID, [In][MarshalAs(UnmanagedType.BStr)] string Reason);

        /// <summary>
        /// Same short limit as TimedAlarm: at most 32,767 seconds per call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void TimedMotion([In] short CameraID, [In] short Seconds);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void TimedMotionReason([In] short CameraID, [In] short Seconds, [In][MarshalAs(UnmanagedType.BStr)] string Reason);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern void StopMotion([In] short CameraID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public virtual extern void FlushCamera([In] short CameraID);

        /// <summary>
        /// Both values come back through out parameters because the native return slot holds the
        /// HRESULT; each is a signed 32-bit int, so neither can exceed 2,147,483,647 in the
        /// server's unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void GetStorageInfo(out int UsedSpace, out int AvailableSpace);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern void SetCameraOverlay([In] short CameraID, [In][MarshalAs(UnmanagedType.BStr)] string OverlayText,
            [In] bool ShowTimeStamp, [In] bool ShowCameraName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern void GetNumberOfCameras(out short Count);

        /// <summary>
        /// CameraName arrives as a BSTR that the marshaller turns into a managed string, and
        /// CameraStatus as an unsigned 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void GetCameraInfo([In] short CameraID, [MarshalAs(UnmanagedType.BStr)] out string CameraName, out uint CameraStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern void GetNumberOfUsers(out short Count);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        public virtual extern void GetUserNameA([In] short UserID, [MarshalAs(UnmanagedType.BStr)] out string UserName);

        /// <summary>
        /// DateTime marshals as an OLE Automation DATE, which carries no DateTimeKind, so whether
        /// Time is UTC reaches the server only through the separate UTC flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        public virtual extern void SetServerTime([In] DateTime Time, [In] bool UTC);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        public virtual extern void IsServerConnected(out bool Connected);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        public virtual extern void GotoPreset([In] short CameraID, [In] short Preset);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        public virtual extern void GotoPattern([In] short CameraID, [In] short Pattern);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        public virtual extern void GetServerName([MarshalAs(UnmanagedType.BStr)] out string ServerName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(28)]
        public virtual extern void GetServerVersion(out int Major, out int Minor, out int Release, out int Build);

        /// <summary>
        /// UnmanagedType.Struct marshals these object arguments as VARIANTs: a managed array passed
        /// for Cameras becomes a SAFEARRAY inside the VARIANT, and ClipStart and ClipEnd are
        /// converted back from whatever VARIANT the server fills. The bool result travels as a
        /// VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(29)]
        public virtual extern bool SearchVideo([In][MarshalAs(UnmanagedType.Struct)] object Cameras, [In] DateTime Start, [In] DateTime End,
            [MarshalAs(UnmanagedType.Struct)] out object ClipStart, [MarshalAs(UnmanagedType.Struct)] out object ClipEnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        public virtual extern void PurgeCache();

        /// <summary>
        /// Permissions comes back as a plain int, the same type TestCameraPermissions takes as its
        /// first argument, so this result can be passed straight through.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        public virtual extern void GetCameraPermissions([In] short UserID, [In] short CameraID, out int Permissions);

        /// <summary>
        /// Permission is the CameraPermission enum, which marshals as its underlying int; for
        /// example, PTZ is sent as 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(32)]
        public virtual extern void TestCameraPermissions([In] int Permissions, [In] CameraPermission Permission, out bool Authorized);

        /// <summary>
        /// SetClientName and SetClientVersion, like SearchVideo through TestCameraPermissions, have
        /// DispIds 29 to 34, which ICVServerControl does not declare, so callers reach them only
        /// through this class or an interface other than ICVServerControl.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        public virtual extern void SetClientName([In][MarshalAs(UnmanagedType.BStr)] string ClientName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(34)]
        public virtual extern void SetClientVersion([In][MarshalAs(UnmanagedType.BStr)] string ClientVersion);

        // The events of _ICVServerEvents_Event; the runtime routes them to its event provider.
        public virtual extern event _ICVServerEvents_OnConnectionLostEventHandler OnConnectionLost;
        public virtual extern event _ICVServerEvents_OnMotionEventHandler OnMotion;
        public virtual extern event _ICVServerEvents_OnAlarmEventHandler OnAlarm;
        public virtual extern event _ICVServerEvents_OnSyncLostEventHandler OnSyncLost;
        public virtual extern event _ICVServerEvents_OnSyncGainedEventHandler OnSyncGained;
        public virtual extern event _ICVServerEvents_OnConnectionGainedEventHandler OnConnectionGained;

        /// <summary>
        /// Explicit ICVServerControl implementations: a call through an ICVServerControl reference
        /// binds here rather than to the public members, yet each one still forwards to the same
        /// native object. Each parameter type has to match the interface's declaration exactly for
        /// the class to compile.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.Connect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.Disconnect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.StartAlarm([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.StartAlarmReason([In] short CameraID, [In][MarshalAs(UnmanagedType.BStr)] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.TimedAlarm([In] short CameraID, [In] short Seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.TimedAlarmReason([In] short CameraID, [In] short Seconds, [In][MarshalAs(UnmanagedType.BStr)] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.StopAlarm([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.StartMotion([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.StartMotionReason([In] short CameraID, [In][MarshalAs(UnmanagedType.BStr)] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.TimedMotion([In] short CameraID, [In] short Seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.TimedMotionReason([In] short CameraID, [In] short Seconds, [In][MarshalAs(UnmanagedType.BStr)] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.StopMotion([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.FlushCamera([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.GetStorageInfo(out int UsedSpace, out int AvailableSpace);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.SetCameraOverlay([In] short CameraID, [In][MarshalAs(UnmanagedType.BStr)] string OverlayText,
            [In] bool ShowTimeStamp, [In] bool ShowCameraName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.GetNumberOfCameras(out short Count);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.GetCameraInfo([In] short CameraID, [MarshalAs(UnmanagedType.BStr)] out string CameraName, out uint CameraStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.GetNumberOfUsers(out short Count);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.GetUserNameA([In] short UserID, [MarshalAs(UnmanagedType.BStr)] out string UserName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.SetServerTime([In] DateTime Time, [In] bool UTC);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.IsServerConnected(out bool Connected);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.GotoPreset([In] short CameraID, [In] short Preset);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.GotoPattern([In] short CameraID, [In] short Pattern);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.GetServerName([MarshalAs(UnmanagedType.BStr)] out string ServerName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void CVServerControlLib.ICVServerControl.GetServerVersion(out int Major, out int Minor, out int Release, out int Build);

        /// <summary>
        /// Server, UserName and Password of ICVServerControl; the public ones above implement
        /// ICVServerControl2's.
        /// </summary>
        extern string CVServerControlLib.ICVServerControl.Server
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern string CVServerControlLib.ICVServerControl.UserName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern string CVServerControlLib.ICVServerControl.Password
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
