// Stand-in for Internet Explorer's SHDocVw interop: a browser that loads local pages from disk.
// IE can't run here; the types carry the real interop's names and signatures.
using System;
using System.IO;

namespace SHDocVw
{
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);

    public interface IWebBrowser2
    {
        void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
        object Document { get; }
        string LocationURL { get; }
        string LocationName { get; }
    }

    /// <summary>
    /// Navigate loads a local path or file: URL from disk; any other URL gives an empty page at
    /// that location, as there is no network.
    /// </summary>
    public class WebBrowserClass : IWebBrowser2
    {
        private mshtml.HTMLDocumentClass m_Document = new mshtml.HTMLDocumentClass("about:blank", "");

        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            string path = URL;
            Uri uri;
            if (Uri.TryCreate(URL, UriKind.Absolute, out uri) && uri.IsFile)
            {
                path = uri.LocalPath;
            }
            string html = "";
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                html = File.ReadAllText(path);
                URL = new Uri(Path.GetFullPath(path)).AbsoluteUri;
            }
            m_Document = new mshtml.HTMLDocumentClass(URL, html);
            object url = URL;
            if (DocumentComplete != null)
            {
                DocumentComplete(this, ref url);
            }
        }

        public object Document { get { return m_Document; } }
        public string LocationURL { get { return m_Document.url; } }
        public string LocationName { get { return m_Document.title.Length > 0 ? m_Document.title : m_Document.url; } }
    }
}
