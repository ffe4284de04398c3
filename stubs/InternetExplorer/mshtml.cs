// Stand-in for Internet Explorer's mshtml interop: a document parsed only for its title and text.
// IE can't run here; the types carry the real interop's names and signatures.
using System.Net;
using System.Text.RegularExpressions;

namespace mshtml
{
    public interface IHTMLLocation
    {
        string href { get; set; }
    }

    public interface IHTMLElement
    {
        string outerHTML { get; set; }
        string innerText { get; set; }
    }

    public interface IHTMLDocument2
    {
        string title { get; set; }
        string url { get; set; }
        HTMLLocation location { get; }
        IHTMLElement body { get; }
    }

    public interface IHTMLDocument3
    {
        IHTMLElement documentElement { get; }
    }

    public class HTMLLocation : IHTMLLocation
    {
        public string href { get; set; }
    }

    public class HTMLElement : IHTMLElement
    {
        public string outerHTML { get; set; }

        public string innerText
        {
            get
            {
                string text = Regex.Replace(outerHTML, @"<(script|style|title)[^>]*>.*?</\1\s*>", " ",
                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
                text = Regex.Replace(text, @"<[^>]*>", " ");
                return WebUtility.HtmlDecode(Regex.Replace(text, @"\s+", " ")).Trim();
            }
            set { outerHTML = WebUtility.HtmlEncode(value); }
        }
    }

    public class HTMLDocumentClass : IHTMLDocument2, IHTMLDocument3
    {
        private HTMLLocation m_Location = new HTMLLocation();
        private HTMLElement m_Element = new HTMLElement();

        public HTMLDocumentClass(string url, string html)
        {
            m_Location.href = url;
            m_Element.outerHTML = html;
            Match m = Regex.Match(html, @"<title[^>]*>(.*?)</title\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            title = m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value.Trim()) : "";
        }

        public string title { get; set; }
        public string url { get { return m_Location.href; } set { m_Location.href = value; } }
        public HTMLLocation location { get { return m_Location; } }
        /// <summary>
        /// In this stub, body and documentElement return the one element holding the whole page's
        /// HTML. In mshtml, documentElement is the html element and body the body element.
        /// </summary>
        public IHTMLElement body { get { return m_Element; } }
        public IHTMLElement documentElement { get { return m_Element; } }
    }
}
