/*
 * Tests of archive handling. Each test drives a shown bar through the Bar fixture and answers its
 * modal dialogs with Dialogs steps, which are used in the order the dialogs appear. The tests
 * create, reopen, rename, close and delete archives. They then check the archive folder, the
 * contents XML, the lock FileBlockerHelper reports, the remembered archive paths and the Open
 * drop-down. Tree index 0 holds the unregistered-version node, so the first archive in a bar sits
 * at index 1.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using IECollector;
using Xunit;

public class ArchiveTests
{
    [Fact]
    public void NewArchive_MakesNumberedFolderWithContents_LocksAndRemembersIt_CancelOrEmptyMakesNothing()
    {
        using (Bar bar = new Bar())
        {
            // The first archive named Twice takes the plain folder name. The second must therefore
            // land in the numbered folder Twice(1), while its node still shows the typed name.
            string first = Bar.PathOf(bar.NewArchive("Twice")).Replace("\\root", "");
            TreeNode second = bar.NewArchive("Twice");
            string folder = ((TagNodeObject)second.Tag).m_XmlHelperClass.m_FolderPath;
            Assert.Equal(Path.Combine(Bar.Home + @"\Web Page Archives", "Twice(1)"), folder);
            Assert.Equal("Twice", second.Text);
            XmlDocument doc = new XmlDocument();
            doc.Load(folder + StrConst.contens_file());
            Assert.Equal("Twice", doc.DocumentElement.GetAttribute("title"));
            // An open archive must be reported as locked. StartTests checks that closing the bar
            // releases the lock.
            Assert.True(FileBlockerHelper.IsArchiveBlocked(folder));
            // ArchivesPaths is enumerated as a non-generic collection, so it is cast to strings
            // before being searched.
            Assert.Contains(folder, new System.Collections.Generic.List<string>(System.Linq.Enumerable.Cast<string>(new ArchivesPathsManager().ArchivesPaths)));

            int nodes = bar.Tree.Nodes.Count;
            // Steps go to dialogs in order: the first New Archive dialog is cancelled and the
            // second gets only spaces. Neither may add a node.
            using (new Dialogs(f => Dialogs.Click(f, "Cancel"), f => Dialogs.Type(f, "  ")))
            {
                bar.Tree.NewArchive();
                bar.Tree.NewArchive();
            }
            Assert.Equal(nodes, bar.Tree.Nodes.Count);
        }
    }

    [Fact]
    public void OpenArchive_RestoresTreeAndExpansion_MarksMissingFiles_RefusesAnOpenArchive()
    {
        // Declared outside the first bar so the second bar can try to load the same folder again.
        string folder;
        using (Bar bar = new Bar())
        {
            TreeNode archive = bar.NewArchive("Reopen");
            folder = ((TagNodeObject)archive.Tag).m_XmlHelperClass.m_FolderPath;
            TreeNode sub = bar.NewFolder(archive, "Sub");
            bar.Show("Kept", "k");
            bar.SavePage(sub);
            // Gone is saved and its file then deleted. Lost is added as a folder node whose
            // directory is then removed. Both should come back marked unavailable.
            bar.Show("Gone", "g");
            File.Delete(Bar.PathOf(bar.SavePage(sub)));
            XmlHelperClass.CreateChildFolderNode(archive, "Lost", null);
            // archive.Nodes[1] is Lost, since Sub was added first.
            Directory.Delete(Bar.PathOf(archive.Nodes[1]));
            // Expanded before the bar closes, so the state is stored and restored on reopen.
            sub.Expand();
        }
        // Bar's static constructor clears HOME only once per run, so the archives made by the
        // first bar are still there for the second.
        using (Bar bar = new Bar())
        {
            foreach (ToolStripItem item in bar.Area.m_OpenButton.DropDownItems)
            {
                if (item.Text == "Reopen") { item.PerformClick(); break; }
            }
            TreeNode archive = bar.Tree.Nodes[1];
            Assert.Equal("Reopen", archive.Text);
            TreeNode sub = archive.Nodes[0];
            Assert.True(sub.IsExpanded);
            Assert.Equal(new[] { "Kept", "Gone (unavailable)" }, new[] { sub.Nodes[0].Text, sub.Nodes[1].Text });
            Assert.Equal(System.Drawing.Color.DarkGray, sub.Nodes[1].ForeColor);
            Assert.Equal("Lost (unavailable)", archive.Nodes[1].Text);

            // Loading an archive that is already open shows one message titled Web Page Archiver
            // and adds no node. The count stays at the unregistered node plus this archive.
            using (Dialogs d = new Dialogs(Dialogs.Ok))
            {
                bar.Tree.LoadArchive(folder);
                Assert.Equal(new[] { "Web Page Archiver" }, d.Titles);
            }
            Assert.Equal(2, bar.Tree.Nodes.Count);
        }
    }

    [Fact]
    public void RenameArchive_StoresTitleAndRefreshesOpenList_CloseReleasesLock_DeleteRemovesFolder()
    {
        using (Bar bar = new Bar())
        {
            TreeNode archive = bar.NewArchive("Old name");
            string folder = ((TagNodeObject)archive.Tag).m_XmlHelperClass.m_FolderPath;
            // Renamed through a label edit, as a user would. The rename must store the new title
            // and update the Open drop-down.
            bar.Rename(archive, "New name");
            Assert.Equal("New name", XmlHelperClass.GetNameFromTagNode(archive.Tag));
            Assert.Contains("New name", ToolStripTexts(bar));

            // Closing must release the lock. The reopened node takes its text from the stored
            // title.
            XmlHelperClass.CloseArchive(archive.Tag);
            archive.Remove();
            Assert.False(FileBlockerHelper.IsArchiveBlocked(folder));
            bar.Tree.LoadArchive(folder);
            TreeNode reopened = bar.Tree.Nodes[1];
            Assert.Equal("New name", reopened.Text);

            // Deleting removes the archive's folder from disk, not just the node.
            XmlHelperClass.DeleteArchive(reopened.Tag);
            reopened.Remove();
            Assert.False(Directory.Exists(folder));
        }
    }

    [Fact]
    public void ExpandAndCollapse_AreKeptInTheContentsFile_SavedWhenTheBarCloses()
    {
        string contents;
        using (Bar bar = new Bar())
        {
            TreeNode archive = bar.NewArchive("Expand");
            TreeNode a = bar.NewFolder(archive, "A");
            TreeNode b = bar.NewFolder(archive, "B");
            bar.NewFolder(a, "A1");
            bar.NewFolder(b, "B1");
            // Each ClickPlusMinus toggles exactly once: A twice, ending where it began, and B
            // once. Expecting A open and B closed means adding a child left both expanded.
            bar.ClickPlusMinus(a);
            bar.ClickPlusMinus(a);
            bar.ClickPlusMinus(b);
            Assert.Equal(new[] { true, false }, new[] { a.IsExpanded, b.IsExpanded });
            contents = ((TagNodeObject)archive.Tag).m_XmlHelperClass.m_FolderPath + StrConst.contens_file();
        }
        // Read after the bar is disposed, since the expansion state is expected to be written when
        // the bar closes.
        XmlDocument doc = new XmlDocument();
        doc.Load(contents);
        XmlElement[] folders = { (XmlElement)doc.DocumentElement.ChildNodes[0], (XmlElement)doc.DocumentElement.ChildNodes[1] };
        // Children 0 and 1 are A and B in creation order. An expanded folder has exp="yes", and
        // GetAttribute gives an empty string where the attribute is absent.
        Assert.Equal(new[] { "yes", "" }, new[] { folders[0].GetAttribute("exp"), folders[1].GetAttribute("exp") });
    }

    static System.Collections.Generic.List<string> ToolStripTexts(Bar bar)
    {
        // Pumps pending messages so the drop-down reflects a rename before its items are read.
        Application.DoEvents();
        System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string>();
        foreach (ToolStripItem item in bar.Area.m_OpenButton.DropDownItems) texts.Add(item.Text);
        return texts;
    }
}
