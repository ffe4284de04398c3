using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DiffHelperLib
{
    // Summary:
    //     Helper sink class used internally by .NET to implement support for the native
    //     source interface and its methods.
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IDiffTaskHelperEvents_SinkHelper : _IDiffTaskHelperEvents
    {
        /// <summary>
        /// Invoked by the native object each time it reports progress; forwards the element index
        /// to the managed delegate.
        /// </summary>
        public void OnProcessElement(int currentElem)
        {
            // No handler may be attached yet, so a null delegate silently drops the notification.
            if (m_OnProcessElementDelegate != null)
            {
                m_OnProcessElementDelegate(currentElem);
            }
        }

        internal _IDiffTaskHelperEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnProcessElementDelegate = null;
        }

        /// <summary>
        /// Public fields let the event provider attach the handler and keep the connection cookie
        /// needed to unadvise later.
        /// </summary>
        public _IDiffTaskHelperEvents_OnProcessElementEventHandler m_OnProcessElementDelegate;
        public int m_dwCookie;
    }
}
