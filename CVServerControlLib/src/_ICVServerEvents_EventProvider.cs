/*
 * Bridges a COM connection point to .NET event handlers for six server events: connection lost and
 * gained, motion, alarm, sync lost and sync gained. Each add accessor looks up the connection
 * point for the _ICVServerEvents interface on demand, using the container given to the
 * constructor. It then advises a new sink helper and records that helper's cookie and delegate in
 * a shared list. Each remove accessor finds the first helper holding an equal delegate for its
 * event, unadvises it by cookie, and releases the connection point once the last helper is gone,
 * so a later add starts over through Init. All add and remove calls lock on the instance, which
 * keeps the list and the connection point consistent with each other.
 */
namespace CVServerControlLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed partial class _ICVServerEvents_EventProvider : 
      global::CVServerControlLib._ICVServerEvents_Event, 
      IDisposable
    {
        /// <summary>
        /// Set only by the constructor and never cleared, so Init can ask it for the connection
        /// point again each time the provider starts from an uninitialised or released state.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one entry per successful add across all six events. It is null before the first
        /// Init and again after the last helper is removed, which is what makes the remove
        /// accessors return early.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null means no connection point is held, either because it was never looked up or because
        /// a remove released it; every add accessor tests this to decide whether to call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs under the caller's lock and replaces the helper list with a new empty one. The add
        /// accessors call it only when the connection point is null, which happens only while the
        /// list is null or empty, so no registered cookie is lost.
        /// </summary>
        private void Init()
        {
            IConnectionPoint icp_Local = null;
            // The GUID of the event interface selects which outgoing interface's connection point
            // the container returns.
            Guid IID_Local = typeof(_ICVServerEvents).GUID;
            // A failing lookup surfaces as an exception before either field changes, and the
            // caller's finally block still releases the lock.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref IID_Local, out icp_Local);
            this.m_ConnectionPoint = icp_Local;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call advises a separate sink, so adding the same handler twice yields two helpers
        /// and two cookies, and each one needs its own remove.
        /// </summary>
        public void add_OnConnectionLost(global::CVServerControlLib._ICVServerEvents_OnConnectionLostEventHandler value)
        {
            try
            {
                // Every add and remove accessor enters this same monitor, so they cannot
                // interleave their changes to the list or the connection point.
                Monitor.Enter(this);
                if (this.m_ConnectionPoint == null)
                    this.Init();
                global::CVServerControlLib._ICVServerEvents_SinkHelper iCVServerEvents_SinkHelper = new global::CVServerControlLib._ICVServerEvents_SinkHelper();
                int pdwCookie = 0;
                // Advise runs before the helper is stored, so if it throws, nothing is added to
                // the list while the connection point stays initialised for the next attempt.
                this.m_ConnectionPoint.Advise(iCVServerEvents_SinkHelper, out pdwCookie);
                // The cookie is the only handle Unadvise accepts, so it is kept on the helper for
                // the matching remove.
                iCVServerEvents_SinkHelper.m_dwCookie = pdwCookie;
                // Only this event's delegate field is set here; remove accessors for other events
                // pass over a helper whose field for their event is null.
                iCVServerEvents_SinkHelper.m_OnConnectionLostDelegate = value;
                this.m_aEventSinkHelpers.Add(iCVServerEvents_SinkHelper);
            }
            finally
            {
                // Runs even when Init or Advise throws, so a failed registration does not leave
                // the lock held.
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes at most one registration: the first helper in insertion order whose
        /// connection-lost delegate equals the given one by delegate equality of target and method.
        /// A handler that was never added, or a null value, matches nothing, and the call then has
        /// no effect.
        /// </summary>
        public void remove_OnConnectionLost(global::CVServerControlLib._ICVServerEvents_OnConnectionLostEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_aEventSinkHelpers == null)
                    return;
                // count is read before any removal and keeps the old size, so after RemoveAt the
                // list holds count - 1 entries.
                int count = this.m_aEventSinkHelpers.Count;
                int index = 0;
                // A list left empty, for example after Init succeeded but Advise threw, has
                // nothing to match.
                if (0 >= count)
                    return;
                do
                {
                    // Every entry is a sink helper, since only the add accessors put anything in
                    // this list.
                    global::CVServerControlLib._ICVServerEvents_SinkHelper eventSinkHelper = (global::CVServerControlLib._ICVServerEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                    if (eventSinkHelper.m_OnConnectionLostDelegate != null && eventSinkHelper.m_OnConnectionLostDelegate.Equals(value))
                    {
                        // The loop stops right after this removal, so the indices that shift down
                        // are never walked.
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        // This branch fires only when the removed helper was the last one. With
                        // one helper, count is 1, the list becomes empty, the connection point is
                        // released and both fields are nulled, so the next add calls Init again.
                        // With three helpers, count is 3 and the connection point is kept.
                        if (count <= 1)
                        {
                            // Drops this wrapper's reference to the connection point object while
                            // keeping the container reference, so Init can look the connection
                            // point up again later.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        break;
                    }
                    // The index advances only on a mismatch, because a match always ends the loop
                    // through a break.
                    ++index;
                }
                while (index < count);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Helpers for different events share one list and one connection point, so adding a motion
        /// handler after a connection-lost handler reuses the connection point found earlier.
        /// </summary>
        public void add_OnMotion(global::CVServerControlLib._ICVServerEvents_OnMotionEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_ConnectionPoint == null)
                    this.Init();
                global::CVServerControlLib._ICVServerEvents_SinkHelper iCVServerEvents_SinkHelper = new global::CVServerControlLib._ICVServerEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(iCVServerEvents_SinkHelper, out pdwCookie);
                iCVServerEvents_SinkHelper.m_dwCookie = pdwCookie;
                iCVServerEvents_SinkHelper.m_OnMotionDelegate = value;
                this.m_aEventSinkHelpers.Add(iCVServerEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Only the motion delegate field is compared, so helpers registered through other events'
        /// add accessors are passed over even if they hold the same handler object.
        /// </summary>
        public void remove_OnMotion(global::CVServerControlLib._ICVServerEvents_OnMotionEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_aEventSinkHelpers == null)
                    return;
                int count = this.m_aEventSinkHelpers.Count;
                int index = 0;
                if (0 >= count)
                    return;
                do
                {
                    global::CVServerControlLib._ICVServerEvents_SinkHelper eventSinkHelper = (global::CVServerControlLib._ICVServerEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                    if (eventSinkHelper.m_OnMotionDelegate != null && eventSinkHelper.m_OnMotionDelegate.Equals(value))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        // Releasing here cannot strand other events' helpers, because the branch
                        // is reached only when the list held a single helper before this removal.
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        break;
                    }
                    ++index;
                }
                while (index < count);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Alarm handlers take the same path: lock, initialise if needed, advise a new helper, then
        /// record its cookie, its delegate and the helper itself.
        /// </summary>
        public void add_OnAlarm(global::CVServerControlLib._ICVServerEvents_OnAlarmEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_ConnectionPoint == null)
                    this.Init();
                global::CVServerControlLib._ICVServerEvents_SinkHelper iCVServerEvents_SinkHelper = new global::CVServerControlLib._ICVServerEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(iCVServerEvents_SinkHelper, out pdwCookie);
                iCVServerEvents_SinkHelper.m_dwCookie = pdwCookie;
                iCVServerEvents_SinkHelper.m_OnAlarmDelegate = value;
                this.m_aEventSinkHelpers.Add(iCVServerEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removing the last alarm helper also releases the shared connection point when no other
        /// event's helper remains in the list.
        /// </summary>
        public void remove_OnAlarm(global::CVServerControlLib._ICVServerEvents_OnAlarmEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_aEventSinkHelpers == null)
                    return;
                int count = this.m_aEventSinkHelpers.Count;
                int index = 0;
                if (0 >= count)
                    return;
                do
                {
                    global::CVServerControlLib._ICVServerEvents_SinkHelper eventSinkHelper = (global::CVServerControlLib._ICVServerEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                    if (eventSinkHelper.m_OnAlarmDelegate != null && eventSinkHelper.m_OnAlarmDelegate.Equals(value))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        break;
                    }
                    ++index;
                }
                while (index < count);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Sync-lost handlers are advised individually like the others, and their cookies go into
        /// the same shared list.
        /// </summary>
        public void add_OnSyncLost(global::CVServerControlLib._ICVServerEvents_OnSyncLostEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_ConnectionPoint == null)
                    this.Init();
                global::CVServerControlLib._ICVServerEvents_SinkHelper iCVServerEvents_SinkHelper = new global::CVServerControlLib._ICVServerEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(iCVServerEvents_SinkHelper, out pdwCookie);
                iCVServerEvents_SinkHelper.m_dwCookie = pdwCookie;
                iCVServerEvents_SinkHelper.m_OnSyncLostDelegate = value;
                this.m_aEventSinkHelpers.Add(iCVServerEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches only the sync-lost field, and removes only the first equal registration when the
        /// same handler was added more than once.
        /// </summary>
        public void remove_OnSyncLost(global::CVServerControlLib._ICVServerEvents_OnSyncLostEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_aEventSinkHelpers == null)
                    return;
                int count = this.m_aEventSinkHelpers.Count;
                int index = 0;
                if (0 >= count)
                    return;
                do
                {
                    global::CVServerControlLib._ICVServerEvents_SinkHelper eventSinkHelper = (global::CVServerControlLib._ICVServerEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                    if (eventSinkHelper.m_OnSyncLostDelegate != null && eventSinkHelper.m_OnSyncLostDelegate.Equals(value))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        break;
                    }
                    ++index;
                }
                while (index < count);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Sync-gained registration repeats the lazy Init check, so it works whether or not any
        /// other event has been subscribed first.
        /// </summary>
        public void add_OnSyncGained(global::CVServerControlLib._ICVServerEvents_OnSyncGainedEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_ConnectionPoint == null)
                    this.Init();
                global::CVServerControlLib._ICVServerEvents_SinkHelper iCVServerEvents_SinkHelper = new global::CVServerControlLib._ICVServerEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(iCVServerEvents_SinkHelper, out pdwCookie);
                iCVServerEvents_SinkHelper.m_dwCookie = pdwCookie;
                iCVServerEvents_SinkHelper.m_OnSyncGainedDelegate = value;
                this.m_aEventSinkHelpers.Add(iCVServerEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Once the final helper of any event is removed, the list becomes null and later removes
        /// return immediately until an add rebuilds it.
        /// </summary>
        public void remove_OnSyncGained(global::CVServerControlLib._ICVServerEvents_OnSyncGainedEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_aEventSinkHelpers == null)
                    return;
                int count = this.m_aEventSinkHelpers.Count;
                int index = 0;
                if (0 >= count)
                    return;
                do
                {
                    global::CVServerControlLib._ICVServerEvents_SinkHelper eventSinkHelper = (global::CVServerControlLib._ICVServerEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                    if (eventSinkHelper.m_OnSyncGainedDelegate != null && eventSinkHelper.m_OnSyncGainedDelegate.Equals(value))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        break;
                    }
                    ++index;
                }
                while (index < count);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Connection-gained handlers are stored in their own delegate field on a fresh helper,
        /// separate from the connection-lost helpers.
        /// </summary>
        public void add_OnConnectionGained(global::CVServerControlLib._ICVServerEvents_OnConnectionGainedEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_ConnectionPoint == null)
                    this.Init();
                global::CVServerControlLib._ICVServerEvents_SinkHelper iCVServerEvents_SinkHelper = new global::CVServerControlLib._ICVServerEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(iCVServerEvents_SinkHelper, out pdwCookie);
                iCVServerEvents_SinkHelper.m_dwCookie = pdwCookie;
                iCVServerEvents_SinkHelper.m_OnConnectionGainedDelegate = value;
                this.m_aEventSinkHelpers.Add(iCVServerEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Compares only the connection-gained field, so it ignores helpers created by
        /// add_OnConnectionLost even when the same handler was passed to both.
        /// </summary>
        public void remove_OnConnectionGained(global::CVServerControlLib._ICVServerEvents_OnConnectionGainedEventHandler value)
        {
            try
            {
                Monitor.Enter(this);
                if (this.m_aEventSinkHelpers == null)
                    return;
                int count = this.m_aEventSinkHelpers.Count;
                int index = 0;
                if (0 >= count)
                    return;
                do
                {
                    global::CVServerControlLib._ICVServerEvents_SinkHelper eventSinkHelper = (global::CVServerControlLib._ICVServerEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                    if (eventSinkHelper.m_OnConnectionGainedDelegate != null && eventSinkHelper.m_OnConnectionGainedDelegate.Equals(value))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        break;
                    }
                    ++index;
                }
                while (index < count);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Takes the source as a plain object and casts it; an object that does not expose
        /// IConnectionPointContainer fails here with an InvalidCastException, before any connection
        /// point is looked up.
        /// </summary>
        public _ICVServerEvents_EventProvider(object ConnectionPointContainer)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) ConnectionPointContainer;
        }

        /// <summary>
        /// Finalize is protected on object, so it is invoked through reflection, which dispatches
        /// to any override of it for this instance. Suppressing finalization afterwards keeps the
        /// runtime from running that cleanup a second time.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            GC.SuppressFinalize(this);
        }
    }
}
