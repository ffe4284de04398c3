/*
 * Connects a COM object's connection-point event source to a .NET event. The first handler added
 * looks up the connection point by the event interface's GUID. Each added handler then gets its
 * own sink helper, which is advised and kept in a list together with its cookie. Removing a
 * handler detaches the first sink whose delegate equals it, and removing the last sink releases
 * the connection point so the next add starts fresh. Both accessors lock on the instance, so adds
 * and removes never interleave.
 */
namespace DiffHelperLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    [ClassInterface(ClassInterfaceType.None), ComVisible(false)]
    internal sealed partial class _IDiffTaskHelperEvents_EventProvider : _IDiffTaskHelperEvents_Event, IDisposable
    {
        /// <summary>
        /// Each entry holds one handler and its Advise cookie; it is null before the first add and
        /// again after the last removal.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// The argument must implement IConnectionPointContainer, or this cast throws
        /// InvalidCastException during construction.
        /// </summary>
        public _IDiffTaskHelperEvents_EventProvider(object RCWinterface)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) RCWinterface;
        }

        private void Init()
        {
            IConnectionPoint ppCP = null;
            Guid g = typeof(_IDiffTaskHelperEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out ppCP);
            this.m_ConnectionPoint = ppCP;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public event _IDiffTaskHelperEvents_OnProcessElementEventHandler OnProcessElement
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    // Null means no handler is attached, either never or since the last removal
                    // released the point.
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    int pdwCookie = 0;
                    _IDiffTaskHelperEvents_SinkHelper obj = new _IDiffTaskHelperEvents_SinkHelper();
                    this.m_ConnectionPoint.Advise(obj, out pdwCookie);
                    // The cookie is stored on the sink because Unadvise needs it to detach exactly
                    // this sink and no other.
                    obj.m_dwCookie = pdwCookie;
                    obj.m_OnProcessElementDelegate = value;
                    this.m_aEventSinkHelpers.Add(obj);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        // The method returns right after RemoveAt, so the shifted indices are
                        // never read. A handler added twice needs two removes, and an unknown
                        // handler is ignored.
                        for (int i = 0; i < count; i++)
                        {
                            _IDiffTaskHelperEvents_SinkHelper ehelper = (_IDiffTaskHelperEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                            if ((ehelper.m_OnProcessElementDelegate != null) && ehelper.m_OnProcessElementDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(ehelper.m_dwCookie);
                                // count is the size before removal, so 1 means the list is now
                                // empty; with two sinks, count is 2 and the point stays.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                return;
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        public void Dispose()
        {
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
