using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DiffHelperLib
{
    // Summary:
    //     Represents the method that will handle the OnProcessElement event of a _IDiffTaskHelperEvents.
    [ComVisible(false)]
    public delegate void _IDiffTaskHelperEvents_OnProcessElementEventHandler([In] int currentElem);
}
