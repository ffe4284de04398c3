/*
 * Tests that DiffTaskHelperClass.CompileCHM runs a compiler command line and raises
 * OnProcessElement as it goes. A second test checks that the event provider stops forwarding once
 * disposed.
 */
using System.Collections.Generic;
using System.IO;
using DiffHelperLib;
using Xunit;

public class DiffTaskHelperTests
{
    [Fact]
    public void CompileCHM_RaisesOnProcessElementPerFileAndLeavesTheChm()
    {
        string dir = TestPaths.NewTempDir();
        File.WriteAllText(Path.Combine(dir, "a.htm"), "<html><head><title>A</title></head><body>a</body></html>");
        File.WriteAllText(Path.Combine(dir, "b.htm"), "<html><head><title>B</title></head><body>b</body></html>");
        string project = Path.Combine(dir, "two.hhp");
        // The project lists two files, so two events, numbered 1 and 2, are expected.
        File.WriteAllText(project, "[OPTIONS]\r\nCompiled file=two.chm\r\nDefault topic=a.htm\r\nTitle=Two\r\n\r\n[FILES]\r\na.htm\r\nb.htm\r\n");
        string hhw = Path.Combine(TestPaths.Repo, "stubs", "HTMLHelpWorkshop");

        List<int> seen = new List<int>();
        DiffTaskHelperClass helper = new DiffTaskHelperClass();
        helper.OnProcessElement += delegate(int currentElem) { seen.Add(currentElem); };
        // The command is the quoted compiler path followed by the quoted project. The second
        // argument is the number of files.
        helper.CompileCHM("\"" + hhw + "\\hhc.exe\" \"" + project + "\"", 2);

        Assert.Equal(new[] { 1, 2 }, seen);
        Assert.True(File.Exists(Path.Combine(dir, "two.chm")));
    }

    [Fact]
    public void EventProvider_Dispose_DisconnectsItsHandlers()
    {
        DiffTaskHelperClass helper = new DiffTaskHelperClass();
        // The provider type is looked up by name and created by reflection, with the helper as its
        // only constructor argument.
        object provider = System.Activator.CreateInstance(typeof(_IDiffTaskHelperEvents_Event).Assembly.GetType("DiffHelperLib._IDiffTaskHelperEvents_EventProvider"),
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, new object[] { helper }, null);
        int seen = 0;
        ((_IDiffTaskHelperEvents_Event)provider).OnProcessElement += delegate { seen++; };
        // The echoed line has the form of one per-file compiler line, so a connected call raises
        // one event. The call after Dispose must not add another.
        helper.CompileCHM("echo Note: Scanning file a.htm.", 1);
        ((System.IDisposable)provider).Dispose();
        helper.CompileCHM("echo Note: Scanning file a.htm.", 1);
        Assert.Equal(1, seen);
    }
}
