using System;
using System.Runtime.InteropServices;

namespace CVServerControlLib
{
    /// <summary>
    /// The events of _ICVServerEvents as .NET events. The runtime adds and removes handlers through
    /// _ICVServerEvents_EventProvider, which advises a sink on the control's connection point.
    /// </summary>
    [ComEventInterface(typeof(_ICVServerEvents), typeof(_ICVServerEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _ICVServerEvents_Event
    {
        event _ICVServerEvents_OnConnectionLostEventHandler OnConnectionLost;
        event _ICVServerEvents_OnMotionEventHandler OnMotion;
        event _ICVServerEvents_OnAlarmEventHandler OnAlarm;
        event _ICVServerEvents_OnSyncLostEventHandler OnSyncLost;
        event _ICVServerEvents_OnSyncGainedEventHandler OnSyncGained;
        event _ICVServerEvents_OnConnectionGainedEventHandler OnConnectionGained;
    }

    // One delegate per _ICVServerEvents method, with that method's parameters.
    [ComVisible(false)]
    public delegate void _ICVServerEvents_OnConnectionLostEventHandler(string ServerIP, DateTime EventTime);

    [ComVisible(false)]
    public delegate void _ICVServerEvents_OnMotionEventHandler(bool Start, string ServerIP, short CameraID, DateTime EventTime);

    [ComVisible(false)]
    public delegate void _ICVServerEvents_OnAlarmEventHandler(bool Start, string ServerIP, short CameraID, DateTime EventTime);

    [ComVisible(false)]
    public delegate void _ICVServerEvents_OnSyncLostEventHandler(string ServerIP, short CameraID, DateTime EventTime);

    [ComVisible(false)]
    public delegate void _ICVServerEvents_OnSyncGainedEventHandler(string ServerIP, short CameraID, DateTime EventTime);

    [ComVisible(false)]
    public delegate void _ICVServerEvents_OnConnectionGainedEventHandler(string ServerIP, DateTime EventTime);
}
