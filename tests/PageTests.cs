/*
 * Tests of saved pages: saving the browser's page into an archive, renaming and deleting folders
 * and pages, the properties dialogs, opening a page or its source, and the help opened from the
 * unregistered node. Bar.Show writes an HTML file with one image into a temporary folder and
 * navigates there. Bar.SavePage then stores that page under a node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using IECollector;
using Xunit;

public class PageTests
{
    [Fact]
    public void SaveCurrentPage_WritesPageFilesAndNode_NumbersTakenNames_StopsAtTenPages()
    {
        using (Bar bar = new Bar())
        {
            TreeNode archive = bar.NewArchive("Save");
            string source = bar.Show("Saved: page", "text");
            TreeNode page = bar.SavePage(archive);
            string file = Bar.PathOf(page);
            Assert.Equal("Saved: page", page.Text);
            Assert.Equal(new Uri(source).AbsoluteUri, XmlHelperClass.GetWebLocation(page.Tag));
            // The colon in the title becomes an underscore in the file name. The image is copied
            // into a sibling folder named after the file plus _files, and the saved HTML points
            // there.
            Assert.Equal("Saved_ page.htm", Path.GetFileName(file));
            Assert.Contains("src=\"Saved_ page_files/pic.gif\"", File.ReadAllText(file));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(file), "Saved_ page_files", "pic.gif")));
            // Saving the same title again numbers the file: Saved_ page(1).htm.
            Assert.Equal("Saved_ page(1).htm", Path.GetFileName(Bar.PathOf(bar.SavePage(archive))));

            TreeNode folder = bar.NewFolder(archive, "F");
            TreeNode inFolder = bar.SavePage(folder);
            Assert.True(File.Exists(Path.Combine(Bar.PathOf(folder), XmlHelperClass.GetNodeFileName(inFolder.Tag))));

            // Two pages in the archive, one in the folder and seven more here make ten. The next
            // save hits the trial limit, returns null and shows one trial message.
            for (int i = 3; i < 10; i++) bar.SavePage(folder);
            using (Dialogs d = new Dialogs(Dialogs.Ok))
            {
                Assert.Null(bar.SavePage(archive));
                Assert.Equal(new[] { "Web Page Archiver - Unregistered Version" }, d.Titles);
            }
        }
    }

    [Fact]
    public void RenameAndDelete_OfFolderAndPage_ChangeContentsAndFiles()
    {
        using (Bar bar = new Bar())
        {
            TreeNode archive = bar.NewArchive("Edit");
            TreeNode folder = bar.NewFolder(archive, "Named");
            // The folder's directory gets a 13-character name of its own, whatever title the
            // folder shows.
            Assert.Equal(13, Path.GetFileName(Bar.PathOf(folder)).Length);
            Assert.Equal("Named", XmlHelperClass.GetNameFromTagNode(folder.Tag));
            bar.Show("Page", "p");
            TreeNode page = bar.SavePage(folder);
            bar.Rename(page, "Renamed");
            Assert.Equal("Renamed", XmlHelperClass.GetNameFromTagNode(page.Tag));

            string file = Bar.PathOf(page);
            XmlHelperClass.DeletePageNode(page.Tag);
            page.Remove();
            Assert.False(File.Exists(file));
            // Deleting a page removes both its file and its _files folder.
            Assert.False(Directory.Exists(file.Replace(".htm", "_files")));
            string dir = Bar.PathOf(folder);
            XmlHelperClass.DeleteFolderNode(folder.Tag);
            folder.Remove();
            Assert.False(Directory.Exists(dir));
            // Deleting the folder also removes its element from the archive's contents XML.
            Assert.Empty(((TagNodeObject)archive.Tag).m_CurrentNode.ChildNodes);
        }
    }

    [Fact]
    public void Properties_OfArchiveAndPage_ShowTheirDetails()
    {
        using (Bar bar = new Bar())
        {
            TreeNode archive = bar.NewArchive("Props");
            string source = bar.Show("Shown", "s");
            TreeNode page = bar.SavePage(archive);
            List<string> archiveTexts = null, pageTexts = null;
            // The archive dialog opens first and the page dialog second, so the steps collect
            // label texts in that order.
            using (new Dialogs(f => { archiveTexts = Texts(f); Dialogs.Ok(f); }, f => { pageTexts = Texts(f); Dialogs.Ok(f); }))
            {
                new ArchivePropertiesForm { m_TagNodeObject = archive.Tag }.ShowDialog();
                new PagePropertiesForm { m_TagNodeObject = page.Tag }.ShowDialog();
            }
            Assert.Contains("Props", archiveTexts);
            Assert.Contains(((TagNodeObject)archive.Tag).m_XmlHelperClass.m_FolderPath, archiveTexts);
            // Searched in the joined texts so the date matches even inside a longer label.
            Assert.Contains(DateTime.Now.ToLongDateString(), string.Join("|", archiveTexts));
            // Page label texts at indexes 1, 3 and 5 are the title, source URL and saved file
            // path.
            Assert.Equal(new[] { "Shown", new Uri(source).AbsoluteUri, Bar.PathOf(page) },
                new[] { pageTexts[1], pageTexts[3], pageTexts[5] });
        }
    }

    [Fact]
    public void OpenSavedPage_AndGoToWebLocation_ShowThemInTheBrowser()
    {
        using (Bar bar = new Bar())
        {
            TreeNode archive = bar.NewArchive("Open");
            string source = bar.Show("Original", "o");
            TreeNode page = bar.SavePage(archive);
            // Navigating elsewhere first ensures it is the double-click that brings the saved page
            // back.
            bar.Area.NavigateToLocalPath("http://example.invalid/");
            bar.Tree.SelectedNode = page;
            Bar.Call(bar.Tree, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal(new Uri(Bar.PathOf(page)).AbsoluteUri, bar.Browser.LocationURL);
            Assert.Equal("Original", bar.Browser.LocationName);

            // Open Web Location must go to the address the page was saved from.
            Bar.Call(bar.Tree, "OnWebLocationOpen_Click", new ToolStripMenuItem { Tag = page }, EventArgs.Empty);
            Assert.Equal(new Uri(source).AbsoluteUri, bar.Browser.LocationURL);
        }
    }

    [Fact]
    public void ClickOnUnregisteredNode_OpensTheHelpInTheViewer()
    {
        using (Bar bar = new Bar())
        {
            TreeNode unreg = bar.Tree.Nodes[0];
            // The mouse event carries position 0,0, so the real cursor is moved over the node's
            // label first.
            Cursor.Position = bar.Tree.PointToScreen(new System.Drawing.Point(unreg.Bounds.X + 2, unreg.Bounds.Y + 2));
            Bar.Call(bar.Tree, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Process viewer = null;
            // Polls up to 50 times at 100 ms, about five seconds, for the viewer process to
            // appear.
            for (int i = 0; i < 50 && viewer == null; i++)
            {
                foreach (Process p in Process.GetProcessesByName("xchm")) viewer = p;
                System.Threading.Thread.Sleep(100);
            }
            Assert.NotNull(viewer);
            // The viewer's command line, read from /proc, must name the help file that sits next
            // to the bar's assembly.
            Assert.Contains("WPAHelp.chm", File.ReadAllText("/proc/" + viewer.Id + "/cmdline"));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(Connect).Assembly.Location), "WPAHelp.chm")));
            viewer.Kill();
        }
    }

    static List<string> Texts(Form f)
    {
        List<string> texts = new List<string>();
        foreach (Label l in Dialogs.All<Label>(f)) texts.Add(l.Text);
        return texts;
    }
}
