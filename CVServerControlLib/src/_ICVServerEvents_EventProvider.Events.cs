/*
 * Maps each event of _ICVServerEvents_Event onto the provider's add_ and remove_ methods, and
 * disconnects from the control when the provider is finalized. The events are implemented
 * explicitly, so subscribers reach them only through the interface. The finalizer holds a lock on
 * the provider while it reads and clears m_ConnectionPoint and m_aEventSinkHelpers, and clearing
 * them makes any later run a no-op.
 */
namespace CVServerControlLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    internal sealed partial class _ICVServerEvents_EventProvider
    {
        event _ICVServerEvents_OnConnectionLostEventHandler _ICVServerEvents_Event.OnConnectionLost
        {
            add { this.add_OnConnectionLost(value); }
            remove { this.remove_OnConnectionLost(value); }
        }

        event _ICVServerEvents_OnMotionEventHandler _ICVServerEvents_Event.OnMotion
        {
            add { this.add_OnMotion(value); }
            remove { this.remove_OnMotion(value); }
        }

        event _ICVServerEvents_OnAlarmEventHandler _ICVServerEvents_Event.OnAlarm
        {
            add { this.add_OnAlarm(value); }
            remove { this.remove_OnAlarm(value); }
        }

        event _ICVServerEvents_OnSyncLostEventHandler _ICVServerEvents_Event.OnSyncLost
        {
            add { this.add_OnSyncLost(value); }
            remove { this.remove_OnSyncLost(value); }
        }

        event _ICVServerEvents_OnSyncGainedEventHandler _ICVServerEvents_Event.OnSyncGained
        {
            add { this.add_OnSyncGained(value); }
            remove { this.remove_OnSyncGained(value); }
        }

        event _ICVServerEvents_OnConnectionGainedEventHandler _ICVServerEvents_Event.OnConnectionGained
        {
            add { this.add_OnConnectionGained(value); }
            remove { this.remove_OnConnectionGained(value); }
        }

        /// <summary>
        /// Unadvises every sink still held and releases the connection point, so that Dispose
        /// (which invokes this) disconnects from the control.
        /// </summary>
        ~_ICVServerEvents_EventProvider()
        {
            // Locks on the provider object itself, so any other code that locks on it waits until
            // the teardown is done.
            Monitor.Enter(this);
            try
            {
                // A null connection point skips the whole body, so a second run after the fields
                // are cleared below does nothing.
                if (this.m_ConnectionPoint != null)
                {
                    // Each sink is unadvised with the cookie it was given. If one Unadvise throws,
                    // the remaining steps are skipped and the catch below swallows the exception.
                    foreach (_ICVServerEvents_SinkHelper eventSinkHelper in this.m_aEventSinkHelpers)
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                    // Drops the runtime wrapper's reference to the connection point before the
                    // field is cleared.
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    // Clearing both fields is what lets the null check above skip later runs.
                    this.m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Exit sits in finally so the lock is freed even when the teardown throws.
                Monitor.Exit(this);
            }
        }
    }
}
