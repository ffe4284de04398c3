/*
 * Turns an archive into a help file once the form is shown, so Init must come first. WriteContents
 * walks the archive's XML tree into the .hhc contents, counting folders and collecting page paths;
 * those paths then fill the .hhp project's [FILES] list and size the progress bar, which
 * OnProcessElement advances while CompileCHM runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DiffHelperLib;

namespace IECollector
{
	/// <summary>
	/// Writes an HTML Help project of the archive into its folder, compiles it with HTML
	/// Help Workshop's hhc.exe while a progress bar follows the compiler, and tells where the
	/// .chm was written.
	/// </summary>
	class CompileCHM_StatusForm : SimpleForm
	{
		private string m_HhwPath;
		private XmlHelperClass m_XmlHelper;
		private ProgressBar m_Progress;
		private Label m_Status;
		private int m_Folders;
		private List<string> m_Pages = new List<string>();

		public CompileCHM_StatusForm() : base("Export to CHM")
		{
			m_Progress = AddRow("Progress:", new ProgressBar());
			m_Status = AddText("", "Compiling...");
			AddButtons(false);
		}

		public void Init(string hhwPath, XmlHelperClass xmlHelper)
		{
			m_HhwPath = hhwPath;
			m_XmlHelper = xmlHelper;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Paints the form now, as the work below runs on the UI thread and holds off painting
			// until it ends.
			Refresh();
			string name = m_XmlHelper.GetArchiveName();
			// Names the .hhc, .hhp and .chm files: "My: Notes" gives "My_ Notes".
			string fileName = WebPageDownloaderClass.GetFileNameFrom(name);
			string folder = m_XmlHelper.m_FolderPath + Path.DirectorySeparatorChar;

			StringBuilder contents = new StringBuilder("<HTML><BODY>\r\n<UL>\r\n");
			WriteContents(m_XmlHelper.m_TreeXmlDoc.FirstChild, contents);
			contents.Append("</UL>\r\n</BODY></HTML>\r\n");
			File.WriteAllText(folder + fileName + ".hhc", contents.ToString());
			new CHM_HTMLMainInfoWriter(m_XmlHelper.m_FolderPath).CopyMainInfo(name, m_Folders, m_Pages.Count);

			StringBuilder project = new StringBuilder("[OPTIONS]\r\n");
			project.Append("Compiled file=" + fileName + ".chm\r\n");
			project.Append("Contents file=" + fileName + ".hhc\r\n");
			project.Append("Default topic=i\\main_info.htm\r\n");
			project.Append("Title=" + name + "\r\n\r\n[FILES]\r\ni\\main_info.htm\r\n");
			foreach (string page in m_Pages)
			{
				project.Append(page + "\r\n");
			}
			string projectPath = folder + fileName + ".hhp";
			File.WriteAllText(projectPath, project.ToString());

			// With no pages Maximum is 1, so setting Value to Maximum afterwards still shows a
			// full bar.
			m_Progress.Maximum = Math.Max(1, m_Pages.Count);
			DiffTaskHelperClass helper = new DiffTaskHelperClass();
			helper.OnProcessElement += OnProcessElement;
			string chm = folder + fileName + ".chm";
			// An old .chm is removed first so File.Exists below reports only a file this run
			// wrote.
			File.Delete(chm);
			helper.CompileCHM("\"" + m_HhwPath + "\\hhc.exe\" \"" + projectPath + "\"", m_Pages.Count);
			m_Progress.Value = m_Progress.Maximum;
			m_Status.Text = File.Exists(chm) ? "The CHM file was written to " + chm
				: "No CHM file was written: check the HTML Help Workshop folder.";
		}

		private void OnProcessElement(int currentElem)
		{
			// Capped because the compiler may scan more files than m_Pages holds, main_info.htm
			// among them, and a Value above Maximum throws.
			m_Progress.Value = Math.Min(currentElem, m_Progress.Maximum);
			m_Progress.Refresh();
		}

		/// <summary>
		/// The archive's tree as the help's contents: folders as headings, pages as topics.
		/// </summary>
		private void WriteContents(XmlNode parent, StringBuilder contents)
		{
			foreach (XmlNode node in parent.ChildNodes)
			{
				// HtmlEncode keeps quotes or angle brackets in a title from breaking the param's
				// value; a null name becomes empty.
				string title = WebUtility.HtmlEncode(m_XmlHelper.GetNameFromTagNode(node) ?? "");
				contents.Append("<LI><OBJECT type=\"text/sitemap\"><param name=\"Name\" value=\"" + title + "\">");
				if (node.Name == StrConst.page())
				{
					// Trimming a leading separator leaves a relative path for the .hhc and the
					// .hhp's [FILES] list.
					string page = m_XmlHelper.GetRelativeNodeFilePath(node).TrimStart(Path.DirectorySeparatorChar);
					m_Pages.Add(page);
					contents.Append("<param name=\"Local\" value=\"" + WebUtility.HtmlEncode(page) + "\"></OBJECT>\r\n");
				}
				else
				{
					m_Folders++;
					contents.Append("</OBJECT>\r\n<UL>\r\n");
					WriteContents(node, contents);
					contents.Append("</UL>\r\n");
				}
			}
		}
	}
}
