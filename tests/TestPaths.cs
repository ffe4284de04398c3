/*
 * Path helpers shared by the tests, plus an assembly setting that runs tests one at a time, since
 * every bar shares HOME and the application's idle event.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestPaths
{
    /// <summary>The checkout's top folder, found above the test assembly.</summary>
    public static string Repo
    {
        get
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test assembly's folder to the first folder holding stubs.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }

    public static string NewTempDir()
    {
        // Each call creates a uniquely named folder under iecollector-tests in the temp folder.
        string dir = Path.Combine(Path.GetTempPath(), "iecollector-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }
}
