// Stand-in for the interop of the bar's native stub (DataExchangeLib): the interface through
// which the native explorer-bar stub, which can't run here, drives the managed bar.
namespace DataExchangeLib
{
	public interface IRightExplorerBar
	{
		void CreateBarWindow(int ParentWnd);
		void GetHWND(out int hWnd);
		void ShowWindow(bool bCmdShow);
		void DestroyWindow();
		void SetFocus();
		void SetWebBrowser(object pUnk);
		void DiffHelp(string test, ref int set);
	}
}
