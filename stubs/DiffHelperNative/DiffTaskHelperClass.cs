// Stand-in for the native helper (a COM server) that DiffTaskHelperClass imports: it can't run
// here, so this managed half does its work. It is also the helper's connection-point container,
// so OnProcessElement reaches its handlers through _IDiffTaskHelperEvents_EventProvider.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;

namespace DiffHelperLib
{
    public partial class DiffTaskHelperClass : IConnectionPointContainer
    {
        private EventsConnectionPoint m_EventsPoint;
        private _IDiffTaskHelperEvents_EventProvider m_EventProvider;

        public DiffTaskHelperClass()
        {
            m_EventsPoint = new EventsConnectionPoint(this);
            m_EventProvider = new _IDiffTaskHelperEvents_EventProvider(this);
        }

        public virtual event _IDiffTaskHelperEvents_OnProcessElementEventHandler OnProcessElement
        {
            add { m_EventProvider.OnProcessElement += value; }
            remove { m_EventProvider.OnProcessElement -= value; }
        }

        private static mshtml.IHTMLDocument2 GetDocument(object pWebBrowser)
        {
            return (mshtml.IHTMLDocument2)((SHDocVw.IWebBrowser2)pWebBrowser).Document;
        }

        public virtual partial void GetTitle(object pWebBrowser, out string title)
        {
            title = GetDocument(pWebBrowser).title;
        }

        /// <summary>
        /// Writes the page's HTML to filePath and copies each local file that a src attribute
        /// names into "name_files" beside it, pointing the saved HTML at the copies.
        /// </summary>
        public virtual partial void SaveWebPage(object pWebBrowser, string filePath)
        {
            mshtml.IHTMLDocument2 doc = GetDocument(pWebBrowser);
            string html = ((mshtml.IHTMLDocument3)doc).documentElement.outerHTML;
            string name = Path.GetFileNameWithoutExtension(filePath) + "_files";
            string filesDir = Path.Combine(Path.GetDirectoryName(filePath), name);
            Directory.CreateDirectory(filesDir);
            Uri baseUri;
            Uri.TryCreate(doc.url, UriKind.Absolute, out baseUri);
            html = Regex.Replace(html, "(\\bsrc\\s*=\\s*)([\"'])(.*?)\\2", delegate(Match m)
            {
                Uri src;
                if (baseUri == null || !Uri.TryCreate(baseUri, m.Groups[3].Value, out src)
                    || !src.IsFile || !File.Exists(src.LocalPath))
                {
                    return m.Value;
                }
                string copy = Path.GetFileName(src.LocalPath);
                File.Copy(src.LocalPath, Path.Combine(filesDir, copy), true);
                return m.Groups[1].Value + m.Groups[2].Value + name + "/" + copy + m.Groups[2].Value;
            }, RegexOptions.IgnoreCase);
            File.WriteAllText(filePath, html);
        }

        /// <summary>
        /// Runs the command line through /bin/sh and raises OnProcessElement(1), (2), ... for
        /// each file that the compiler reports scanning.
        /// </summary>
        public virtual partial void CompileCHM(string cmdLine, int countElements)
        {
            ProcessStartInfo psi = new ProcessStartInfo("/bin/sh");
            psi.Arguments = "-c '" + cmdLine.Replace('\\', '/').Replace("'", "'\\''") + "'";
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            using (Process p = Process.Start(psi))
            {
                int element = 0;
                string line;
                while ((line = p.StandardOutput.ReadLine()) != null)
                {
                    if (line.StartsWith("Note: Scanning file"))
                    {
                        m_EventsPoint.Raise(++element);
                    }
                }
                p.WaitForExit();
            }
        }

        public virtual partial void GotoURL(string url, int showcmd)
        {
            Process.Start("xdg-open", "\"" + url + "\"");
        }

        public virtual partial void ShowHtmlHelp(int hWnd, string FileName, int context, int topic)
        {
            Process.Start("xchm", "\"" + FileName + "\"");
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IDiffTaskHelperEvents).GUID)
            {
                // A COM container answers an unknown IID with CONNECT_E_NOCONNECTION; this stub
                // throws ArgumentException, which a COM caller sees as E_INVALIDARG.
                throw new ArgumentException("No connection point for " + riid);
            }
            ppCP = m_EventsPoint;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        private class EventsConnectionPoint : IConnectionPoint
        {
            private IConnectionPointContainer m_Container;
            private Dictionary<int, _IDiffTaskHelperEvents> m_Sinks = new Dictionary<int, _IDiffTaskHelperEvents>();
            private int m_LastCookie;

            public EventsConnectionPoint(IConnectionPointContainer container)
            {
                m_Container = container;
            }

            public void Raise(int currentElem)
            {
                foreach (_IDiffTaskHelperEvents sink in new List<_IDiffTaskHelperEvents>(m_Sinks.Values))
                {
                    sink.OnProcessElement(currentElem);
                }
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                pdwCookie = ++m_LastCookie;
                // A COM connection point rejects a sink lacking the event interface with
                // CONNECT_E_CANNOTCONNECT; here the cast throws InvalidCastException instead.
                m_Sinks.Add(pdwCookie, (_IDiffTaskHelperEvents)pUnkSink);
            }

            public void Unadvise(int dwCookie)
            {
                m_Sinks.Remove(dwCookie);
            }

            public void GetConnectionInterface(out Guid pIID)
            {
                pIID = typeof(_IDiffTaskHelperEvents).GUID;
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                ppCPC = m_Container;
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                throw new NotSupportedException();
            }
        }
    }
}
