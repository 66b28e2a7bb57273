/*
 * Declares the COM interface the control class implements: its GUID is the interface id the
 * runtime asks for, and each member maps to a native method in declaration order. With no
 * InterfaceType attribute it is treated as dual, so calls bind to vtable slots that follow
 * IDispatch's; reordering, inserting or removing members would shift every later slot and call the
 * wrong native method. DispIds 1 to 28 cover the connection properties, Connect and Disconnect,
 * alarm and motion control, camera and user queries, and server details.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CVServerControlLib
{
    /// <summary>
    /// With ComImport and this Guid, casting the COM object to ICVServerControl makes the runtime
    /// issue a QueryInterface for that IID, and the cast throws InvalidCastException if the object
    /// does not support it.
    /// </summary>
    [Guid("2EE6A96B-5612-4663-BD79-5CE14B969F32")]
    [TypeLibType(4160)]
    [ComImport]
    public interface ICVServerControl
    {
        [DispId(1)]
        string Server
        {
            // Each accessor repeats the property's DispId 1, because a COM property get and put
            // share one id and differ only in invoke kind.
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            set;
        }

        [DispId(2)]
        string UserName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            set;
        }

        [DispId(3)]
        string Password
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void Connect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void Disconnect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void StartAlarm([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void StartAlarmReason([In] short CameraID, [In][MarshalAs(UnmanagedType.BStr)] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void TimedAlarm([In] short CameraID, [In] short Seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        void TimedAlarmReason([In] short CameraID, [In] short Seconds, [In][MarshalAs(UnmanagedType.BStr)] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void StopAlarm([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void StartMotion([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void StartMotionReason([In] short CameraID, [In][MarshalAs(UnmanagedType.BStr)] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        void TimedMotion([In] short CameraID, [In] short Seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void TimedMotionReason([In] short CameraID, [In] short Seconds, [In][MarshalAs(UnmanagedType.BStr)] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void StopMotion([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        void FlushCamera([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void GetStorageInfo(out int UsedSpace, out int AvailableSpace);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        void SetCameraOverlay([In] short CameraID, [In][MarshalAs(UnmanagedType.BStr)] string OverlayText, [In] bool ShowTimeStamp, [In] bool ShowCameraName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        void GetNumberOfCameras(out short Count);
        /// <summary>
        /// One CameraID yields two outputs; the string comes back as a BSTR, which the marshaller
        /// copies into a managed string and then frees.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        void GetCameraInfo([In] short CameraID, [MarshalAs(UnmanagedType.BStr)] out string CameraName, out uint CameraStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        void GetNumberOfUsers(out short Count);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        void GetUserNameA([In] short UserID, [MarshalAs(UnmanagedType.BStr)] out string UserName);
        /// <summary>
        /// Time travels as an OLE Automation DATE, so its DateTimeKind is dropped before the server
        /// sees it, and the UTC flag carries that fact instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        void SetServerTime([In] DateTime Time, [In] bool UTC);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        void IsServerConnected(out bool Connected);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        void GotoPreset([In] short CameraID, [In] short Preset);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        void GotoPattern([In] short CameraID, [In] short Pattern);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        void GetServerName([MarshalAs(UnmanagedType.BStr)] out string ServerName);
        /// <summary>
        /// Returns four separate ints rather than one value, each through an out parameter, because
        /// the native return carries the HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(28)]
        void GetServerVersion(out int Major, out int Minor, out int Release, out int Build);
    }
}
