/*
 * Runs the package manager command line as a separate program in a root folder of its own, with
 * the package engine's dll, its config and another dll beside it, and checks exit codes, output
 * and files. Start also writes an empty Std profile, which every valid call names with
 * --profile=Std. WritePackage builds an unpacked package with one component that copies
 * data/readme.txt into a target folder under the run folder; the tests install it from an archive
 * or straight from its manifest, then uninstall it. Each ProgramRun is disposed at the end of its
 * test.
 */
using System;
using System.IO;
using Tests.Programs;
using Xunit;

namespace Tests.P033
{
    /// <summary>The package manager command line on a root folder of its own, with the package engine (084) there.</summary>
    public class PackageManagerCLITests
    {
        const string EXE = "033_PELTELORElreViaPackageManagerCLI.exe";
        const string ID = "{5E0C3A55-3B0A-4C4E-9E37-0D1C8B7E2A10}";

        static ProgramRun Start()
        {
            var run = new ProgramRun(EXE, "084_PELTELOR.dll", "084_PELTELOR.dll.config", "vbAccelerator.dll");
            // The profile file is created before any run, so --profile=Std names an existing
            // Profiles/Std.profile.
            Directory.CreateDirectory(Path.Combine(run.Root, "Profiles"));
            File.WriteAllText(Path.Combine(run.Root, "Profiles", "Std.profile"), "<Profile />");
            return run;
        }

        /// <summary>An extracted package with one component that copies a file into the target folder.</summary>
        static string WritePackage(ProgramRun run)
        {
            string dir = Path.Combine(run.Folder, "package");
            Directory.CreateDirectory(Path.Combine(dir, "data"));
            File.WriteAllText(Path.Combine(dir, "data", "readme.txt"), "hello");
            File.WriteAllText(Path.Combine(dir, "package.manifest"),
                "<Package><General><Id>" + ID + "</Id><Version>1.0.0.0</Version><Name>Test package</Name></General>" +
                "<Components><Component><General><Id>1</Id><Name>Files</Name></General><Items><File><TargetFolder>" +
                Path.Combine(run.Folder, "target") + "</TargetFolder><Path>data/readme.txt</Path></File></Items></Component></Components></Package>");
            return dir;
        }

        [Fact]
        public void InstallsAnArchivedPackageAndUninstallsIt()
        {
            using (ProgramRun run = Start())
            {
                string dir = WritePackage(run), archive = Path.Combine(run.Folder, "test.package");
                string installed = Path.Combine(run.Folder, "target", "data", "readme.txt");
                string progress = Path.Combine(run.Folder, "progress.txt");

                // --createPackageArchive takes the package folder and the archive path in one
                // value, separated by ';'; run.Output is passed as the assertion message, so a
                // failure shows the program's output.
                Assert.True(run.Run("--profile=Std", "--createPackageArchive=" + dir + ";" + archive) == 0, run.Output);
                Assert.True(run.Run("--profile=Std", "--install=" + archive, "--verbose", "--progressFile=" + progress) == 0, run.Output);
                Assert.Equal("hello", File.ReadAllText(installed));
                // The progress file receives an entry for the Files component while the install
                // runs.
                Assert.Contains("CFiles;0;2", File.ReadAllText(progress));

                // Repeating the install or the uninstall exits with 1 and says why, whereas the
                // command-line errors in the last test exit with 255.
                Assert.Equal(1, run.Run("--profile=Std", "--install=" + archive));
                Assert.Contains("already installed", run.Output);

                Assert.True(run.Run("--profile=Std", "--uninstall=" + ID + ";1.0.0.0") == 0, run.Output);
                Assert.False(File.Exists(installed));
                Assert.Equal(1, run.Run("--profile=Std", "--uninstall=" + ID + ";1.0.0.0"));
                Assert.Contains("not installed", run.Output);
            }
        }

        [Fact]
        public void UninstallsAllPackagesOfAnExtractedInstall()
        {
            using (ProgramRun run = Start())
            {
                string dir = WritePackage(run);
                // Installing from the manifest path with --components=1 selects the component
                // whose Id is 1.
                Assert.True(run.Run("--profile=Std", "--install=" + Path.Combine(dir, "package.manifest"), "--components=1") == 0, run.Output);
                Assert.True(File.Exists(Path.Combine(run.Folder, "target", "data", "readme.txt")));
                Assert.True(run.Run("--profile=Std", "--uninstallAll") == 0, run.Output);
                // --uninstallAll removes the whole target folder, not only the installed file.
                Assert.False(Directory.Exists(Path.Combine(run.Folder, "target")));
            }
        }

        [Fact]
        public void CommandLineErrorsEndWithTheUsage()
        {
            using (ProgramRun run = Start())
            {
                // Every malformed command line exits with 255: no profile, no action, --install
                // combined with --uninstallAll, an uninstall value without a version, the
                // components value "a;b", and --targetProfiles with --uninstallAll; the last
                // output ends with the usage.
                Assert.Equal(255, run.Run("--install=x"));
                Assert.Contains("--profile is required", run.Output);
                Assert.Equal(255, run.Run("--profile=Std"));
                Assert.Equal(255, run.Run("--profile=Std", "--install=x", "--uninstallAll"));
                Assert.Contains("--install cannot be combined", run.Output);
                Assert.Equal(255, run.Run("--profile=Std", "--uninstall=nothing"));
                Assert.Equal(255, run.Run("--profile=Std", "--install=x", "--components=a;b"));
                Assert.Equal(255, run.Run("--profile=Std", "--uninstallAll", "--targetProfiles=A"));
                Assert.Contains("Usage: PackageManagerCLI", run.Output);
            }
        }
    }
}
