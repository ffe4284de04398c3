/*
 * The tree gets this area as its IWebBrowserManager, and the browser object stored by
 * SetWebBrowser is cast to IWebBrowser2 on each use, so it must be set before the tree asks for a
 * document or a navigation. The Open Archive menu is rebuilt after each new or loaded archive, and
 * the static SubclassExplorerHelper.m_Area lets other handlers post rebuilds.
 */
using System;
using System.Windows.Forms;
using mshtml;
using SHDocVw;

namespace IECollector
{
	/// <summary>
	/// The bar's control: a tool strip with New Archive and Open Archive above the tree of
	/// archives. It hands the browser on to the tree.
	/// </summary>
	class IECollectorArea : UserControl, IWebBrowserManager
	{
		private object m_WebBrowser;
		public ManagedTreeView m_Tree = new ManagedTreeView();
		public ToolStripDropDownButton m_OpenButton = new ToolStripDropDownButton("Open Archive");

		public IECollectorArea()
		{
			m_Tree.Dock = DockStyle.Fill;
			m_Tree.Initialize();
			m_Tree.SetWebBrowserManager(this);
			ToolStrip strip = new ToolStrip();
			strip.Items.Add(new ToolStripButton("New Archive", null, delegate { m_Tree.NewArchive(); RefreshRepository(); }));
			strip.Items.Add(m_OpenButton);
			Controls.Add(m_Tree);
			Controls.Add(strip);
			SubclassExplorerHelper.m_Area = this;
			RefreshRepository();
		}

		/// <summary>
		/// Fills Open Archive with the remembered archives, by their names, and Browse...
		/// </summary>
		public void RefreshRepository()
		{
			// Cleared first so repeated refreshes don't stack duplicate items.
			m_OpenButton.DropDownItems.Clear();
			ArchivesPathsManager paths = new ArchivesPathsManager();
			foreach (string path in paths.ArchivesPaths)
			{
				XmlHelperClass xmlhelper = new XmlHelperClass();
				// A remembered path that no longer opens as an archive is skipped, so it gets no
				// menu item.
				if (!xmlhelper.OpenArchive(path)) continue;
				string archive_path = path;
				m_OpenButton.DropDownItems.Add(xmlhelper.GetArchiveName(), null, delegate { LoadArchive(archive_path); });
			}
			m_OpenButton.DropDownItems.Add(new ToolStripSeparator());
			m_OpenButton.DropDownItems.Add("Browse...", null, delegate
			{
				FolderBrowserDialog dialog = new FolderBrowserDialog();
				if (dialog.ShowDialog() == DialogResult.OK) LoadArchive(dialog.SelectedPath);
			});
		}

		private void LoadArchive(string path)
		{
			m_Tree.LoadArchive(path);
			RefreshRepository();
		}

		public void SetWebBrowser(object pUnk)
		{
			m_WebBrowser = pUnk;
		}

		public void BeforeClose()
		{
			m_Tree.BeforeClose();
		}

		public object GetWebBrowser()
		{
			return m_WebBrowser;
		}

		public IHTMLDocument2 MainHTMLDocHandler2()
		{
			// A browser that isn't an IWebBrowser2 throws on the cast; one not yet set throws on
			// Document.
			return (IHTMLDocument2)((IWebBrowser2)m_WebBrowser).Document;
		}

		public void NavigateToLocalPath(string path)
		{
			// Navigate takes its optional arguments by ref, so one null local serves all four.
			object empty = null;
			((IWebBrowser2)m_WebBrowser).Navigate(path, ref empty, ref empty, ref empty, ref empty);
		}
	}
}
