using mshtml;

namespace IECollector
{
	/// <summary>
	/// The tree's way to the browser that the bar sits in.
	/// </summary>
	interface IWebBrowserManager
	{
		object GetWebBrowser();
		IHTMLDocument2 MainHTMLDocHandler2();
		void NavigateToLocalPath(string path);
	}
}
