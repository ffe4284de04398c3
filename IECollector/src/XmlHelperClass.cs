/*
 * Maps an archive's tree of folders and pages, kept as an XML contents document inside the archive
 * folder, onto WinForms tree nodes. Each TreeNode.Tag holds a TagNodeObject that pairs an XML
 * element with the XmlHelperClass instance owning its document. The static methods unpack that tag
 * and forward to instance methods, which edit the XML and mostly call Save to rewrite the contents
 * file. OpenArchive or CreateNewArchive must run first to set the folder path, the content path
 * and the document. A node's file path is built by joining fname attributes from the node up to
 * the root, then prefixing the archive folder.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace IECollector
{
	/// ////////////////////////////////////
	/// XmlHelper
	/// ////////////////////////////////////
	public class XmlHelperClass
	{
		/// <summary>
		/// Shared by BlockArchive, CloseArchive and DeleteArchive; DeleteArchive unblocks through
		/// it before removing the folder.
		/// </summary>
		private FileBlockerHelper m_FileBlockerHelper = new FileBlockerHelper();

		/// <summary>
		/// Its first child is the root element from CreateRootNode; CreateTagNodeObject and
		/// GetArchiveName read it as FirstChild.
		/// </summary>
		public XmlDocument m_TreeXmlDoc;
		/// <summary>
		/// Concatenated directly with node paths and the contents file name, with no separator
		/// added here.
		/// </summary>
		public string m_FolderPath;
		/// <summary>
		/// Full path of the contents file, set by OpenArchive or CreateNewArchive and used by Save
		/// and GetArchiveParams.
		/// </summary>
		private string m_ContentPath;

		public static void CHM_Export_Archive(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			string name = GetNameFromTagNode(TagNodeObject);
			ato. m_XmlHelperClass.CHM_Export_Archive(name);
		}
		private void CHM_Export_Archive(string name)
		{
			BeginExportCHMForm2 f = new BeginExportCHMForm2();
			DialogResult dr = f.ShowDialog();
			// Cancelling the first dialog ends the export; otherwise the configured HTML Help
			// Workshop path and this helper go to the status form.
			if (dr == DialogResult.Cancel) return;
			ProgramSettings ps = new ProgramSettings();

			// default path
			string html_help_workshop_path = ps.PathExportCHM;

			CompileCHM_StatusForm compileChmFrm = new CompileCHM_StatusForm();
			compileChmFrm.Init(html_help_workshop_path, this);
			compileChmFrm.ShowDialog();
			
		}

		public static void GetArchiveParams(object TagNodeObject, out string path, out string created)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.GetArchiveParams(ato.m_CurrentNode, out path, out created);
		}

		public static void BlockArchive(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.BlockArchive();
		}
		/// <summary>
		/// Visits only direct XML children, giving each a new TagNodeObject that shares the
		/// parent's helper. The element name, page or folder, is passed as the node type so the
		/// caller can build the tree node.
		/// </summary>
		public static void InitChildTreeNodes(object TagNodeObject, IInitHelper InitHelper)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			foreach (XmlNode node in ato.m_CurrentNode.ChildNodes)
			{
				TagNodeObject tn = new TagNodeObject();
				tn.m_XmlHelperClass  = ato.m_XmlHelperClass;
				tn.m_CurrentNode = node;
				string title = tn.m_XmlHelperClass.GetNameFromTagNode(node);
				InitHelper.SetNewChildNode(tn, title, node.Name);
			}
		}

		// FOLDER NODE
		public static TreeNode CreateChildFolderNode(TreeNode parNode, string name, string fname)
		{
			// The XML folder and the tree node both get the name passed in.
			object ato = CreateChildFolderNode(parNode.Tag, name, fname);
			TreeNode node = parNode.Nodes.Add(name);
			node.Tag = ato;
			ManagedTreeView.SetImageIndex(node, StrConst.folder(), true);
			
			return node;
		}
		/// <summary>
		/// A null fname makes the XML layer create a fresh directory on disk and store its name; a
		/// given fname is stored as is, with no directory created. The document is saved either
		/// way.
		/// </summary>
		public static object CreateChildFolderNode(object TagNodeObject, string name, string fname)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			TagNodeObject tn = new TagNodeObject();
			tn.m_XmlHelperClass  = ato.m_XmlHelperClass;
			if (fname == null)
			{
				tn.m_CurrentNode = ato.m_XmlHelperClass.CreateChildFolderNode(ato.m_CurrentNode, name);
			}
			else
			{
				tn.m_CurrentNode = ato.m_XmlHelperClass.CreateChildFolderNode(ato.m_CurrentNode,
					name, fname);	
			}

			ato.m_XmlHelperClass.Save();
			return tn;
		}

		// PAGE NODE
		public static TreeNode CreateChildPageNode(TreeNode parNode,
			string fname, string title, string web_location)
		{
			// The tree node shows the title, while the file name stays in the XML fname attribute.
			object ato = CreateChildPageNode(parNode.Tag, fname, title, web_location);
			TreeNode node = parNode.Nodes.Add(title);
			node.Tag = ato;
			ManagedTreeView.SetImageIndex(node, StrConst.page(), true);
			
			return node;
		}
		public static object CreateChildPageNode(object TagNodeObject,
			string fname, string title, string web_location)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			TagNodeObject tn = new TagNodeObject();
			tn.m_XmlHelperClass  = ato.m_XmlHelperClass;
			tn.m_CurrentNode = ato.m_XmlHelperClass.CreateChildPageNode(ato.m_CurrentNode, fname, title, web_location);

			ato.m_XmlHelperClass.Save();
			return tn;
		}

		/// <summary>
		/// Returns null when the title attribute is missing, because GetAttribute swallows the
		/// lookup failure.
		/// </summary>
		public string GetNameFromTagNode(XmlNode xmlNode)
		{
			return GetAttribute(xmlNode, StrConst.title());
		}
		public static string GetNameFromTagNode(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			return ato.m_XmlHelperClass.GetNameFromTagNode(ato.m_CurrentNode);
		}

		public static void DeleteArchive(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.DeleteArchive();
		}
		public static void CloseArchive(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.CloseArchive();
		}

		public static string GetTypeNode(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			return ato.m_CurrentNode.Name;
		}

		public static void ChangeNodeTitle(object TagNodeObject, string new_title)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.AppendAttribute(ato. m_CurrentNode,
				StrConst.title(), new_title);
			ato.m_XmlHelperClass.Save();
		}

		/// <summary>
		/// Expansion state lives in the exp attribute: "yes" when expanded, removed when collapsed.
		/// Neither handler saves, so the state reaches disk only with the next Save, for example
		/// through SaveDoc.
		/// </summary>
		public static void OnAfterCollapse(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.RemoveAttribute(ato. m_CurrentNode,
				StrConst.exp());
		}
		public static void OnAfterExpand(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.AppendAttribute(ato. m_CurrentNode,
				StrConst.exp(), StrConst.yes());
		}
		public static void SaveDoc(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato. m_XmlHelperClass.Save();
		}
		public static bool IsExpand(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			return ato.m_XmlHelperClass.IsExpand(ato.m_CurrentNode);
		}
		private void BlockArchive()
		{
			m_FileBlockerHelper.BlockArchive(m_FolderPath);
		}
		public static void DeleteFolderNode(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.DeleteFolderNode(ato.m_CurrentNode);
		}
		/// <summary>
		/// If deleting the directory throws, the error is ignored, so the XML element is still
		/// removed and the document saved.
		/// </summary>
		private void DeleteFolderNode(XmlNode node)
		{
			try
			{
				string folder_path = GetAbsoluteNodeFilePath(node);
				Directory.Delete(folder_path, true);
			}
			catch(Exception)
			{
			}

			node.ParentNode.RemoveChild(node);
			Save();
		}
		public static void DeletePageNode(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.DeletePageNode(ato.m_CurrentNode);
		}
		private void DeletePageNode(XmlNode node)
		{
			// delete file
			try
			{
				string html_abs_file_path = GetAbsoluteNodeFilePath(node);

				// deleted resources
				try
				{
					string resources_dir_path = html_abs_file_path.Remove(html_abs_file_path.Length - 4) + "_files";
					if (Directory.Exists(resources_dir_path))
					{
						Directory.Delete(resources_dir_path, true);
					}
				}
				catch
				{}
					
				// The inner catch means a failure on the resource folder does not stop the page
				// file from being deleted.
				File.Delete(html_abs_file_path);
			}
			catch(Exception)
			{
			}

			// remove xml node
			node.ParentNode.RemoveChild(node);
			Save();
		}

		public static string GetAbsoluteNodeFilePath(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			return ato.m_XmlHelperClass.GetAbsoluteNodeFilePath(ato.m_CurrentNode);
		}
		public static string GetNodeFileName(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			return ato.m_XmlHelperClass.GetNodeFileName(ato.m_CurrentNode);
		}
		public static string GetWebLocation(object TagNodeObject)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			return ato.m_XmlHelperClass.GetWebLocation(ato.m_CurrentNode);
		}

		/// <summary>
		/// Walks the whole tree-node subtree, pointing every tag at the given helper.
		/// </summary>
		private static void ChangeHelperClass(TreeNode treeNode, XmlHelperClass m_XmlHelperClass)
		{
			TagNodeObject ato = (TagNodeObject)treeNode.Tag;
			ato. m_XmlHelperClass = m_XmlHelperClass;
			foreach(TreeNode node in treeNode.Nodes)
			{
				ChangeHelperClass(node, m_XmlHelperClass);
			}
		}
		/// <summary>
		/// The element is detached from the source document and a page element is rebuilt in the
		/// destination helper's document. Both documents are then saved, since source and
		/// destination can belong to different helpers. The new tree node takes the source's text
		/// and type image before the source tree node is removed.
		/// </summary>
		public static void MoveNodePage(TreeNode sourceTreeNode, TreeNode destTreeNode)
		{
			TagNodeObject sourceTNO = (TagNodeObject)sourceTreeNode.Tag;
			TagNodeObject destTNO = (TagNodeObject)destTreeNode.Tag;
			XmlNode xml_node = destTNO. m_XmlHelperClass.MoveNodePage(sourceTNO.m_CurrentNode, destTNO.m_CurrentNode);
			TagNodeObject ato = new TagNodeObject();
			ato.m_CurrentNode = xml_node;
			ato.m_XmlHelperClass = destTNO.m_XmlHelperClass;

			destTNO.m_XmlHelperClass.Save();
			sourceTNO.m_XmlHelperClass.Save();

			TreeNode node = destTreeNode.Nodes.Add(sourceTreeNode.Text);
			node.Tag = ato;
			ManagedTreeView.SetImageIndex(node, XmlHelperClass.GetTypeNode(sourceTreeNode.Tag), true);

			sourceTreeNode.Remove();
		}
		static public void CopyNodePage(TreeNode sourceTreeNode, TreeNode destTreeNode)
		{
			TagNodeObject sourceTNO = (TagNodeObject)sourceTreeNode.Tag;
			TagNodeObject destTNO = (TagNodeObject)destTreeNode.Tag;
			XmlNode xml_node = destTNO. m_XmlHelperClass.CopyNodePage(sourceTNO.m_CurrentNode, destTNO.m_CurrentNode);
			TagNodeObject ato = new TagNodeObject();
			ato.m_CurrentNode = xml_node;
			ato.m_XmlHelperClass = destTNO.m_XmlHelperClass;

			destTNO.m_XmlHelperClass.Save();
			sourceTNO.m_XmlHelperClass.Save();

			TreeNode node = destTreeNode.Nodes.Add(sourceTreeNode.Text);
			node.Tag = ato;
			ManagedTreeView.SetImageIndex(node, XmlHelperClass.GetTypeNode(sourceTreeNode.Tag), true);
		}

		/// <summary>
		/// No files are moved. The rebuilt element carries only title, fname and href, and is
		/// always a page element; its fname now resolves under the destination parent's folder
		/// chain.
		/// </summary>
		private XmlNode MoveNodePage(XmlNode sourceNode, XmlNode destNode)
		{
			XmlNode sourceNodeParent = sourceNode.ParentNode;
			sourceNode = sourceNodeParent.RemoveChild(sourceNode);
			
			// move operation.
			// no need for files operations.
			string sourceNodeWebLocation = GetWebLocation(sourceNode);
			string sourceNodeFileName = GetNodeFileName(sourceNode);
			string sourceNodeTitle    = GetAttribute(sourceNode, StrConst.title());
			return this.CreateChildPageNode(destNode,  sourceNodeFileName, sourceNodeTitle, sourceNodeWebLocation);
		}
		/// <summary>
		/// Same rebuild as MoveNodePage, but the source element stays in place; no files are
		/// copied.
		/// </summary>
		private XmlNode CopyNodePage(XmlNode sourceNode, XmlNode destNode)
		{
			string sourceNodeWebLocation = GetWebLocation(sourceNode);
			string sourceNodeFileName = GetNodeFileName(sourceNode);
			string sourceNodeTitle    = GetAttribute(sourceNode, StrConst.title());
			return this.CreateChildPageNode(destNode,  sourceNodeFileName, sourceNodeTitle, sourceNodeWebLocation);
		}

		/// <summary>
		/// The creation time is the contents file's file-system creation time, formatted as long
		/// date then long time in the current culture.
		/// </summary>
		private void GetArchiveParams(XmlNode node, out string path, out string created)
		{
			path = m_FolderPath;
			FileInfo fi = new FileInfo(m_ContentPath);
			DateTime dt = fi. CreationTime;
			created = dt.ToLongDateString() + " " + dt.ToLongTimeString();
		}

		/// <summary>
		/// Walks parents up to and including the XmlDocument node, prepending each fname with a
		/// backslash. For page p.htm in folder f1 under root fname R: "p.htm", then "f1\p.htm",
		/// then "R\f1\p.htm". The document node has no attributes, so its fname is null and the
		/// result becomes "\R\f1\p.htm" before m_FolderPath is prefixed.
		/// </summary>
		private string GetAbsoluteNodeFilePath(XmlNode node)
		{
			XmlNode cur_node = node;
			string path = "";
			string folder_name;
			XmlNode upper_node;
			do 
			{
				folder_name = GetAttribute(cur_node, StrConst.fname());
				if (path == "")
				{
					path = folder_name;
				}
				else
				{
					path = folder_name + "\\" + path;
				}
					
				upper_node = cur_node.ParentNode;
				cur_node = upper_node;
			} while (upper_node!=null);

			return m_FolderPath + path;
		}
		private string GetNodeFileName(XmlNode node)
		{
			return GetAttribute(node, StrConst.fname());
		}
		private string GetWebLocation(XmlNode node)
		{
			return GetAttribute(node, StrConst.href());
		}

		/// <summary>
		/// Same walk as GetAbsoluteNodeFilePath but with the platform separator and no folder
		/// prefix, so the result also starts with a separator, for example "\R\f1\p.htm".
		/// </summary>
		public string GetRelativeNodeFilePath(XmlNode node)
		{
			XmlNode cur_node = node;
			string path = "";
			string folder_name;
			XmlNode upper_node;
			do 
			{
				folder_name = GetAttribute(cur_node, StrConst.fname());
				if (path.Length==0)
				{
					path = folder_name;
				}
				else
				{
					path = folder_name + Path.DirectorySeparatorChar + path;
				}
					
				upper_node = cur_node.ParentNode;
				cur_node = upper_node;
			} while (upper_node!=null);

			return path;
		}

		/// <summary>
		/// Records an existing directory name without touching the disk.
		/// </summary>
		private XmlNode CreateChildFolderNode(XmlNode ParentNode, string title, string fname)
		{

			XmlNode ChildNode = m_TreeXmlDoc.CreateNode(XmlNodeType.Element, StrConst.folder(), "");
			AppendAttribute(ChildNode, StrConst.title(), title);
			AppendAttribute(ChildNode, StrConst.fname(), fname);
			ParentNode.AppendChild(ChildNode);
			return ChildNode;
		}
		/// <summary>
		/// Creates a new directory inside the parent's absolute folder and stores the returned name
		/// as fname, so the element and its directory come into being together.
		/// </summary>
		private XmlNode CreateChildFolderNode(XmlNode ParentNode, string title)
		{
			// only when creatin new folder and there is no fname
			XmlNode ChildNode = m_TreeXmlDoc.CreateNode(XmlNodeType.Element, StrConst.folder(), "");
			AppendAttribute(ChildNode, StrConst.title(), title);
			string absolute_path = GetAbsoluteNodeFilePath(ParentNode);
			string dir_name = DirHelperClass.GetAndCreateNewDirectory(absolute_path);
			AppendAttribute(ChildNode, StrConst.fname(), dir_name);
			ParentNode.AppendChild(ChildNode);
			return ChildNode;
		}
		private XmlNode CreateChildPageNode(XmlNode ParentNode, string fname, string title, string web_location)
		{
			XmlNode ChildNode = m_TreeXmlDoc.CreateNode(XmlNodeType.Element, StrConst.page(), "");
			AppendAttribute(ChildNode, StrConst.title(), title);
			AppendAttribute(ChildNode, StrConst.fname(), fname);
			// Without a web location, no href is written; GetWebLocation then returns null, and
			// move or copy carry that null on.
			if (web_location!=null)
			{
				AppendAttribute(ChildNode, StrConst.href(), web_location);
			}
			ParentNode.AppendChild(ChildNode);
			return ChildNode;
		}
		/// <summary>
		/// Changes only the XML attribute, not the file or directory on disk, and does not save.
		/// </summary>
		private void ChangeFName(XmlNode node, string new_fname)
		{
			try
			{
				RemoveAttribute(node, StrConst.fname());
				AppendAttribute(node, StrConst.fname(), new_fname);
			}
			catch
			{
			}
		}
		public static void ChangeFName(object TagNodeObject, string new_fname)
		{
			TagNodeObject ato = (TagNodeObject)TagNodeObject;
			ato.m_XmlHelperClass.ChangeFName(ato.m_CurrentNode, new_fname);
		}
		/// <summary>
		/// Builds the tag for the root tree node, so an archive must already be loaded or created.
		/// </summary>
		public object CreateTagNodeObject()
		{
			TagNodeObject ato = new TagNodeObject();
			ato.m_XmlHelperClass = this;
			ato.m_CurrentNode = m_TreeXmlDoc.FirstChild;
			return ato;
		}

		/// <summary>
		/// On any load failure, such as a missing file or malformed XML, this returns false with
		/// the path fields already reassigned and an empty document in place.
		/// </summary>
		public bool OpenArchive(string path)
		{
			// loading specific archive!
			m_TreeXmlDoc = new XmlDocument();
			try
			{
				m_FolderPath = path;
				m_ContentPath = path + StrConst.contens_file();
				m_TreeXmlDoc.Load(m_ContentPath);
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}
		public void CloseArchive()
		{
			// unlock
			m_FileBlockerHelper.UnBlockArchive();
		}
		/// <summary>
		/// Unblocks before deleting so the folder can be removed. Failures are swallowed and the
		/// caller gets no signal.
		/// </summary>
		public void DeleteArchive()
		{
			// delete from disc
			try
			{
				m_FileBlockerHelper.UnBlockArchive();
				Directory.Delete(m_FolderPath, true);
			}
			catch
			{
			}
		}

		public string GetArchiveName()
		{
			XmlNode node = m_TreeXmlDoc.FirstChild;
			return GetAttribute(node, StrConst.title());
		}

		/// <summary>
		/// The root element is built in memory first and the folder is created if missing; any
		/// exception along the way returns false.
		/// </summary>
		public bool CreateNewArchive(string path, string name)
		{
			m_FolderPath = path;
			m_TreeXmlDoc = new XmlDocument();
			try
			{
				CreateRootNode(name);
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				// state should exchange after directory creation
				m_ContentPath = path + StrConst.contens_file();
				Save();
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}
		public void Save()
		{
			this.m_TreeXmlDoc.Save(this.m_ContentPath);
		}
		/// <summary>
		/// A missing exp attribute gives null and so false; only the exact "yes" value counts as
		/// expanded.
		/// </summary>
		public bool IsExpand(XmlNode node)
		{
			string exp = GetAttribute(node, StrConst.exp());
			if (exp == StrConst.yes())
			{
				return true;
			}
			return false;
		}

		private XmlNode CreateRootNode(string title)
		{
			XmlNode ChildNode = m_TreeXmlDoc.CreateNode(XmlNodeType.Element, StrConst.root(), "");
			AppendAttribute(ChildNode, StrConst.title(), title);
			AppendAttribute(ChildNode, "version", "1.0");
			AppendAttribute(ChildNode, StrConst.fname(), StrConst.root());
			m_TreeXmlDoc.AppendChild(ChildNode);
			return ChildNode;			
		}
		
		
		/// <summary>
		/// Reuses an existing attribute of that name or creates one from m_TreeXmlDoc, so the node
		/// must belong to that document. Appending an attribute the node already has keeps a single
		/// attribute holding the new value.
		/// </summary>
		public void AppendAttribute(XmlNode xml_node, string name, string value)
		{
			XmlAttribute xmlAtt;
			XmlNode xatt = xml_node.Attributes.GetNamedItem(name);
			if (xatt == null)
			{
				xmlAtt = m_TreeXmlDoc.CreateAttribute(name);
			}
			else
			{
				xmlAtt = (XmlAttribute)xatt;
			}
			xmlAtt.Value = value;
			xml_node.Attributes.Append(xmlAtt);
		}
		/// <summary>
		/// Returns null when the attribute is missing or the node has no attribute collection, as
		/// with the document node.
		/// </summary>
		private string GetAttribute(XmlNode xml_node, string name)
		{
			try
			{
				XmlNode xa = xml_node.Attributes.GetNamedItem(name);
				return xa.Value;
			}
			catch
			{
			}
			return null;
		}
		/// <summary>
		/// Removing an attribute that is not present does nothing.
		/// </summary>
		public void RemoveAttribute(XmlNode xml_node, string name)
		{
			try
			{
				xml_node.Attributes.RemoveNamedItem(name);
			}
			catch
			{
			}
		}
	}
}
