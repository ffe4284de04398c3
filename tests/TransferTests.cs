/*
 * Tests of copying and moving pages and folders, by the copy command plus a paste and by drag and
 * drop within and between archives, with Ctrl for a copy. ArchiveWithFolderAndPage builds an
 * archive holding folder F with page P. AssertPage checks that a page's node text, stored name,
 * file and image folder are intact. The last test makes paths unchangeable with chattr during a
 * drop to see what survives a failed move.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using IECollector;
using Xunit;

public class TransferTests
{
    static TreeNode[] ArchiveWithFolderAndPage(Bar bar, string name)
    {
        TreeNode archive = bar.NewArchive(name);
        TreeNode folder = bar.NewFolder(archive, "F");
        bar.Show("P", "p");
        // Returns archive, folder and page in that order, as indexes 0, 1 and 2.
        return new[] { archive, folder, bar.SavePage(folder) };
    }

    static void AssertPage(TreeNode page, string title)
    {
        string file = Bar.PathOf(page);
        Assert.Equal(title, page.Text);
        Assert.Equal(title, XmlHelperClass.GetNameFromTagNode(page.Tag));
        Assert.True(File.Exists(file), file);
        // The image is looked for in the _files folder named after the page file.
        Assert.True(File.Exists(Path.Combine(file.Replace(".htm", "_files"), "pic.gif")));
    }

    [Fact]
    public void CopyThenPaste_OfPageAndFolder_IntoAnotherArchive_CopiesFilesAndContents()
    {
        using (Bar bar = new Bar())
        {
            TreeNode[] a = ArchiveWithFolderAndPage(bar, "Copy from");
            TreeNode b = bar.NewArchive("Copy to");
            // Each paste is preceded by the copy command on the same node, as a menu paste would
            // be.
            Bar.Call(bar.Tree, "OnCopy_Click", new ToolStripMenuItem { Tag = a[2] }, System.EventArgs.Empty);
            Bar.Call(bar.Tree, "CopyNodePage", a[2], b);
            Bar.Call(bar.Tree, "OnCopy_Click", new ToolStripMenuItem { Tag = a[1] }, System.EventArgs.Empty);
            Bar.Call(bar.Tree, "CopyNodeFolder", a[1], b);

            AssertPage(b.Nodes[0], "P");
            Assert.Equal("F", b.Nodes[1].Text);
            Assert.Equal("F", XmlHelperClass.GetNameFromTagNode(b.Nodes[1].Tag));
            AssertPage(b.Nodes[1].Nodes[0], "P");
            AssertPage(a[2], "P");
            // The copied page must belong to the target archive's contents, shown by its sharing
            // that archive's XmlHelperClass.
            Assert.Same(((TagNodeObject)b.Tag).m_XmlHelperClass, ((TagNodeObject)b.Nodes[1].Nodes[0].Tag).m_XmlHelperClass);
        }
    }

    [Fact]
    public void DragAndDrop_MovesPagesAndFoldersWithinAndBetweenArchives_CopiesWithCtrl()
    {
        using (Bar bar = new Bar())
        {
            TreeNode[] a = ArchiveWithFolderAndPage(bar, "Drag from");
            TreeNode b = bar.NewArchive("Drag to");
            string pageFile = Bar.PathOf(a[2]);
            // Dropping the page on its own archive without Ctrl moves it. The folder empties, the
            // old file goes, and the page follows F as the archive's second child.
            bar.Drop(a[2], a[0], false);
            Assert.Empty(a[1].Nodes);
            Assert.False(File.Exists(pageFile));
            TreeNode moved = a[0].Nodes[1];
            AssertPage(moved, "P");

            // With Ctrl the drop copies, so the page is whole in both places.
            bar.Drop(moved, a[1], true);
            AssertPage(a[1].Nodes[0], "P");
            AssertPage(moved, "P");

            string folderDir = Bar.PathOf(a[1]);
            // Moving F to the other archive removes its directory. The first archive is left with
            // only the moved page, in the tree and in its contents XML.
            bar.Drop(a[1], b, false);
            Assert.Single(a[0].Nodes);
            Assert.False(Directory.Exists(folderDir));
            Assert.Equal("F", b.Nodes[0].Text);
            AssertPage(b.Nodes[0].Nodes[0], "P");
            Assert.Equal(1, ((TagNodeObject)a[0].Tag).m_CurrentNode.ChildNodes.Count);
        }
    }

    [Fact]
    public void DragAndDrop_OfAFolderWithFourPages_MovesThemAll()
    {
        using (Bar bar = new Bar())
        {
            TreeNode[] a = ArchiveWithFolderAndPage(bar, "Four");
            for (int i = 2; i <= 4; i++)
            {
                bar.Show("P" + i, "p");
                bar.SavePage(a[1]);
            }
            TreeNode target = bar.NewFolder(a[0], "Target");
            // All four pages of the folder must arrive, each with its file and image.
            bar.Drop(a[1], target, false);
            TreeNode moved = target.Nodes[0];
            Assert.Equal(4, moved.Nodes.Count);
            foreach (TreeNode page in moved.Nodes) AssertPage(page, page.Text);
        }
    }

    [Fact]
    public void Paste_OfAPageIntoItsOwnFolder_GivesTheCopyItsOwnFile()
    {
        using (Bar bar = new Bar())
        {
            TreeNode[] a = ArchiveWithFolderAndPage(bar, "Same folder");
            Bar.Call(bar.Tree, "CopyNodePage", a[2], a[1]);
            TreeNode copy = a[1].Nodes[1];
            // The copy can't reuse P.htm in the same folder, so it gets P(1).htm, and its HTML
            // points at its own P(1)_files. Deleting it must leave the original whole.
            Assert.Equal("P(1).htm", XmlHelperClass.GetNodeFileName(copy.Tag));
            Assert.Contains("P(1)_files/pic.gif", File.ReadAllText(Bar.PathOf(copy)));
            XmlHelperClass.DeletePageNode(copy.Tag);
            copy.Remove();
            AssertPage(a[2], "P");
        }
    }

    [Fact]
    public void DragAndDrop_WhereAFileCannotMove_KeepsEveryPageWhole_AndForgetsACopiedNodeOnlyOnceItMoved()
    {
        using (Bar bar = new Bar())
        {
            TreeNode[] a = ArchiveWithFolderAndPage(bar, "Locked");
            // A second page in F: later, with only P's file locked, F's contents XML is expected
            // to keep just one child.
            bar.SavePage(a[1]);
            TreeNode b = bar.NewArchive("Unlocked");
            string page = Bar.PathOf(a[2]);
            // With the page's image folder locked the move throws. The page must stay in F, whole.
            WhileLocked(page.Replace(".htm", "_files"), () => Assert.ThrowsAny<System.Exception>(() => bar.Drop(a[2], a[0], false)));
            Assert.Same(a[1], a[2].Parent);
            AssertPage(a[2], "P");

            bar.SavePage(a[0]);
            // With the archive's own folder locked, the drop into it throws too, and again the
            // page stays put.
            WhileLocked(Bar.PathOf(a[0]), () => Assert.ThrowsAny<System.Exception>(() => bar.Drop(a[2], a[0], false)));
            Assert.Same(a[1], a[2].Parent);
            AssertPage(a[2], "P");

            Bar.Call(bar.Tree, "OnCopy_Click", new ToolStripMenuItem { Tag = a[1] }, System.EventArgs.Empty);
            // With the page file locked, the folder drop does not throw. The other page reaches
            // the copy of F in the second archive, while F and the locked page stay behind. Paste
            // stays offered, since the copied folder didn't fully move.
            WhileLocked(page, () => bar.Drop(a[1], b, false));
            Assert.Same(a[1], a[2].Parent);
            Assert.Same(a[0], a[1].Parent);
            AssertPage(a[2], "P");
            AssertPage(b.Nodes[0].Nodes[0], "P");
            Assert.Equal(1, ((TagNodeObject)a[1].Tag).m_CurrentNode.ChildNodes.Count);
            Assert.NotNull(RootMenu(bar, b).Items["paste"]);

            // Once unlocked, a second drop completes the move, and paste is no longer offered.
            bar.Drop(a[1], b, false);
            AssertPage(b.Nodes[1].Nodes[0], "P");
            Assert.Null(RootMenu(bar, b).Items["paste"]);
        }
    }

    /// <summary>Runs action while path can't be changed, as a file in use or a folder without write access on Windows.</summary>
    static void WhileLocked(string path, System.Action action)
    {
        Chattr("+i", path);
        try { action(); }
        finally { Chattr("-i", path); }
    }

    static void Chattr(string flag, string path)
    {
        // The path is passed with forward slashes. The process is waited for, so the flag is set
        // before the action runs.
        ProcessStartInfo psi = new ProcessStartInfo("chattr", flag + " \"" + path.Replace('\\', '/') + "\"") { UseShellExecute = false };
        using (Process p = Process.Start(psi)) p.WaitForExit();
    }

    static ContextMenuStrip RootMenu(Bar bar, TreeNode root)
    {
        ContextMenuStrip menu = new ContextMenuStrip();
        // A fresh context menu is built for the root to see whether it offers paste.
        Bar.Call(bar.Tree, "InitMenu_Root", root, menu);
        return menu;
    }
}
