using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DiffHelperLib
{
    // Summary:
    //     The IDiffTaskHelper interface contains the members exposed by the default DiffTaskHelper
    //     class interface. This class cannot be constructed. To create an instance of
    //     DiffTaskHelper use the DiffTaskHelperClass class.
    [Guid("995FB58E-9AB1-4C48-8233-F9072F9EB865")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface IDiffTaskHelper
    {
        /// <summary>
        /// pWebBrowser is marshaled as a raw IUnknown, so any COM object can be passed and the
        /// native side must query it for what it needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void GetTitle([In][MarshalAs(UnmanagedType.IUnknown)] object pWebBrowser, [Out][MarshalAs(UnmanagedType.BStr)] out string title);
        /// <summary>
        /// filePath is sent as a BSTR; the native side owns writing the file.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void SaveWebPage([In][MarshalAs(UnmanagedType.IUnknown)] object pWebBrowser, [In][MarshalAs(UnmanagedType.BStr)] string filePath);
        /// <summary>
        /// Member order and DispIds define the dual vtable layout, so reordering or renumbering
        /// breaks binding to the native object.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CompileCHM([In][MarshalAs(UnmanagedType.BStr)] string cmdLine, [In] int countElements);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void GotoURL([In][MarshalAs(UnmanagedType.BStr)] string url, [In] int showcmd);
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowHtmlHelp([In] int hWnd, [In][MarshalAs(UnmanagedType.BStr)] string FileName, [In] int context, [In] int topic);
    }
}
