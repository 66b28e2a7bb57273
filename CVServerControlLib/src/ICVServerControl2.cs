/*
 * Declares the COM interface through which managed code reaches a server object that handles
 * connection settings, per-camera alarm and motion states, storage, camera, user and permission
 * queries, camera presets and patterns, and video searches. No member has a managed body: each
 * call goes through the runtime to the COM object, by vtable slot for early-bound callers or
 * through IDispatch by the DispId shown. Strings cross as BSTRs, and most queries hand results
 * back through out parameters rather than return values. Because the interface is dual, both
 * member order and DispIds have to match the server's type library.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CVServerControlLib
{
    /// <summary>
    /// ComImport with this Guid means instances come only from casting an existing COM object,
    /// which the runtime queries for this IID; FDual with FDispatchable lets the same object be
    /// called through the vtable or through IDispatch.
    /// </summary>
    [ComImport]
    [Guid("1FE368EE-72AC-46D7-9630-04A495708334")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICVServerControl2 : CVServerControlLib.ICVServerControl
    {
        /// <summary>
        /// Each member's vtable slot follows its declaration order, so reordering or inserting
        /// members shifts every later slot and calls land on the wrong server method; new members
        /// belong after SetClientVersion.
        /// </summary>
        [DispId(1)]
        string Server
        {
            // The returned BSTR is copied into a managed string and then freed, and a null BSTR
            // comes back as null.
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1)]
            get;
            [param: In, MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1)]
            set;
        }
        [DispId(2)]
        string UserName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(2)]
            get;
            [param: In, MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(2)]
            set;
        }
        [DispId(3)]
        string Password
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(3)]
            get;
            [param: In, MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(3)]
            set;
        }
        /// <summary>
        /// PreserveSig is left off, so a failing HRESULT from any member here is thrown as an
        /// exception and no out parameter should be read in that case.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(4)]
        void Connect();
        /// <summary>
        /// DispIds 1 to 3 are the properties above, redeclared with the inherited ICVServerControl's
        /// so that the vtable slots match; new members must not reuse them.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Disconnect();
        /// <summary>
        /// CameraID is a 16-bit signed short, so only IDs from -32768 to 32767 can be passed, and
        /// nothing on the managed side checks the value.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StartAlarm([In] short CameraID);
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StartAlarmReason([In] short CameraID, [MarshalAs(UnmanagedType.BStr), In] string Reason);
        /// <summary>
        /// Seconds is also a short, which caps a duration at 32767 seconds, about 9 hours 6
        /// minutes.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void TimedAlarm([In] short CameraID, [In] short Seconds);
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void TimedAlarmReason([In] short CameraID, [In] short Seconds, [MarshalAs(UnmanagedType.BStr), In] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(10)]
        void StopAlarm([In] short CameraID);
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StartMotion([In] short CameraID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(12)]
        void StartMotionReason([In] short CameraID, [MarshalAs(UnmanagedType.BStr), In] string Reason);
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void TimedMotion([In] short CameraID, [In] short Seconds);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(14)]
        void TimedMotionReason([In] short CameraID, [In] short Seconds, [MarshalAs(UnmanagedType.BStr), In] string Reason);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(15)]
        void StopMotion([In] short CameraID);
        /// <summary>
        /// 0x10 is 16, right after 15; the DispIds run without gaps from 1 to 0x22 (34), written
        /// partly in hex and partly in decimal.
        /// </summary>
        [DispId(0x10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FlushCamera([In] short CameraID);
        /// <summary>
        /// Both outputs are 32-bit signed ints, so neither can exceed 2147483647 in whatever unit
        /// the server reports.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x11)]
        void GetStorageInfo(out int UsedSpace, out int AvailableSpace);
        /// <summary>
        /// In a COM interface, bool marshals by default as VARIANT_BOOL, where true is -1 and false
        /// is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x12)]
        void SetCameraOverlay([In] short CameraID, [MarshalAs(UnmanagedType.BStr), In] string OverlayText, [In] bool ShowTimeStamp, [In] bool ShowCameraName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x13)]
        void GetNumberOfCameras(out short Count);
        /// <summary>
        /// CameraStatus is the only unsigned output in the interface, and CameraName arrives as a
        /// BSTR that is turned into a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(20)]
        void GetCameraInfo([In] short CameraID, [MarshalAs(UnmanagedType.BStr)] out string CameraName, out uint CameraStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x15)]
        void GetNumberOfUsers(out short Count);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x16)]
        void GetUserNameA([In] short UserID, [MarshalAs(UnmanagedType.BStr)] out string UserName);
        /// <summary>
        /// DateTime crosses as an OLE DATE, which drops the DateTimeKind, so the UTC flag is the
        /// only sign of which clock Time uses.
        /// </summary>
        [DispId(0x17)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetServerTime([In] DateTime Time, [In] bool UTC);
        /// <summary>
        /// The connection state comes back through an out bool rather than a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x18)]
        void IsServerConnected(out bool Connected);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x19)]
        void GotoPreset([In] short CameraID, [In] short Preset);
        [DispId(0x1a)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GotoPattern([In] short CameraID, [In] short Pattern);
        [DispId(0x1b)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetServerName([MarshalAs(UnmanagedType.BStr)] out string ServerName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x1c)]
        void GetServerVersion(out int Major, out int Minor, out int Release, out int Build);
        /// <summary>
        /// SearchVideo is the only member with a return value: the runtime maps the bool to the COM
        /// retval as a VARIANT_BOOL. Cameras, ClipStart and ClipEnd travel as VARIANTs, so their
        /// managed types depend on the variant types the server uses, while Start and End go as
        /// DATEs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x1d)]
        bool SearchVideo([In, MarshalAs(UnmanagedType.Struct)] object Cameras, [In] DateTime Start, [In] DateTime End, [Out, MarshalAs(UnmanagedType.Struct)] out object ClipStart, [Out, MarshalAs(UnmanagedType.Struct)] out object ClipEnd);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(30)]
        void PurgeCache();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x1f)]
        void GetCameraPermissions([In] short UserID, [In] short CameraID, out int Permissions);
        /// <summary>
        /// CameraPermission is marshalled as its underlying integer. Permissions has the same name
        /// and type as the output of GetCameraPermissions, so that value can be passed here for
        /// testing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x20)]
        void TestCameraPermissions([In] int Permissions, [In] CameraPermission Permission, out bool Authorized);
        [DispId(0x21)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetClientName([In, MarshalAs(UnmanagedType.BStr)] string ClientName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x22)]
        void SetClientVersion([In, MarshalAs(UnmanagedType.BStr)] string ClientVersion);
    }
}
