/*
 * Checks a fresh bar's toolbar buttons and first tree node. It also checks that an archive locked
 * while open is unlocked once the bar is disposed.
 */
using System.IO;
using System.Windows.Forms;
using IECollector;
using Xunit;

public class StartTests
{
    [Fact]
    public void Start_ShowsToolStripTreeAndUnregisteredNode_AndDestroyWindowUnlocksArchives()
    {
        string folder;
        using (Bar bar = new Bar())
        {
            Assert.Equal(new[] { "New Archive", "Open Archive" },
                new[] { Dialogs.All<ToolStrip>(bar.Area)[0].Items[0].Text, Dialogs.All<ToolStrip>(bar.Area)[0].Items[1].Text });
            Assert.Equal("Unregistered Version Limtations", bar.Tree.Nodes[0].Text);
            TreeNode archive = bar.NewArchive("Start");
            folder = ((TagNodeObject)archive.Tag).m_XmlHelperClass.m_FolderPath;
            Assert.True(FileBlockerHelper.IsArchiveBlocked(folder));
        }
        // Disposing the bar calls DestroyWindow, after which the lock is gone and the contents
        // file stays on disk.
        Assert.False(FileBlockerHelper.IsArchiveBlocked(folder));
        Assert.True(File.Exists(folder + StrConst.contens_file()));
    }
}
