/*
 * Declares the dispatch-only outgoing event interface through which a source calls its sinks.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DiffHelperLib
{
    // Summary:
    //     _IDiffTaskHelperEvents is the event interface for the DiffTaskHelper coclass.
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("3720791E-6A1B-4AF6-BF81-D7D9D4A7F93E")]
    public interface _IDiffTaskHelperEvents
    {
        /// <summary>
        /// Sources invoke this through IDispatch using DispId 1, passing the int currentElem.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnProcessElement([In] int currentElem);
    }
}
