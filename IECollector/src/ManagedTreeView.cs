/*
 * Shows web-page archives as a Windows Forms tree and keeps three things in step: the tree nodes,
 * the XML records that XmlHelperClass keeps for each node (held in each node's Tag), and the .htm
 * files and "name_files" folders on disk. Archives are opened or created, then built recursively
 * through InitHelper. Right-click menus and drag-drop then drive the changes: save, new folder,
 * rename, delete, copy, paste, move. For each of these the files are handled first, then the XML
 * record, then the tree node. One piece of state is shared: m_CopiedNode, set by Copy and used by
 * Paste. Every delete, close or repair clears it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing;
using System.Reflection;
using DiffHelperLib;
using System.Runtime.InteropServices;
using mshtml;

namespace IECollector
{
	/// <summary>
	/// Nodes are told apart by the type string that XmlHelperClass.GetTypeNode reads from their
	/// Tag, compared with StrConst root, folder and page. A node with a null Tag gets no menu;
	/// clicking it opens help instead.
	/// </summary>
	class ManagedTreeView : TreeView
	{
		/// <summary>
		/// Set through SetWebBrowserManager. Saving, opening and web-location handlers return
		/// quietly while it is null.
		/// </summary>
		private IWebBrowserManager m_WebBrowserManager;
		/// <summary>
		/// The node chosen by Copy. Only the reference is kept, and nothing is copied on disk until
		/// Paste. It is set to null whenever the node may have left the tree.
		/// </summary>
		private TreeNode m_CopiedNode;

		/// <summary>
		/// Must be called once; Initialize does this. Calling it again would attach each handler a
		/// second time.
		/// </summary>
		public void InitializeDragDrop()
		{
			DragDrop += new DragEventHandler(this.treeView_DragDrop);
			DragOver += new DragEventHandler(this.treeView_DragOver);
			DragEnter += new DragEventHandler(this.treeView_DragEnter);
			ItemDrag += new ItemDragEventHandler(this.treeView_ItemDrag);
			AllowDrop = true;
		}
		
		/// <summary>
		/// Root nodes cannot be dragged, and only a left-button drag starts one. Both Copy and Move
		/// are offered; DragOver then chooses between them.
		/// </summary>
		private void treeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeNode nodeItem = (TreeNode)(e.Item);
			if(nodeItem != null && StrConst.root() == XmlHelperClass.GetTypeNode(nodeItem.Tag)) return;
			if (e.Button == MouseButtons.Left)
			{
				DoDragDrop(e.Item, DragDropEffects.Copy | DragDropEffects.Move);
			}
		}
		
		private void treeView_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}

		private void treeView_DragOver(object sender, DragEventArgs e)
		{
			// KeyState is a bit mask: 1 is the left button and 8 is Ctrl. So 9 means a left drag
			// with only Ctrl held, which is a copy. Any other combination, Shift included, is a
			// move.
			if(e.KeyState == 9)
			{
				// Ctrl key pressed
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.Move;
			}
			// The node under the cursor is selected while dragging, which marks the drop target
			// for the user. A drag over empty space clears the selection.
			Point formP = PointToClient(new Point(e.X, e.Y));
			TreeNode searchNode = GetNodeAt(formP);
			SelectedNode = searchNode;
		}
		
		/// <summary>
		/// Drops on empty space, on the node itself, or on one of its own descendants are ignored.
		/// The type of the dragged node then decides whether the page or the folder routine runs. A
		/// drop on a page is redirected to that page's parent folder inside those routines.
		/// </summary>
		private void treeView_DragDrop(object sender, DragEventArgs e)
		{
			Point formP = PointToClient(new Point(e.X, e.Y));
			TreeNode targetNode = GetNodeAt(formP);
			TreeNode draggedNode = (TreeNode)(e.Data.GetData(typeof(TreeNode)));

			if(draggedNode == null || targetNode == null) return;
			if(draggedNode.Equals(targetNode)) return;
			if(ContainsNode(draggedNode, targetNode)) return;
			if(e.Effect == DragDropEffects.Move)
			{
				if(StrConst.page() == XmlHelperClass.GetTypeNode(draggedNode.Tag))
				{
					MoveNodePage(draggedNode, targetNode);
				}
				if(StrConst.folder() == XmlHelperClass.GetTypeNode(draggedNode.Tag))
				{
					MoveNodeFolder(draggedNode, targetNode);
					targetNode.Expand();
				}
				// A copied node that the move took out of the tree is forgotten, as after a delete.
				if(m_CopiedNode != null && m_CopiedNode.Parent == null) m_CopiedNode = null;
			}
			else if(e.Effect == DragDropEffects.Copy)
			{
				if(StrConst.page() == XmlHelperClass.GetTypeNode(draggedNode.Tag))
				{
					CopyNodePage(draggedNode, targetNode);
				}
				if(StrConst.folder() == XmlHelperClass.GetTypeNode(draggedNode.Tag))
				{
					CopyNodeFolder(draggedNode, targetNode);
					targetNode.Expand();
				}
			}
			targetNode.Expand();
		}
		
		/// <summary>
		/// Returns true when node1 is a proper ancestor of node2. It walks up node2's parents until
		/// it hits node1 or a node with no parent. Example: for root &gt; A &gt; B, ContainsNode(A,
		/// B) is true and ContainsNode(B, A) is false. A node is not counted as containing itself,
		/// so callers test Equals separately.
		/// </summary>
		private bool ContainsNode(TreeNode node1, TreeNode node2)
		{
			if (node2.Parent == null) return false;
			if (node2.Parent.Equals(node1)) return true;
			return ContainsNode(node1, node2.Parent);
		}
		
		/// <summary>
		/// A missing .htm or "_files" folder is left out. Any other failure reaches the caller
		/// before the node moves, and nothing is left split between the two folders.
		/// </summary>
		private void MovePageFiles(string sourcePath, string name, string destPath)
		{
			// sourcePath and destPath must already end in a directory separator. The file names
			// are built by plain string concatenation.
			string strSrcHtmFile = sourcePath + name + ".htm";
			string strDestHtmFile = destPath + name + ".htm";
			try
			{
				Directory.CreateDirectory(destPath);
				// The .htm is moved before the "_files" folder. That way the catch block only has
				// to undo the .htm.
				if(File.Exists(strSrcHtmFile)) File.Move(strSrcHtmFile, strDestHtmFile);
				string strSrcCatFilesDir = sourcePath + name + "_files";
				string strDestCatFilesDir = destPath + name + "_files";
				if(Directory.Exists(strSrcCatFilesDir)) Directory.Move(strSrcCatFilesDir, strDestCatFilesDir);
			}catch
			{
				// The .htm goes back, or the copy that a failed move left behind is deleted.
				if(File.Exists(strDestHtmFile) && File.Exists(strSrcHtmFile)) File.Delete(strDestHtmFile);
				else if(File.Exists(strDestHtmFile)) File.Move(strDestHtmFile, strSrcHtmFile);
				throw;
			}
		}
		
		/// <summary>
		/// Used when the destination already needs a different name for the page. Every occurrence
		/// of "old_name_files" in the page's text is rewritten to "name_files". Example: with
		/// old_name "page" and name "page2", "page_files/a.png" becomes "page2_files/a.png". The
		/// page therefore still points at its folder after the folder is renamed. The new .htm is
		/// written to destPath before anything is deleted.
		/// </summary>
		private void MovePageFilesChange(string sourcePath, string old_name, string name, string destPath)
		{
			string strSrcHtmFile = sourcePath + old_name + ".htm";
			StreamReader srHtm = new StreamReader(strSrcHtmFile);
			string strFileCont = srHtm.ReadToEnd();
			srHtm.Close();
			srHtm.Dispose();
			string oldFilesDir = old_name + "_files";
			string newFilesDir = name + "_files";
			strFileCont = strFileCont.Replace(oldFilesDir, newFilesDir);
			StreamWriter sw = new StreamWriter(destPath + name + ".htm");
			sw.Write(strFileCont);
			sw.Flush(); sw.Close();
			// Moving _files folder
			string strSrcCatFilesDir = sourcePath + old_name + "_files";
			string strDestCatFilesDir = destPath + name + "_files";
			if(Directory.Exists(strSrcCatFilesDir)) Directory.Move(strSrcCatFilesDir, strDestCatFilesDir);
			// The source .htm is deleted only once the page is written and its folder moved, so a
			// failed write leaves it in place.
			File.Delete(strSrcHtmFile);
		}
		
		/// <summary>
		/// Moves one page into a folder or the archive root. Files go first. The XML record is
		/// renamed only if the file name changed, and XmlHelperClass.MoveNodePage then relocates
		/// the record and the tree node. A failure in the file steps throws before the XML changes.
		/// </summary>
		private void MoveNodePage(TreeNode draggedNode, TreeNode targetNode)
		{
			// This is the page case so here is the target node type control
			if(XmlHelperClass.GetTypeNode(targetNode.Tag) == StrConst.page())
			{ targetNode = targetNode.Parent; }
			// In this case nothing has to be doing
			// the archive structure must be keep the same
			if(draggedNode.Parent == targetNode) return;
			// Paths come from the XML records of the page's current parent and of the target. Both
			// get a trailing separator so that names can be appended directly.
			string sourcePath = XmlHelperClass.GetAbsoluteNodeFilePath(draggedNode.Parent.Tag) + Path.DirectorySeparatorChar;
			string destPath = XmlHelperClass.GetAbsoluteNodeFilePath(targetNode.Tag) + Path.DirectorySeparatorChar;
			string name = Path.GetFileNameWithoutExtension(
			                            XmlHelperClass.GetNodeFileName(draggedNode.Tag));
			// The name returned for destPath is compared with the page's own name. If they differ,
			// the page is renamed on the way and its links to the "_files" folder are rewritten.
			string newName = FileDirHelper.GetPathFileToSaveWithoutReplace(name, ".htm", destPath);
			// Moving page
			if(name == newName){ MovePageFiles(sourcePath, newName, destPath); }
			else
			{
				MovePageFilesChange(sourcePath, name, newName, destPath);
				XmlHelperClass.ChangeFName(draggedNode.Tag, newName+".htm" );
			}
			XmlHelperClass.MoveNodePage(draggedNode, targetNode);
		}
		
		/// <summary>
		/// A folder is moved by building a new folder under the target and moving each child into
		/// it one at a time. Once every child has moved, the source directory and its XML node are
		/// deleted. Nested folders go through this same method recursively.
		/// </summary>
		private void MoveNodeFolder(TreeNode draggedNode, TreeNode targetNode)
		{
			// This is the page case so here is the target node type control
			if(XmlHelperClass.GetTypeNode(targetNode.Tag) == StrConst.page())
			{ targetNode = targetNode.Parent; }
			string sourcePath = XmlHelperClass.GetAbsoluteNodeFilePath(draggedNode.Parent.Tag) + 
			                                                        Path.DirectorySeparatorChar;
			string destPath = XmlHelperClass.GetAbsoluteNodeFilePath(targetNode.Tag) + 
			                                                        Path.DirectorySeparatorChar;
			string name = Path.GetFileNameWithoutExtension(
			                            XmlHelperClass.GetNodeFileName(draggedNode.Tag));
			bool created;
			// The folder's directory name may come back changed if the original cannot be used
			// under destPath. The new XML record takes that returned name, while the tree label
			// keeps draggedNode.Text.
			name = DirHelperClass.GetAndCreateNewDirectory(destPath, name, out created);
			// created false means no directory could be created, and the move is abandoned with
			// nothing changed.
			if(!created) return;
			// The new folder is created in three places, in this order: directory, XML child
			// record, tree node. Its children are then moved into fnode, so they land in the new
			// directory.
			object fnode_obj = XmlHelperClass.CreateChildFolderNode(targetNode.Tag, draggedNode.Text, name);
			TreeNode fnode = targetNode.Nodes.Add(draggedNode.Text);
			fnode.Tag = fnode_obj;
			SetImageIndex(fnode, StrConst.folder(), true);
			// Each moved child is removed from draggedNode.Nodes, so the loop walks a copy of
			// that collection. Errors on one child are ignored so the other children still move.
			foreach(TreeNode dchildNode in new System.Collections.ArrayList(draggedNode.Nodes))
			{
				try
				{
					if(StrConst.page() == XmlHelperClass.GetTypeNode(dchildNode.Tag))
					{ MoveNodePage(dchildNode, fnode); }
					if(StrConst.folder() == XmlHelperClass.GetTypeNode(dchildNode.Tag))
					{ MoveNodeFolder(dchildNode, fnode); }
				}catch {}
			}
			if(draggedNode.IsExpanded) fnode.Expand();
			// A child whose move failed is still in draggedNode, so the source folder stays with it.
			if(draggedNode.Nodes.Count > 0) return;
			// The whole source directory is deleted recursively, together with anything still
			// inside it that no node referred to. The XML record and the tree node follow.
			Directory.Delete(XmlHelperClass.GetAbsoluteNodeFilePath(draggedNode.Tag), true);
			XmlHelperClass.DeleteFolderNode(draggedNode.Tag);
			draggedNode.Remove();
		}
		
		/// <summary>
		/// Copies the page under its own name. The .htm must exist, because File.Copy throws
		/// otherwise. The "_files" folder is copied by FileDirHelper.copyDirectory.
		/// </summary>
		private void CopyPageFiles(string sourcePath, string name, string destPath)
		{
			string strSrcHtmFile = sourcePath + name + ".htm";
			string strDestHtmFile = destPath + name + ".htm";
			try
			{
				Directory.CreateDirectory(destPath);
				File.Copy(strSrcHtmFile, strDestHtmFile);
				string strSrcCatFilesDir = sourcePath + name + "_files";
				string strDestCatFilesDir = destPath + name + "_files";
				// A throw from the folder copy goes to the catch block. That removes the .htm
				// copied to the destination and rethrows.
				FileDirHelper.copyDirectory(strSrcCatFilesDir, strDestCatFilesDir);
			}catch
			{
				// The copied .htm is deleted, and the caller makes no node for the failed copy.
				File.Delete(strDestHtmFile);
				throw;
			}
		}
		
		/// <summary>
		/// Same text rewrite as MovePageFilesChange: "old_name_files" becomes "name_files" in the
		/// new .htm. The source .htm and its folder are left in place.
		/// </summary>
		private void CopyPageFilesChange(string sourcePath, string old_name, string name, string destPath)
		{
			string strSrcHtmFile = sourcePath + old_name + ".htm";
			StreamReader srHtm = new StreamReader(strSrcHtmFile);
			string strFileCont = srHtm.ReadToEnd();
			srHtm.Close();
			srHtm.Dispose();
			string oldFilesDir = old_name + "_files";
			string newFilesDir = name + "_files";
			strFileCont = strFileCont.Replace(oldFilesDir, newFilesDir);
			StreamWriter sw = new StreamWriter(destPath + name + ".htm");
			sw.Write(strFileCont);
			sw.Flush(); sw.Close();
			// Copying _files folder
			string strSrcCatFilesDir = sourcePath + old_name + "_files";
			string strDestCatFilesDir = destPath + name + "_files";
			FileDirHelper.copyDirectory(strSrcCatFilesDir, strDestCatFilesDir);
		}

		/// <summary>
		/// Copies one page into a folder, or into a page's parent folder. Files are copied first,
		/// then the XML record. A throw from the file copy stops it before any record or node is
		/// made.
		/// </summary>
		private void CopyNodePage(TreeNode draggedNode, TreeNode targetNode)
		{
			// This is the page case so here is the target node type control
			if(XmlHelperClass.GetTypeNode(targetNode.Tag) == StrConst.page())
			{ targetNode = targetNode.Parent; }
			string sourcePath = XmlHelperClass.GetAbsoluteNodeFilePath(draggedNode.Parent.Tag) + Path.DirectorySeparatorChar;
			string destPath   = XmlHelperClass.GetAbsoluteNodeFilePath(targetNode.Tag) + Path.DirectorySeparatorChar;
			string name = Path.GetFileNameWithoutExtension(
			                            XmlHelperClass.GetNodeFileName(draggedNode.Tag));
			string newName = FileDirHelper.GetPathFileToSaveWithoutReplace(name, ".htm", destPath);
			// Copying page
			if(name == newName){ CopyPageFiles(sourcePath, newName, destPath); }
			else{ CopyPageFilesChange(sourcePath, name, newName, destPath); }
			// The XML node is copied from draggedNode after the file copy. When the page was given
			// a new name, the copy's node takes it, as MoveNodePage does for a move.
			XmlHelperClass.CopyNodePage(draggedNode, targetNode);
			if(name != newName)
			{
				// targetNode.LastNode is taken to be the node that XmlHelperClass.CopyNodePage
				// just added. Its record gets the new file name and the document is saved.
				XmlHelperClass.ChangeFName(targetNode.LastNode.Tag, newName+".htm");
				XmlHelperClass.SaveDoc(targetNode.LastNode.Tag);
			}
		}
		
		/// <summary>
		/// Builds the copy the same way MoveNodeFolder builds a move: new directory, XML record and
		/// tree node, then each child copied into fnode, recursing for subfolders. Nothing is
		/// removed from the source.
		/// </summary>
		private void CopyNodeFolder(TreeNode draggedNode, TreeNode targetNode)
		{
			// This is the page case so here is the target node type control
			if(XmlHelperClass.GetTypeNode(targetNode.Tag) == StrConst.page())
			{ targetNode = targetNode.Parent; }
			string sourcePath = XmlHelperClass.GetAbsoluteNodeFilePath(draggedNode.Parent.Tag) + 
			                                                    Path.DirectorySeparatorChar;
			string destPath   = XmlHelperClass.GetAbsoluteNodeFilePath(targetNode.Tag) + 
			                                                    Path.DirectorySeparatorChar;
			string name = Path.GetFileNameWithoutExtension(XmlHelperClass.GetNodeFileName(draggedNode.Tag));
			bool created;
			name = DirHelperClass.GetAndCreateNewDirectory(destPath, name, out created);
			if(!created) return;
			object fnode_obj = XmlHelperClass.CreateChildFolderNode(targetNode.Tag, draggedNode.Text, name);
			TreeNode fnode = targetNode.Nodes.Add(draggedNode.Text);
			fnode.Tag = fnode_obj;
			SetImageIndex(fnode, StrConst.folder(), true);
			// The loop walks draggedNode.Nodes directly, since copying never removes children. The
			// callers' checks keep the target outside draggedNode's subtree, so no new node is
			// added to the collection being walked. A child that fails is skipped and the rest are
			// still copied.
			foreach(TreeNode dchildNode in draggedNode.Nodes)
			{
				try
				{
					if(StrConst.page() == XmlHelperClass.GetTypeNode(dchildNode.Tag))
					{ CopyNodePage(dchildNode, fnode); }
					if(StrConst.folder() == XmlHelperClass.GetTypeNode(dchildNode.Tag))
					{ CopyNodeFolder(dchildNode, fnode); }
				}catch {}
			}
			if(draggedNode.IsExpanded) fnode.Expand();
		}

		public void SetWebBrowserManager(IWebBrowserManager WebBrowserManager)
		{
			this.m_WebBrowserManager = WebBrowserManager;
		}
		
		/// <summary>
		/// Builds the subtree below par_node from the XML. For each child,
		/// InitHelper.SetNewChildNode adds the node and calls back into this method. The tree is
		/// therefore filled depth-first, and each node is expanded if its record says so.
		/// </summary>
		private static void LoadArchiveToTree(TreeNode par_node)
		{
			InitHelper ihelper = new InitHelper(par_node);
			XmlHelperClass.InitChildTreeNodes(par_node.Tag, ihelper);
			if(XmlHelperClass.IsExpand(par_node.Tag)) par_node.Expand();
		}
		
		/// <summary>
		/// Opens an archive from disk and adds it as a new root. If the file cannot be opened, or
		/// is blocked by another open copy, no node is added. In the blocked case the user is told
		/// why.
		/// </summary>
		public void LoadArchive(string archive_path)
		{
			XmlHelperClass xmlhelper = new XmlHelperClass();
			if(!xmlhelper.OpenArchive(archive_path))return;
			string a_name = xmlhelper.GetArchiveName();
			// The block check runs before this instance blocks the archive itself at the end.
			// Loading the same archive twice is therefore refused the second time.
			if(FileBlockerHelper.IsArchiveBlocked(archive_path))
			{
				string mess = string.Format("Archive '{0}' is already open and was blocked for edit.", a_name);
				MessageBox.Show(mess, "Web Page Archiver");
				return;
			}
			// Adds the path to the saved list of known archives, unless it is already there.
			ArchivesPathsManager paths = new ArchivesPathsManager();
			paths.AddPathIfNotPresent(archive_path);
			paths.Save();
			TreeNode a_node = this.Nodes.Add(a_name);
			a_node.Tag = xmlhelper.CreateTagNodeObject();
			SetImageIndex(a_node, StrConst.root(), true);
			LoadArchiveToTree(a_node);
			XmlHelperClass.BlockArchive(a_node.Tag);
		}
		
		/// <summary>
		/// Sets the image list that every ImageIndex in this class refers to, and turns on
		/// drag-drop. The order of the Add calls fixes the indexes noted beside them.
		/// SetImageIndex, OnAfterCollapse and OnAfterExpand rely on those numbers.
		/// </summary>
		public void Initialize()
		{
			ImageList imList = new ImageList();
			imList.TransparentColor = Color.FromArgb(255, 0, 255);
			imList.Images.Add(ResourceTree.Report); // 0
			imList.Images.Add(ResourceTree.FolderClose); // 1
			imList.Images.Add(ResourceTree.HTMLPage); // 2
			imList.Images.Add(ResourceTree.FolderOpen); // 3
			imList.Images.Add(ResourceTree.Protect); // 4
			imList.Images.Add(ResourceTree.GrayHTMLPage); // 5
			imList.Images.Add(ResourceTree.GrayFolderClose); // 6
			imList.Images.Add(ResourceTree.GrayFolderOpen); // 7
                       			
			this.ImageList = imList;
			// The notice node added here has no Tag. Clicking it opens help through the null-Tag
			// branches in OnMouseDown and OnMouseUp.
			if(!MyHandleClass.Sir_Germ())
			{
				TreeNode a_node = this.Nodes.Add("Unregistered Version Limtations");
				SetImageIndex(a_node, StrConst.unreg(), true);
			}
			this.InitializeDragDrop();
		}
		
		/// <summary>
		/// Asks for a name, creates the archive file at the path ArchivesPathsManager gives for
		/// that name, and adds an empty root node. The new archive is blocked and recorded in the
		/// known-archives list like an opened one.
		/// </summary>
		public void NewArchive()
		{
			FormAskNewNameArchive ask_name_form = new FormAskNewNameArchive();
			ask_name_form.ShowDialog();
			// A null name from the dialog ends the method, and nothing is created.
			if(ask_name_form.m_ArchiveName == null)return;
			string archive_path = ArchivesPathsManager.GetPathForNewArchive(ask_name_form.m_ArchiveName);
			XmlHelperClass xmlhelper = new XmlHelperClass();
			xmlhelper.CreateNewArchive(archive_path, ask_name_form.m_ArchiveName);
			TreeNode a_node = this.Nodes.Add(ask_name_form.m_ArchiveName);
			a_node.Tag = xmlhelper.CreateTagNodeObject();
			SetImageIndex(a_node, StrConst.root(), true);
			XmlHelperClass.BlockArchive(a_node.Tag);
			ArchivesPathsManager paths = new ArchivesPathsManager();
			paths.AddPathIfNotPresent(archive_path);
			paths.Save();
		}
		
		/// <summary>
		/// Stores the edited label as the node's title in XML. A null label, which Windows Forms
		/// passes for a cancelled edit, throws at Length, and the catch skips the title change.
		/// </summary>
		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			try
			{
				if(e.Label.Length > 0)
				{ string new_name = e.Label; }
				XmlHelperClass.ChangeNodeTitle(e.Node.Tag, e.Label);
			}catch{}
			// LabelEdit is turned on only for the length of one rename. Turning it off here, also
			// after a cancelled edit, stops the user from starting edits by clicking.
			LabelEdit = false;
			// Root renames also post a refresh of the repository view.
			if(StrConst.root() == XmlHelperClass.GetTypeNode(e.Node.Tag))
			{ SubclassExplorerHelper.PostRefreshRepository(); }
		}
		
		/// <summary>
		/// Only folders change icon. Indexes 1 and 3 mark an accessible folder, which goes to
		/// closed 1. Any other index is one of the gray pair, which goes to gray closed 6.
		/// </summary>
		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			if(XmlHelperClass.GetTypeNode(e.Node.Tag) == StrConst.folder())
			{
				if(e.Node.ImageIndex == 1 || e.Node.ImageIndex == 3)
				{
					e.Node.ImageIndex = 1;
					e.Node.SelectedImageIndex = 1;
				}
				else
				{
					e.Node.ImageIndex = 6;
					e.Node.SelectedImageIndex = 6;
				}
			}
			base.OnAfterCollapse(e);
			// The XML side is told of the collapse after the base handler has run.
			XmlHelperClass.OnAfterCollapse(e.Node.Tag);
		}
		
		/// <summary>
		/// Mirror of OnAfterCollapse: an accessible folder becomes open 3, and a gray one becomes
		/// gray open 7.
		/// </summary>
		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			if(XmlHelperClass.GetTypeNode(e.Node.Tag) == StrConst.folder())
			{
				if(e.Node.ImageIndex == 1 || e.Node.ImageIndex == 3)
				{
					e.Node.ImageIndex = 3;
					e.Node.SelectedImageIndex = 3;
				}
				else
				{
					e.Node.ImageIndex = 7;
					e.Node.SelectedImageIndex = 7;
				}
			}
			base.OnAfterExpand(e);
			XmlHelperClass.OnAfterExpand(e.Node.Tag);
		}
		
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
		}
		
		/// <summary>
		/// Opens the selected page's local .htm in the browser. Folders, roots and nodes without a
		/// Tag are ignored, and navigation errors are swallowed.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			TreeNode selNode = this.SelectedNode;
			if(selNode == null)return;
			if(selNode.Tag == null)return;
			if(XmlHelperClass.GetTypeNode(selNode.Tag) != StrConst.page())return;
			string pagefilepath = XmlHelperClass.GetAbsoluteNodeFilePath(selNode.Tag);
			try
			{
				if(m_WebBrowserManager == null) return;
				m_WebBrowserManager.NavigateToLocalPath(pagefilepath);
			}catch{}
		}

        /// <summary>
        /// Saves and closes every archive root before the program exits. Nodes with no Tag, such as
        /// the unregistered notice, are skipped.
        /// </summary>
        public void BeforeClose()
        {
            foreach (TreeNode node in this.Nodes)
            {
                if (node.Tag != null)
                {
                    XmlHelperClass.SaveDoc(node.Tag);
                    XmlHelperClass.CloseArchive(node.Tag);
                }
            }
        }
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Where the tree is managed code (Mono), its clicks, expanding and dragging start here.
			base.OnMouseDown(e);
			try
			{
				Point cursorPoint = this.PointToClient(Cursor.Position);
				TreeNode searchNode = this.GetNodeAt(cursorPoint);
				this.SelectedNode = searchNode;
				// Clicking empty space leaves SelectedNode null. The Tag access then throws and
				// the catch ends the method quietly. A node with a null Tag opens topic 8 of
				// WPAHelp.chm, looked for in the assembly's own directory.
				if(SelectedNode.Tag == null)
				{
					string help_file_path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
					                                            Path.DirectorySeparatorChar + "WPAHelp.chm";
					DiffTaskHelperClass help_method = new DiffTaskHelperClass();
					help_method.ShowHtmlHelp(0, help_file_path, 
					                  HTML_HELP_COMMAND.HH_DISPLAY_TOPIC, 8);
					return;
				}
			}catch{}
		}
		
		/// <summary>
		/// Sets a node's icon and both image indexes from its type. Inaccessible nodes are also
		/// drawn in dark gray. A folder that is not accessible starts on index 7, which
		/// OnAfterCollapse later maps to 6. Root and unregistered nodes ignore isAccessible for
		/// their icon, and an unknown type leaves the indexes unchanged.
		/// </summary>
		public static void SetImageIndex(TreeNode tree_node, string n_type, bool isAccessible)
		{
			if(!isAccessible) tree_node.ForeColor = Color.DarkGray;
			if(n_type == StrConst.root()) {tree_node.ImageIndex = 0; tree_node.SelectedImageIndex = 0;}
			if(n_type == StrConst.folder())
			{
				if(isAccessible) {tree_node.ImageIndex = 1; tree_node.SelectedImageIndex = 1;}
				else {tree_node.ImageIndex = 7; tree_node.SelectedImageIndex = 7;}
			}
			if(n_type == StrConst.page())
			{
				if(isAccessible){tree_node.ImageIndex = 2; tree_node.SelectedImageIndex = 2;}
				else {tree_node.ImageIndex = 5; tree_node.SelectedImageIndex = 5;}
			}
			if(n_type == StrConst.unreg()){tree_node.ImageIndex = 4; tree_node.SelectedImageIndex = 4;}
		}
		
		/// <summary>
		/// On a right-button release, builds a menu for the node under the pointer and shows it
		/// there. Any mouse press has already selected that node in OnMouseDown.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e) 
		{
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Right) 
			{
				// e.X and e.Y are already client coordinates, so no PointToClient is needed here.
				Point cPoint = new Point(e.X, e.Y);
				TreeNode sNode = this.GetNodeAt(cPoint);
				if(sNode == null)return;
				if(sNode.Tag == null)
				{
					string help_file_path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
					                                            Path.DirectorySeparatorChar + "WPAHelp.chm";
					DiffTaskHelperClass help_method = new DiffTaskHelperClass();
					help_method.ShowHtmlHelp(0, help_file_path, 
					                  HTML_HELP_COMMAND.HH_DISPLAY_TOPIC, 8);
					return;
				}
				// A fresh image list is built for each popup. The menu builders' ImageIndex values
				// count from 0 in this Add order, from Delete up to Paste at 10.
				ImageList imLIconList = new ImageList();
				imLIconList.TransparentColor = Color.FromArgb(255, 0, 255);
				imLIconList.Images.Add(ResourceContextMenu.Delete);
				imLIconList.Images.Add(ResourceContextMenu.Open);
				imLIconList.Images.Add(ResourceContextMenu.DeleteFolder);
				imLIconList.Images.Add(ResourceContextMenu.Rename);
				imLIconList.Images.Add(ResourceContextMenu.SaveAsWebPage);
				imLIconList.Images.Add(ResourceContextMenu.PublishToWeb);
				imLIconList.Images.Add(ResourceContextMenu.Properties);
				imLIconList.Images.Add(ResourceContextMenu.NewFolder);
				imLIconList.Images.Add(ResourceContextMenu.Copy);
				imLIconList.Images.Add(ResourceContextMenu.CopyFolder);
				imLIconList.Images.Add(ResourceContextMenu.Paste);
				ContextMenuStrip popup = new ContextMenuStrip();
				popup.ImageList = imLIconList;
				string ntype = XmlHelperClass.GetTypeNode(sNode.Tag);
				if(ntype == StrConst.root())
				{ InitMenu_Root(sNode, popup); }
				if(ntype == StrConst.folder())
				{ InitMenu_Folder(sNode, popup); }
				if(ntype == StrConst.page())
				{ InitMenu_Page(sNode, popup); }
				popup.Show(this, cPoint);
			}
		}
		
		/// <summary>
		/// Each menu item carries the clicked node in its Tag, and the click handlers read the
		/// target back from there.
		/// </summary>
		private void InitMenu_Root(TreeNode tn, ContextMenuStrip cm)
		{
			ToolStripMenuItem it = null;
			it = new ToolStripMenuItem("Save Current Page", null, new EventHandler(OnAddPage_Click));
			it.ImageIndex = 4; it.Name = "add_page"; it.Tag = tn;
			cm.Items.Add(it);
			it = new ToolStripMenuItem("New Folder", null, new EventHandler(OnAddFolder_Click));
			it.ImageIndex = 7; it.Name = "add_folder"; it.Tag = tn;
			cm.Items.Add(it);
			ToolStripSeparator its = new ToolStripSeparator();
			cm.Items.Add(its);
			it = new ToolStripMenuItem("Export to CHM...", null, new EventHandler(OnExportCHMArchive_Click));
			it.Name = "chm_export_archive"; it.Tag = tn;
			cm.Items.Add(it);
			it = new ToolStripMenuItem("Repair Archive", null, new EventHandler(OnRepairArchive_Click));
			it.Name = "repair_archive"; it.Tag = tn;
			cm.Items.Add(it);
			ToolStripSeparator itsc = new ToolStripSeparator();
			cm.Items.Add(itsc);
			it = new ToolStripMenuItem("Close", null, new EventHandler(OnCloseArchive_Click));
			it.Name = "exclude"; it.Tag = tn;
			cm.Items.Add(it);
			it = new ToolStripMenuItem("Delete Archive", null, new EventHandler(OnDeleteArchive_Click));
			it.ImageIndex = 0; it.Name = "delete_archive"; it.Tag = tn;
			cm.Items.Add(it);
			it = new ToolStripMenuItem("Rename Archive", null, new EventHandler(OnRenameArchive_Click));
			it.ImageIndex = 3; it.Name = "rename_archive"; it.Tag = tn;
			cm.Items.Add(it);
			ToolStripSeparator itss = new ToolStripSeparator();
			cm.Items.Add(itss);
			// Paste is offered only when something is copied, it is not this node, and this node
			// is not inside it. OnPaste_Click checks the same three conditions again.
			if(m_CopiedNode != null && !m_CopiedNode.Equals(tn) && !ContainsNode(m_CopiedNode, tn))
			{
				it = new ToolStripMenuItem("Paste", null, new EventHandler(OnPaste_Click));
				it.ImageIndex = 10; it.Name = "paste"; it.Tag = tn;
				cm.Items.Add(it);
				ToolStripSeparator itpp = new ToolStripSeparator();
				cm.Items.Add(itpp);
			}
			it = new ToolStripMenuItem("Properties", null, new EventHandler(OnPropertiesArchive_Click));
			it.ImageIndex = 6; it.Name = "properties"; it.Tag = tn;
			cm.Items.Add(it);

		}

		/// <summary>
		/// Same menu pattern as the root menu, but with Copy and with Delete and Rename for a
		/// folder. Paste follows the same three-condition rule.
		/// </summary>
		private void InitMenu_Folder(TreeNode tn, ContextMenuStrip cm)
		{
			ToolStripMenuItem it = null;
			it = new ToolStripMenuItem("Save Current Page", null, new EventHandler(OnAddPage_Click));
			it.ImageIndex = 4; it.Name = "add_page"; it.Tag = tn;
			cm.Items.Add(it);
			it = new ToolStripMenuItem("New Folder", null, new EventHandler(OnAddFolder_Click));
			it.ImageIndex = 7; it.Name = "add_folder"; it.Tag = tn;
			cm.Items.Add(it);
			ToolStripSeparator itsep = new ToolStripSeparator();
			cm.Items.Add(itsep);
			it = new ToolStripMenuItem("Copy", null, new EventHandler(OnCopy_Click));
			it.ImageIndex = 9; it.Name = "copy"; it.Tag = tn;
			cm.Items.Add(it);
			if(m_CopiedNode != null && !m_CopiedNode.Equals(tn) && !ContainsNode(m_CopiedNode, tn))
			{
				it = new ToolStripMenuItem("Paste", null, new EventHandler(OnPaste_Click));
				it.ImageIndex = 10; it.Name = "paste"; it.Tag = tn;
				cm.Items.Add(it);
			}
			it = new ToolStripMenuItem("Delete", null, new EventHandler(OnRemoveFolder_Click));
			it.ImageIndex = 2; it.Name = "remove"; it.Tag = tn;
			cm.Items.Add(it);
			it = new ToolStripMenuItem("Rename", null, new EventHandler(OnRename_Click));
			it.ImageIndex = 3; it.Name = "rename"; it.Tag = tn;
			cm.Items.Add(it);
		}

		/// <summary>
		/// The page menu has no Paste; a paste onto a page would go to its parent folder anyway.
		/// </summary>
		private void InitMenu_Page(TreeNode tn, ContextMenuStrip cm)
		{
			ToolStripMenuItem it = null;
			it = new ToolStripMenuItem("Open", null, new EventHandler(OnPageOpen_Click));
			it.ImageIndex = 1; it.Name = "open"; it.Tag = tn;
			cm.Items.Add(it);
			it = new ToolStripMenuItem("Go to Web Location", null, new EventHandler(OnWebLocationOpen_Click));
			it.ImageIndex = 5; it.Name = "toweb"; it.Tag = tn;
			cm.Items.Add(it);
			ToolStripSeparator its = new ToolStripSeparator();
			cm.Items.Add(its);
			it = new ToolStripMenuItem("Copy", null, new EventHandler(OnCopy_Click));
			it.ImageIndex = 8; it.Name = "copy_page"; it.Tag = tn;
			cm.Items.Add(it);
			it = new ToolStripMenuItem("Delete", null, new EventHandler(OnRemovePage_Click));
			it.ImageIndex = 0; it.Name = "remove"; it.Tag = tn;
			cm.Items.Add(it);
			it = new ToolStripMenuItem("Rename", null, new EventHandler(OnRename_Click));
			it.ImageIndex = 3; it.Name = "rename"; it.Tag = tn;
			cm.Items.Add(it);
			ToolStripSeparator itss = new ToolStripSeparator();
			cm.Items.Add(itss);
			it = new ToolStripMenuItem("Properties", null, new EventHandler(OnPageProperties_Click));
			it.ImageIndex = 6; it.Name = "properties"; it.Tag = tn;
			cm.Items.Add(it);
			
			
		}
		
		/// <summary>
		/// Saves the browser's current page into the clicked folder's directory, then adds a page
		/// record and node for it. If the saved file is not found afterward, the node is still
		/// added, titled "Saving Error!" and drawn gray.
		/// </summary>
		private void OnAddPage_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			if(!MyHandleClass.CheckLimPage(ptn)) return;
			if(m_WebBrowserManager == null) return;
			string ptnfpath = XmlHelperClass.GetAbsoluteNodeFilePath(ptn.Tag);
			if(ptnfpath == null) return;
			ptnfpath += Path.DirectorySeparatorChar;
			WebPageDownloaderClass down_helper = new WebPageDownloaderClass();
			string file_name, page_title;
			down_helper.LoadAndSavePage(m_WebBrowserManager.GetWebBrowser(), 
			                                                  ptnfpath, out file_name, out page_title);
			bool isAccessible = true;
			string page_file_path = ptnfpath + file_name;
			if(!File.Exists(page_file_path))
			{ page_title = "Saving Error!"; isAccessible = false; }
			string location = null;
			// The web address is read from the browser's document. Any failure leaves it null, and
			// the page is still recorded.
			try
			{
				IHTMLDocument2 doc = m_WebBrowserManager.MainHTMLDocHandler2();
				location = ((IHTMLLocation)doc.location).href;
			}catch{}
			object page_node = XmlHelperClass.CreateChildPageNode(ptn.Tag, file_name, page_title, location);
			TreeNode fnode = ptn.Nodes.Add(page_title);
			fnode.Tag = page_node;
			SetImageIndex(fnode, StrConst.page(), isAccessible);
			ptn.Expand();
		}
		
		/// <summary>
		/// Creates a folder record with the default name and a null directory name, adds its node,
		/// and starts a label edit at once so the user can name it. OnAfterLabelEdit turns
		/// LabelEdit off again when the edit ends.
		/// </summary>
		private void OnAddFolder_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			object fnode_obj = XmlHelperClass.CreateChildFolderNode(ptn.Tag, 
			                                                     StrConst.new_folder(), null);
			TreeNode fnode = ptn.Nodes.Add(StrConst.new_folder());
			fnode.Tag = fnode_obj;
			SetImageIndex(fnode, StrConst.folder(), true);
			ptn.Expand();
			LabelEdit = true;
			fnode.BeginEdit();
		}
		
		/// <summary>
		/// After confirmation, deletes the archive through XmlHelperClass and removes its root
		/// node.
		/// </summary>
		private void OnDeleteArchive_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			DialogResult result = MessageBox.Show(
				"This archive will be permanently deleted! Are you sure?",
				"Web Page Archiver - Warning!",
				MessageBoxButtons.OKCancel);
			if(result == DialogResult.Cancel) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			XmlHelperClass.DeleteArchive(ptn.Tag);
			ptn.Remove();
			// The copied node may have been inside the deleted archive, so the copy is dropped.
			m_CopiedNode = null;
		}
		
		private void OnRenameArchive_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			LabelEdit = true;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			ptn.BeginEdit();
		}
		
		private void OnPropertiesArchive_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			ArchivePropertiesForm aProps = new ArchivePropertiesForm();
			aProps.m_TagNodeObject = ptn.Tag;
			aProps.ShowDialog();
		}
		
		private void OnExportCHMArchive_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			XmlHelperClass.CHM_Export_Archive(ptn.Tag);
		}
		
		private void OnRepairArchive_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			ArchiveRepairer repairer = new ArchiveRepairer();
			repairer.Repair(ptn);
			// Repair may rebuild nodes under this root, so the copied node is dropped as well.
			m_CopiedNode = null;
		}
		
		private void OnCloseArchive_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			XmlHelperClass.CloseArchive(ptn.Tag);
			ptn.Remove();
			m_CopiedNode = null;
		}
		
		private void OnRemoveFolder_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			DialogResult result = MessageBox.Show(
				    "This folder will be permanently deleted! Are you sure?",
				     "Web Page Archiver - Warning!",
				     MessageBoxButtons.OKCancel);
			if(result == DialogResult.Cancel) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			XmlHelperClass.DeleteFolderNode(ptn.Tag);
			ptn.Remove();
			m_CopiedNode = null;
		}
		
		private void OnRemovePage_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			DialogResult result = MessageBox.Show(
					"This saved page will be permanently deleted! Are you sure?",
				     "Web Page Archiver - Warning!",
				     MessageBoxButtons.OKCancel);
			if(result == DialogResult.Cancel) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			XmlHelperClass.DeletePageNode(ptn.Tag);
			ptn.Remove();
			m_CopiedNode = null;
		}
		
		private void OnRename_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			LabelEdit = true;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			ptn.BeginEdit();
		}
		
		private void OnPageProperties_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			PagePropertiesForm pProps = new PagePropertiesForm();
			pProps.m_TagNodeObject = ptn.Tag;
			pProps.ShowDialog();
		}
		
		/// <summary>
		/// OnDoubleClick works on SelectedNode, not on the menu's Tag. The right-click press in
		/// OnMouseDown already selected the page the menu was opened on.
		/// </summary>
		private void OnPageOpen_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			this.OnDoubleClick(e);
		}
		
		/// <summary>
		/// Sends the page's stored web address to the browser through the same NavigateToLocalPath
		/// call used for local files.
		/// </summary>
		private void OnWebLocationOpen_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode selNode = (TreeNode)cmi.Tag;
			if(selNode == null)return;
			if(selNode.Tag == null)return;
			if(XmlHelperClass.GetTypeNode(selNode.Tag) != StrConst.page())return;
			string location = XmlHelperClass.GetWebLocation(selNode.Tag);
			if(m_WebBrowserManager == null) return;
			m_WebBrowserManager.NavigateToLocalPath(location);
		}
		
		/// <summary>
		/// Only remembers the node. The files are copied later, by OnPaste_Click.
		/// </summary>
		private void OnCopy_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode ptn = (TreeNode)cmi.Tag;
			m_CopiedNode = ptn;
		}
		
		/// <summary>
		/// Pastes the remembered node into the clicked root or folder, using the same routines as a
		/// Ctrl-drag. The copy is not cleared, so it can be pasted more than once.
		/// </summary>
		private void OnPaste_Click(object sender, EventArgs e)
		{
			if(!MyHandleClass.CheckLimTime()) return;
			ToolStripMenuItem cmi = (ToolStripMenuItem)sender;
			TreeNode targetNode = (TreeNode)cmi.Tag;
			if(m_CopiedNode == null) return;
			if(m_CopiedNode.Equals(targetNode)) return;
			if(ContainsNode(m_CopiedNode, targetNode)) return;
			if(StrConst.page() == XmlHelperClass.GetTypeNode(m_CopiedNode.Tag))
			{
				CopyNodePage(m_CopiedNode, targetNode);
			}
			if(StrConst.folder() == XmlHelperClass.GetTypeNode(m_CopiedNode.Tag))
			{
				CopyNodeFolder(m_CopiedNode, targetNode);
				targetNode.Expand();
			}
		}
		
		////////////////////////////////////////////
		/////////// Class InitHelper///////////////
		//////////////////////////////////////////
		
		class InitHelper : IInitHelper
		{
			/// <summary>
			/// A helper built with this constructor has no parent node. SetNewChildNode would then
			/// fail on ParTreeNode.
			/// </summary>
			public InitHelper(){}
			public InitHelper(TreeNode node) {this.ParTreeNode = node;}
			private TreeNode ParTreeNode;
			/// <summary>
			/// Adds one child under ParTreeNode from its XML record, marks it "(unavailable)" if
			/// its file or directory is missing, and then loads that child's own children
			/// recursively.
			/// </summary>
			public void SetNewChildNode(object TagNodeObject, string name, string node_type)
			{
				// If this node is inaccessible,
				// then set mark (unavailable) to node name
				// this mark is apearing in bruck arcives only
				bool isAccessible = IsAccessible(TagNodeObject);
				if(!isAccessible) {name = name + " (unavailable)";}
				TreeNode tn = ParTreeNode.Nodes.Add(name);
				tn.Tag = TagNodeObject;
				ManagedTreeView.SetImageIndex(tn, node_type, isAccessible);
				ManagedTreeView.LoadArchiveToTree(tn);
			}
			// This helper method is checking 
			// is the FolderNode or PageNode is accessible
			private bool IsAccessible(object TagNodeObject)
			{
				// A folder counts as accessible when its directory exists, and a page when its
				// .htm file exists. Any other type is always treated as accessible.
				string path = XmlHelperClass.GetAbsoluteNodeFilePath(TagNodeObject);
				if(StrConst.folder() == XmlHelperClass.GetTypeNode(TagNodeObject))
				{
					if(!Directory.Exists(path)) return false;
				}
				if(StrConst.page() == XmlHelperClass.GetTypeNode(TagNodeObject))
				{
					if(!File.Exists(path)) return false;
				}
				return true;
			}
		}
		
	}
}
