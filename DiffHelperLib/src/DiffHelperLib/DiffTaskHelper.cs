using System.Runtime.InteropServices;

namespace DiffHelperLib
{
    // Summary:
    //     The coclass interface of DiffTaskHelper: its methods and its events.
    [ComImport]
    [Guid("995FB58E-9AB1-4C48-8233-F9072F9EB865")]
    [CoClass(typeof(DiffTaskHelperClass))]
    public interface DiffTaskHelper : IDiffTaskHelper, _IDiffTaskHelperEvents_Event
    {
    }
}
