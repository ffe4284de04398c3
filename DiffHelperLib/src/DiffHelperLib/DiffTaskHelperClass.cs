/*
 * Declares the creatable COM coclass that implements the IDiffTaskHelper dual interface and fires
 * the _IDiffTaskHelperEvents source interface. Because ClassInterfaceType.None is set, COM clients
 * see only the listed interfaces and no automatic class interface. Each method's DispId equals the
 * DispId of the same member in IDiffTaskHelper, so late-bound IDispatch calls land on these
 * methods.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DiffHelperLib
{
    // Summary:
    //     The class implementation to use for creating an instance of DiffTaskHelper.
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("DiffHelperLib._IDiffTaskHelperEvents\0\0")]
    [Guid("4926EC63-BAC1-4A05-9A84-2CF135A205BF")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public partial class DiffTaskHelperClass : IDiffTaskHelper, DiffTaskHelper, _IDiffTaskHelperEvents_Event
    {
        /// <summary>
        /// The browser object is marshaled as a raw IUnknown, and the title comes back as an out
        /// BSTR.
        /// </summary>
        [DispId(1)]
        public virtual partial void GetTitle([In][MarshalAs(UnmanagedType.IUnknown)] object pWebBrowser, [Out][MarshalAs(UnmanagedType.BStr)] out string title);
        [DispId(2)]
        public virtual partial void SaveWebPage([In][MarshalAs(UnmanagedType.IUnknown)] object pWebBrowser, [In][MarshalAs(UnmanagedType.BStr)] string filePath);
        [DispId(3)]
        public virtual partial void CompileCHM([In][MarshalAs(UnmanagedType.BStr)] string cmdLine, [In] int countElements);
        [DispId(4)]
        public virtual partial void GotoURL([In][MarshalAs(UnmanagedType.BStr)] string url, [In] int showcmd);
        [DispId(5)]
        public virtual partial void ShowHtmlHelp([In] int hWnd, [In][MarshalAs(UnmanagedType.BStr)] string FileName, [In] int context, [In] int topic);
    }
}
