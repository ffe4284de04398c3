using System.Runtime.InteropServices;

namespace DiffHelperLib
{
    // Summary:
    //     The managed event interface of _IDiffTaskHelperEvents; its events are served by
    //     _IDiffTaskHelperEvents_EventProvider.
    [ComEventInterface(typeof(_IDiffTaskHelperEvents), typeof(_IDiffTaskHelperEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IDiffTaskHelperEvents_Event
    {
        event _IDiffTaskHelperEvents_OnProcessElementEventHandler OnProcessElement;
    }
}
