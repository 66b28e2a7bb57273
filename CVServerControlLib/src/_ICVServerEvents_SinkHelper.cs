/*
 * Forwards the control's event calls to .NET handlers. The COM side invokes a method by its
 * dispatch id, and that method passes its arguments on unchanged to the matching delegate field.
 * Any method whose delegate is unset returns without doing anything, so one sink type serves every
 * event even when only one field is filled. m_dwCookie links a sink to its Advise on the
 * connection point, and the provider's teardown reads it back to call Unadvise.
 */
using System;
using System.Runtime.InteropServices;

namespace CVServerControlLib
{
    /// <summary>
    /// The sink that the event provider advises on the control's connection point. The provider
    /// sets one delegate and the cookie; each method calls its delegate when that one is set.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ICVServerEvents_SinkHelper : _ICVServerEvents
    {
        /// <summary>
        /// The delegates are plain public fields that the provider writes directly; nothing in this
        /// class locks around them.
        /// </summary>
        public _ICVServerEvents_OnConnectionLostEventHandler m_OnConnectionLostDelegate;
        public _ICVServerEvents_OnMotionEventHandler m_OnMotionDelegate;
        public _ICVServerEvents_OnAlarmEventHandler m_OnAlarmDelegate;
        public _ICVServerEvents_OnSyncLostEventHandler m_OnSyncLostDelegate;
        public _ICVServerEvents_OnSyncGainedEventHandler m_OnSyncGainedDelegate;
        public _ICVServerEvents_OnConnectionGainedEventHandler m_OnConnectionGainedDelegate;
        /// <summary>
        /// The cookie returned by the connection point's Advise; Unadvise needs it to detach this
        /// sink.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Internal, so only code in this assembly creates sinks.
        /// </summary>
        internal _ICVServerEvents_SinkHelper()
        {
        }

        /// <summary>
        /// The null check turns an event that has no handler into a no-op instead of a
        /// NullReferenceException.
        /// </summary>
        public void OnConnectionLost(string ServerIP, DateTime EventTime)
        {
            if (this.m_OnConnectionLostDelegate != null)
                this.m_OnConnectionLostDelegate(ServerIP, EventTime);
        }

        /// <summary>
        /// Arguments pass through in the order the interface declares them.
        /// </summary>
        public void OnMotion(bool Start, string ServerIP, short CameraID, DateTime EventTime)
        {
            if (this.m_OnMotionDelegate != null)
                this.m_OnMotionDelegate(Start, ServerIP, CameraID, EventTime);
        }

        public void OnAlarm(bool Start, string ServerIP, short CameraID, DateTime EventTime)
        {
            if (this.m_OnAlarmDelegate != null)
                this.m_OnAlarmDelegate(Start, ServerIP, CameraID, EventTime);
        }

        public void OnSyncLost(string ServerIP, short CameraID, DateTime EventTime)
        {
            if (this.m_OnSyncLostDelegate != null)
                this.m_OnSyncLostDelegate(ServerIP, CameraID, EventTime);
        }

        public void OnSyncGained(string ServerIP, short CameraID, DateTime EventTime)
        {
            if (this.m_OnSyncGainedDelegate != null)
                this.m_OnSyncGainedDelegate(ServerIP, CameraID, EventTime);
        }

        public void OnConnectionGained(string ServerIP, DateTime EventTime)
        {
            if (this.m_OnConnectionGainedDelegate != null)
                this.m_OnConnectionGainedDelegate(ServerIP, EventTime);
        }
    }
}
