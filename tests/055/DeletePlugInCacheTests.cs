/*
 * Runs the plug-in cache deletion program on the root folder of an installation manager run, and
 * checks its exit codes and messages. The first test has the manager build its cache and also puts
 * an empty plugin.cache file under PlugIns. It expects one run to remove both files, and a second
 * run to succeed while reporting there is nothing there.
 */
using System.IO;
using Tests.Programs;
using Xunit;

namespace Tests.P055
{
    public class DeletePlugInCacheTests
    {
        const string EXE = "055_PELTELORElreViaDeletePlugInCache.exe";

        [Fact]
        public void DeletesThePlugInCacheOfTheRootFolder()
        {
            using (var ipm = new ProgramRun("056_PELTELOR.exe"))
            using (var run = new ProgramRun(EXE))
            {
                // The installation manager builds the cache of its root folder.
                Assert.Equal(1, ipm.Run("--checkprofile=None"));
                // The installation manager exits with 1 here, yet it still leaves this cache file
                // behind.
                string cache = Path.Combine(ipm.Root, "Settings", "PlugInCache.xml");
                Assert.True(File.Exists(cache));
                string old = Path.Combine(ipm.Root, "PlugIns", "plugin.cache");
                Directory.CreateDirectory(Path.GetDirectoryName(old));
                File.WriteAllText(old, "");

                Assert.Equal(0, run.Run(ipm.Root));

                Assert.False(File.Exists(cache));
                Assert.False(File.Exists(old));
                // Running again on the cleaned root still exits with 0.
                Assert.Equal(0, run.Run(ipm.Root));
                Assert.Contains("Does not exist.", run.Output);
            }
        }

        [Fact]
        public void AMissingRootFolderOrArgumentIsRefused()
        {
            using (var run = new ProgramRun(EXE))
            {
                // A root that does not exist and no argument at all both exit with 1, each with
                // its own message.
                Assert.Equal(1, run.Run(Path.Combine(run.Folder, "nothing")));
                Assert.Contains("does not exist", run.Output);
                Assert.Equal(1, run.Run());
                Assert.Contains("USAGE", run.Output);
            }
        }
    }
}
