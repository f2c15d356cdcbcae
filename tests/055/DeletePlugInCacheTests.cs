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
                string[] caches = Directory.GetFiles(ipm.Home, "*.cache", SearchOption.AllDirectories);
                Assert.Single(caches);
                string old = Path.Combine(ipm.Root, "PlugIns", "plugin.cache");
                Directory.CreateDirectory(Path.GetDirectoryName(old));
                File.WriteAllText(old, "");

                // 055 run as the same user (same local application data) on that root folder.
                Directory.Delete(run.Home);
                Directory.Move(ipm.Home, run.Home);
                Assert.Equal(0, run.Run(ipm.Root));

                Assert.Empty(Directory.GetFiles(run.Home, "*.cache", SearchOption.AllDirectories));
                Assert.False(File.Exists(old));
                Assert.Equal(0, run.Run(ipm.Root));
                Assert.Contains("Does not exist.", run.Output);
            }
        }

        [Fact]
        public void AMissingRootFolderOrArgumentIsRefused()
        {
            using (var run = new ProgramRun(EXE))
            {
                Assert.Equal(1, run.Run(Path.Combine(run.Folder, "nothing")));
                Assert.Contains("does not exist", run.Output);
                Assert.Equal(1, run.Run());
                Assert.Contains("USAGE", run.Output);
            }
        }
    }
}
