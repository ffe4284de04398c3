using System;
using DataExchangeLib;
using System.Runtime.InteropServices;				// ComVisibleAttribute
using System.Drawing;								// Point ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.IO;									// Stream, StreamReader, StreamWriter, Directory, File, Path ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.Windows.Forms;							// LinkLabel ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.Text.RegularExpressions;				// Regex ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.Diagnostics;							// Process ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.Reflection;							// Assembly ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.Globalization;							// CultureInfo ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.Collections;							// ArrayList ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.Net;									// HttpWebRequest ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.IO.Compression;						// ZipArchive ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.Xml;									// XmlNode ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using System.Xml.XPath;								// XPathNavigator ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using SHDocVw;										// InternetExplorer ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using mshtml;										// IHTMLDocument2 ƒNƒ‰ƒX‚ð—˜—p‚·‚é‚½‚ß
using IECollector;

namespace IECollector
{
	// ƒoƒb‚ÖƒCƒ“ƒtƒH‚·‚é‚½‚ß
	[ComVisible(true)]
	[Guid("d3b11438-a116-4038-8789-34015f39776a")]
	public class Connect : IRightExplorerBar
	{
		private IECollectorArea area;
		public Connect()
		{
			Application.EnableVisualStyles();
		}

		public void CreateBarWindow(int ParentWnd)
		{
			area = new IECollectorArea();
		}
		public void GetHWND(out int hWnd)
		{
			// The handle is narrowed to 32 bits to fit the interface's int parameter.
			hWnd = area.Handle.ToInt32();
		}
		public void ShowWindow(bool bCmdShow)
		{
			if (bCmdShow)
			{
				area.Show();
			}
			else
			{
				area.Hide();
			}
		}
		public void DestroyWindow()
		{
			// BeforeClose runs before Hide so the panel can finish its own work while still
			// visible.
			area.BeforeClose(); // IECollectorArea ¨ Connect
			area.Hide(); // —\‚ß‰B‚·
		}
		public void SetFocus()
		{
			area.Focus();
		}
		public void SetWebBrowser(object pUnk)
		{
			area.SetWebBrowser(pUnk);
		}
		public void DiffHelp(string test , ref int set)
		{
		}
	}

	/// <summary>
	/// Writes the summary page and its two images into an "i" folder under the target directory.
	/// </summary>
	class CHM_HTMLMainInfoWriter
	{	// CHMAndHTML ‚É save ‚µ‚½‚Æ‚«‚É, ŒŸõŒã‚É main_info ‚ğ•\¦‚·‚é‚½‚ß

		private string m_DestDir;

		private CHM_HTMLMainInfoWriter(){}
		public CHM_HTMLMainInfoWriter(string dir){
			m_DestDir = dir;
		}
		
		public void CopyMainInfo(string ArchiveName, int folders, int pages){
			
			// The ampersand must be escaped first, or the "&" inside "&#60;" and "&#62;" would be
			// escaped a second time.
			ArchiveName = ArchiveName.Replace("&" , "&amp;");
			ArchiveName = ArchiveName.Replace("<" , "&#60;");
			ArchiveName = ArchiveName.Replace(">" , "&#62;");
			DateTime d = DateTime.Now;
			// Date and time follow the current culture's long formats.
			string CreateDate = d.ToLongDateString() + " " + d.ToLongTimeString();

			// Any failure (missing template, IO error) is swallowed, so the
			// caller gets no sign that the summary page was not written.
			try
			{
				string srcDir = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "i" + Path.DirectorySeparatorChar;
				string destDir = m_DestDir + Path.DirectorySeparatorChar + "i" + Path.DirectorySeparatorChar;

				Directory.CreateDirectory(destDir);
				
				string destH = destDir + "h.gif";
				string srcH = srcDir + "h.gif";
				// Overwrites the images of an earlier export into the same folder.
				File.Copy(srcH, destH, true);

				string destL = destDir + "l.gif";
				string srcL = srcDir + "l.gif";
				File.Copy(srcL, destL, true);

				string src = srcDir + "main_info.htm";
				StreamReader srH = new StreamReader(src);
				string dest = destDir + "main_info.htm";
				StreamWriter wrH = new StreamWriter(dest);
				wrH.AutoFlush = true;
				int idx = 0;
				string s;
				while( (s = srH.ReadLine()) != null ){ 
					idx ++;
					// Placeholders are replaced only on template lines 34, 35, 43 and 44, counting
					// from 1; if main_info.htm gains or loses a line above them, the tokens are
					// written out unreplaced.
					if (idx == 34){ // srcDir.replace(resuorce/help/mani_info.htm) ‚Ìê‡
						s = s.Replace("{{ArchiveName}}", ArchiveName);
					}
					if (idx == 35){ // srcDir.replace(resuorce/help/mani_info.htm) ‚Ìê‡
						s = s.Replace("{{CreateDate}}", CreateDate);
					}
					if (idx == 43){ // srcDir.replace(resuorce/help/mani_info.htm) ‚Ìê‡
						s = s.Replace("{{Folders}}", folders.ToString());
					}
					if (idx == 44){ // srcDir.replace(resuorce/help/mani_info.htm) ‚Ìê‡
						s = s.Replace("{{Pages}}", pages.ToString());
					}
					wrH.WriteLine(s);
				}
				srH.Close();
				wrH.Close();
			}
			catch
			{
			}
		}
	}
}
