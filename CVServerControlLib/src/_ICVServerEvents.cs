/*
 * Declares the dispatch interface through which the video server control reports its events. The
 * control invokes each method by its DispId, so those numbers bind the calls; the method names and
 * their order in the file do not. _ICVServerEvents_SinkHelper implements this interface to receive
 * the calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CVServerControlLib
{
    /// <summary>
    /// InterfaceIsIDispatch makes every call arrive through IDispatch.Invoke. The Guid identifies
    /// the event interface on the COM side, so it must stay as it is.
    /// </summary>
    [ComImport]
    [Guid("52E6F4A8-FACB-4F5A-9FD3-1C1333F4A58D")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ICVServerEvents
    {
        /// <summary>
        /// ServerIP arrives as a BSTR and is marshalled to a .NET string. EventTime arrives as a
        /// COM date and is marshalled to a DateTime.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnConnectionLost(
            [In, MarshalAs(UnmanagedType.BStr)] string ServerIP, 
            [In] DateTime EventTime);
        /// <summary>
        /// Attribute order differs between methods but has no effect; only the DispId value binds
        /// the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(2)]
        void OnMotion(
            [In] bool Start, 
            [In, MarshalAs(UnmanagedType.BStr)] string ServerIP, 
            [In] short CameraID, 
            [In] DateTime EventTime);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnAlarm(
            [In] bool Start, 
            [In, MarshalAs(UnmanagedType.BStr)] string ServerIP, 
            [In] short CameraID, 
            [In] DateTime EventTime);
        /// <summary>
        /// CameraID is a 16-bit short here, while CameraModel.LogicalId is a uint, so comparing the
        /// two needs a conversion.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSyncLost(
            [In, MarshalAs(UnmanagedType.BStr)] string ServerIP, 
            [In] short CameraID, 
            [In] DateTime EventTime);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(5)]
        void OnSyncGained(
            [In, MarshalAs(UnmanagedType.BStr)] string ServerIP, 
            [In] short CameraID, 
            [In] DateTime EventTime);
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnConnectionGained(
            [In, MarshalAs(UnmanagedType.BStr)] string ServerIP, 
            [In] DateTime EventTime);
    }
}
