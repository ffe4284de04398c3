/*
 * Brings a tree of folder and page nodes back in line with the file system. Repair shows an
 * options dialog, reloads the settings and climbs to the top node. RepairNode then walks the tree
 * depth first. At each node it can remove children whose folder or page file is gone, adds nodes
 * for unlisted .htm files and 13-character subdirectories, then recurses into the remaining
 * children. The three counters grow across the whole walk and feed the result dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace IECollector
{
	class ArchiveRepairer
	{
		public void Repair(TreeNode node)
		{
			ArchiveRepairForm repairForm = new ArchiveRepairForm();

			if (repairForm.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			// Settings are read fresh so the Repair_ flags checked during the walk reflect the
			// stored values.
			m_ProgSet.Reload();

			TreeNode root;
			// Empty-bodied loop that climbs to the top node, so the whole tree is repaired
			// whichever node was passed in.
			for (root = node; root.Parent != null; root = root.Parent);

			// do the work
			RepairNode(root);

			// show result message
			ArchiveRepairResultForm resultForm = new ArchiveRepairResultForm();
			resultForm.Init(m_DeletedNodes, m_NewFolders, m_NewPages);
			resultForm.ShowDialog();
		}

		private ProgramSettings m_ProgSet = new ProgramSettings();

		private int m_DeletedNodes;
		private int m_NewFolders;
		private int m_NewPages;

		void DeleteUnreferencedNodes(TreeNode parNode)
		{
			// Removal waits for the second loop, so the collection being enumerated is not changed
			// while the first loop runs.
			List<TreeNode> deletedNodes = new List<TreeNode>();
			foreach (TreeNode cldNode in parNode.Nodes)
			{
				string fpath = XmlHelperClass.GetAbsoluteNodeFilePath(cldNode.Tag);
				string type = XmlHelperClass.GetTypeNode(cldNode.Tag);

				// Only folder and page nodes are checked; any other type, such as the root, is
				// never removed.
				if (type == StrConst.folder() && !Directory.Exists(fpath))
				{
					deletedNodes.Add(cldNode);
				}
				if (type == StrConst.page() && !File.Exists(fpath))
				{
					deletedNodes.Add(cldNode);
				}
			}

			foreach (TreeNode delNode in deletedNodes)
			{
				string type = XmlHelperClass.GetTypeNode(delNode.Tag);
				if (type == StrConst.folder())
				{
					// The node's XML entry is deleted along with the tree node; a removed folder
					// counts once, not once per descendant.
					XmlHelperClass.DeleteFolderNode(delNode.Tag);
					parNode.Nodes.Remove(delNode);
					m_DeletedNodes++;
				}
				if (type == StrConst.page())
				{
					XmlHelperClass.DeletePageNode(delNode.Tag);
					parNode.Nodes.Remove(delNode);
					m_DeletedNodes++;
				}
			}
		}

		void DetectNewFiles(TreeNode parNode)
		{
			// A page has no directory to scan.
			string type = XmlHelperClass.GetTypeNode(parNode.Tag);
			if (type == StrConst.page())
			{
				return;
			}
			string parPath = XmlHelperClass.GetAbsoluteNodeFilePath(parNode.Tag);
			if (!Directory.Exists(parPath))
			{
				return;
			}
			DirectoryInfo info = new DirectoryInfo(parPath);
			// On Windows a three-letter extension pattern such as "*.htm" also matches ".html"
			// files.
			FileInfo[] fileInfo = info.GetFiles("*.htm", SearchOption.TopDirectoryOnly);
			// The thirteen-'?' wildcard also matches shorter names, so only names of exactly
			// thirteen characters are taken below, and not a page's "_files" folder.
			DirectoryInfo[] dirInfo = info.GetDirectories("?????????????", SearchOption.TopDirectoryOnly);

			// Holds candidate names; names already used by children are struck out below, and what
			// is left becomes new nodes.
			StringCollection strCol = new StringCollection();
			// file
			if (m_ProgSet.Repair_DetectNewPages == true)
			{
				foreach (FileInfo fi in fileInfo)
				{
					strCol.Add(fi.Name);
				}
			}
			// direcory
			if (m_ProgSet.Repair_DetectNewFolders == true)
			{
				foreach (DirectoryInfo di in dirInfo)
				{
					// For example "abc1234_files" has 13 characters yet is skipped.
					if (di.Name.Length == 13 && !di.Name.EndsWith("_files")) strCol.Add(di.Name);
				}
			}
			foreach (TreeNode cldNode in parNode.Nodes)
			{
				string cldName = XmlHelperClass.GetNodeFileName(cldNode.Tag);
				// StringCollection.Remove is case-sensitive, drops only the first match and does
				// nothing for an absent name.
				strCol.Remove(cldName);
			}

			foreach (string fName in strCol)
			{
				this.CreateNodeOnDetecting(parNode, parPath, fName);
			}
		}

		void CreateNodeOnDetecting(TreeNode parNode, string path, string fname)
		{
			string fpath = path + Path.DirectorySeparatorChar + fname;
			// Any exception while reading or creating is swallowed, so a bad entry skips only
			// itself and its counter is not raised.
			try
			{
				if (File.Exists(fpath))
				{
					// page file
					string pageData;
					using (StreamReader sr = new StreamReader(fpath))
					{
						pageData = sr.ReadToEnd();
					}
					string title = "no title";
					// For "<TITLE>Home</TITLE>", tidx1 is 0 and tidx2 is 11. tidx1 moves to 7, and
					// Substring(7, 4) gives "Home".
					int tidx1 = pageData.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
					int tidx2 = pageData.IndexOf("</title>", StringComparison.OrdinalIgnoreCase);
					// With the opening tag missing, or both, "no title" stays.
					if (-1 < tidx1 && tidx1 < tidx2)
					{
						tidx1 += "<title>".Length;
						title = pageData.Substring(tidx1, tidx2 - tidx1);
					}
					XmlHelperClass.CreateChildPageNode(parNode, fname, title, "undefined");
					m_NewPages++;
				}
				if (Directory.Exists(fpath))
				{
					// folder
					XmlHelperClass.CreateChildFolderNode(parNode, "New Folder", fname);
					m_NewFolders++;
				}
			}
			catch
			{ 
			}
		}

		void RepairNode(TreeNode parNode)
		{
			// Deletion runs before the recursion, so removed nodes are never visited.
			if (m_ProgSet.Repair_DeleteUnavailableNodes == true)
			{
				DeleteUnreferencedNodes(parNode);
			}
			// A failure while listing one directory is swallowed so the walk still reaches the
			// children.
			try
			{
				DetectNewFiles(parNode);
			}
			catch
			{
			}
			foreach (TreeNode cldNode in parNode.Nodes)
			{
				this.RepairNode(cldNode);
			}
		}
	}
}
