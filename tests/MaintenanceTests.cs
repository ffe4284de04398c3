/*
 * Tests of archive maintenance: exporting an archive to a CHM through the stub HTML Help Workshop,
 * repairing an archive against its folder on disk, and the trial check on a guarded menu item.
 * ExportChm and Counts drive and read the dialogs these actions open. ChmList lists a compiled
 * file's contents with the chmls tool.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using IECollector;
using Xunit;

public class MaintenanceTests
{
    internal static string ExportChm(Bar bar, TreeNode archive)
    {
        string status = null;
        string hhw = Path.Combine(TestPaths.Repo, "stubs", "HTMLHelpWorkshop");
        // The first dialog gets the workshop folder. The second is the result message, whose third
        // label holds the status text.
        using (new Dialogs(f => Dialogs.Type(f, hhw), f => { status = Dialogs.All<Label>(f)[2].Text; Dialogs.Ok(f); }))
        {
            XmlHelperClass.CHM_Export_Archive(archive.Tag);
        }
        return status;
    }

    internal static string ChmList(string chm)
    {
        // chmls is given the path with forward slashes. Its standard output is read in full before
        // the process is disposed.
        ProcessStartInfo psi = new ProcessStartInfo("chmls", "list \"" + chm.Replace('\\', '/') + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process p = Process.Start(psi))
        {
            return p.StandardOutput.ReadToEnd();
        }
    }

    [Fact]
    public void ExportToChm_CompilesPagesAndSummaryIntoAChmNamedAfterTheArchive()
    {
        using (Bar bar = new Bar())
        {
            // Angle brackets in the title test both escapes. They become underscores in the CHM
            // file name and numeric character references in the summary page.
            TreeNode archive = bar.NewArchive("Export <me>");
            TreeNode folder = bar.NewFolder(archive, "F");
            bar.Show("One", "1");
            bar.SavePage(archive);
            bar.Show("Two", "2");
            bar.SavePage(folder);
            string dir = ((TagNodeObject)archive.Tag).m_XmlHelperClass.m_FolderPath;
            string status = ExportChm(bar, archive);

            string chm = Path.Combine(dir, "Export _me_.chm");
            Assert.Equal("The CHM file was written to " + dir + Path.DirectorySeparatorChar + "Export _me_.chm", status);
            string list = ChmList(chm);
            Assert.Contains("/i/main_info.htm", list);
            Assert.Contains("/root/One.htm", list);
            Assert.Contains("/root/" + Path.GetFileName(Bar.PathOf(folder)) + "/Two.htm", list);
            string summary = File.ReadAllText(Path.Combine(dir, "i", "main_info.htm"));
            Assert.Contains("Export &#60;me&#62;", summary);
            Assert.Contains("Folders: 1", summary);
            Assert.Contains("Pages: 2", summary);

            // A second export after another save must rewrite the summary, so the page count rises
            // from 2 to 3.
            bar.Show("Three", "3");
            bar.SavePage(archive);
            ExportChm(bar, archive);
            Assert.Contains("Pages: 3", File.ReadAllText(Path.Combine(dir, "i", "main_info.htm")));
        }
    }

    [Fact]
    public void RepairArchive_DropsNodesWithoutFiles_FindsNewPagesAndFolders_AsTheSettingsSay()
    {
        using (Bar bar = new Bar())
        {
            TreeNode archive = bar.NewArchive("Repair");
            bar.Show("Kept it", "k");
            bar.SavePage(archive);
            bar.Show("Lost", "l");
            File.Delete(Bar.PathOf(bar.SavePage(archive)));
            string root = Bar.PathOf(archive);
            // found.htm and the two directories exist on disk without nodes, while Lost has a node
            // but no file.
            File.WriteAllText(Path.Combine(root, "found.htm"), "<html><title>Found</title></html>");
            Directory.CreateDirectory(Path.Combine(root, "abcdefghijklm"));
            Directory.CreateDirectory(Path.Combine(root, "short"));

            List<string> first = null, second = null;
            // Each Repair opens a settings dialog, where the second check box is set, then a
            // result dialog whose counts are read. The two repairs differ only in that box.
            using (new Dialogs(
                f => { Dialogs.All<CheckBox>(f)[1].Checked = false; Dialogs.Ok(f); }, f => { first = Counts(f); Dialogs.Ok(f); },
                f => { Dialogs.All<CheckBox>(f)[1].Checked = true; Dialogs.Ok(f); }, f => { second = Counts(f); Dialogs.Ok(f); }))
            {
                new ArchiveRepairer().Repair(archive);
                new ArchiveRepairer().Repair(archive.Nodes[0]);
            }
            Assert.Equal(new[] { "1", "1", "0" }, first);
            Assert.Equal(new[] { "0", "0", "1" }, second);
            // After both repairs the lost page's node is gone, and a folder node and the Found
            // page have been added.
            Assert.Equal(new[] { "Kept it", "New Folder", "Found" }, new[] { archive.Nodes[0].Text, archive.Nodes[1].Text, archive.Nodes[2].Text });
            Assert.Equal("found.htm", XmlHelperClass.GetNodeFileName(archive.Nodes[2].Tag));
        }
    }

    static List<string> Counts(Form f)
    {
        List<Label> labels = Dialogs.All<Label>(f);
        // The counts sit in every other label, at indexes 1, 3 and 5.
        return new List<string> { labels[1].Text, labels[3].Text, labels[5].Text };
    }

    [Fact]
    public void TrialCheck_GuardedItemShowsTheTrialMessageAndDoesNothing()
    {
        using (Bar bar = new Bar())
        {
            TreeNode archive = bar.NewArchive("Trial");
            using (Dialogs d = new Dialogs(Dialogs.Ok))
            {
                // The handler is called directly with a menu item tagged with the archive. It must
                // show only the trial message and add no folder.
                Bar.Call(bar.Tree, "OnAddFolder_Click", new ToolStripMenuItem { Tag = archive }, System.EventArgs.Empty);
                Assert.Equal(new[] { "Web Page Archiver - Unregistered Version" }, d.Titles);
            }
            Assert.Empty(archive.Nodes);
        }
    }
}
