using System.Windows.Forms;

namespace IECollector
{
	/// <summary>
	/// Reaches the bar's area from the tree's handlers.
	/// </summary>
	static class SubclassExplorerHelper
	{
		public static IECollectorArea m_Area;

		/// <summary>
		/// Posts a refresh of the area's list of remembered archives, so that it runs once the
		/// handler that asked for it has returned (a new label stands only then).
		/// </summary>
		public static void PostRefreshRepository()
		{
			if (m_Area == null || !m_Area.IsHandleCreated) return;
			m_Area.BeginInvoke(new MethodInvoker(m_Area.RefreshRepository));
		}
	}
}
