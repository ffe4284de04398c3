/*
 * Disconnects the event provider from the helper: under a lock on the provider, each sink helper's
 * cookie is unadvised from the connection point, then both fields are dropped.
 */
namespace DiffHelperLib
{
    using System.Threading;

    internal sealed partial class _IDiffTaskHelperEvents_EventProvider
    {
        // Called by Dispose: unadvises every sink still connected.
        private void Finalize()
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_IDiffTaskHelperEvents_SinkHelper ehelper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(ehelper.m_dwCookie);
                    }
                    // A null point makes any later call skip the loop, so no cookie is unadvised
                    // twice.
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
