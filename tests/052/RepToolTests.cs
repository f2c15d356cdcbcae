/*
 * Runs the repository command-line tool as a separate process under mono against a temporary
 * folder and checks exit codes, printed messages and files left on disk. Each test instance
 * creates its own folder in the constructor and deletes it in Dispose. Run points the tool's root
 * and data-home variables at that folder and collects both output streams. Describe writes minimal
 * device description files, and Installed checks where an installed device lands. Tests cover
 * devices, argument errors, library repositories, compiled libraries and visual elements;
 * repositories created in a test are removed in finally blocks, because the tool keeps them
 * between its starts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.P052
{
    /// <summary>
    /// Runs the program as its start does (mono 052_3SElreViaRepTool.exe --profile=P --ACTION ...)
    /// in a temporary installation that ELREVIA_ROOT points the component manager at.
    /// </summary>
    public class RepToolTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder, named
        /// from a GUID in the "N" format, which has no hyphens.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "reptool-" + Guid.NewGuid().ToString("N"));

        public RepToolTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            // The recursive delete also removes everything the tool wrote under the folder.
            Directory.Delete(_root, true);
        }

        int Run(out string stOutput, params string[] args)
        {
            // The assembly path is always quoted, and so is every argument that contains a space;
            // for example, the "name, version (company)" library argument at 327 reaches the tool
            // as one argument.
            var info = new ProcessStartInfo("mono", "\"" + typeof(PELTELOR.ElreVia.RepTool.MainClass).Assembly.Location + "\" " + string.Join(" ", args.Select(a => a.Contains(" ") ? "\"" + a + "\"" : a)))
            {
                // Relative paths such as "sub" or "libs" resolve against this folder.
                WorkingDirectory = _root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["ELREVIA_ROOT"] = _root;
            // Data home also points at the folder, so options the tool stores go into the test
            // folder.
            info.EnvironmentVariables["XDG_DATA_HOME"] = _root; // the user's options of this run only
            info.EnvironmentVariables.Remove("DISPLAY"); // a command-line program, run without a display
            using (Process process = Process.Start(info))
            {
                // Error output is read asynchronously while standard output is read to the end;
                // reading both synchronously can deadlock if the tool fills the other pipe.
                var error = process.StandardError.ReadToEndAsync();
                // Standard output comes first and error output after it, so a message checked with
                // Contains may come from either stream.
                stOutput = process.StandardOutput.ReadToEnd() + error.Result;
                // The process must have exited before ExitCode can be read.
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        string Describe(string stFile, string stId)
        {
            string stPath = Path.Combine(_root, stFile);
            Directory.CreateDirectory(Path.GetDirectoryName(stPath));
            File.WriteAllText(stPath, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>" + stId + "</Id><Version>1.0.0.0</Version></DeviceIdentification>" +
                "<DeviceInfo><Name name='local:Name'>" + stId + "</Name></DeviceInfo></Device></DeviceDescription>");
            // The path is returned as given, relative to the folder, which is also the tool's
            // working directory.
            return stFile;
        }

        bool Installed(string stId)
        {
            return File.Exists(Path.Combine(_root, "Devices", "4096", stId, "1.0.0.0", "device.xml"));
        }

        [Fact]
        public void DevicesAreInstalledImportedFoundInFoldersAndUninstalled()
        {
            string stOutput;
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--installDevice", Describe("a.devdesc.xml", "A")));
            Assert.Contains("Device installed: a.devdesc.xml", stOutput);
            Describe(Path.Combine("sub", "deep", "b.devdesc.xml"), "B");
            Describe(Path.Combine("sub", "c.xml"), "C");
            // The recursive install takes b.devdesc.xml two folders down but skips c.xml, as the
            // check on the next line shows.
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--installDevicesRecurs", "sub"));
            Assert.True(Installed("A") && Installed("B") && !Installed("C"));
            // c.xml gets installed only when imported through the converter given by its GUID.
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--importDevice", "--converter={C633F245-876F-45E8-AAB4-3FBD994C08B8}", Path.Combine("sub", "c.xml")));
            Assert.True(Installed("C"));
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--uninstallDevice", "4096", "A", "1.0.0.0"));
            Assert.False(Installed("A"));
            Assert.True(Installed("B"));
            // Uninstalling a device that is already gone fails with exit code 1.
            Assert.Equal(1, Run(out stOutput, "--profile=Test", "--uninstallDevice", "4096", "A", "1.0.0.0"));
            Assert.Contains("Could not uninstall device A", stOutput);

            // The reduced list keeps the newest version of each device.
            File.WriteAllLines(Path.Combine(_root, "devices.txt"), new[] { "; list", "Vendor/Drive/1.2.0.0", "Vendor/Drive/1.10.0.0", "Vendor/IO/2.0.0.0" });
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--calculateReducedListOfDevices", "devices.txt", "reduced.txt"));
            Assert.Equal(new[] { "Vendor/Drive/1.10.0.0", "Vendor/IO/2.0.0.0" }, File.ReadAllLines(Path.Combine(_root, "reduced.txt")));
        }

        [Fact]
        public void WrongCommandLinesEndWithExitCodeOne()
        {
            string stOutput;
            // No --profile option is given.
            Assert.Equal(1, Run(out stOutput, "--installDevice", "x.devdesc.xml"));
            Assert.Contains("No profile name specified.", stOutput);
            // Two actions are given, which is refused before the missing file is noticed.
            Assert.Equal(1, Run(out stOutput, "--profile=Test", "--installDevice", "--uninstallDevice"));
            Assert.Contains("More than one action specified.", stOutput);
            Assert.Equal(1, Run(out stOutput, "--profile=Test", "--importDevice", "x.xml"));
            Assert.Contains("--importDevice requires option --converter", stOutput);
            // This GUID names no converter, so creating one fails.
            Assert.Equal(1, Run(out stOutput, "--profile=Test", "--importDevice", "--converter={00000000-0000-0000-0000-000000000001}", "x.xml"));
            Assert.Contains("Could not create the device description converter", stOutput);
            // This call fails with exit code 1; no message is checked.
            Assert.Equal(1, Run(out stOutput, "--profile=Test", "--uninstallDevice", "type", "A", "1"));
            Assert.Equal(1, Run(out stOutput, "--profile=Test", "--installDevice", "missing.devdesc.xml"));
            Assert.Contains("Could not import device missing.devdesc.xml", stOutput);
        }

        [Fact]
        public void LibrariesAreInstalledIntoACreatedRepositoryListedAndUninstalled()
        {
            // The repositories are the user's options, kept between the program's starts.
            string stOutput, stLibrary = Path.Combine(_root, "Repo", "Acme", "Util", "1.0.0.0", "Util.library");
            // The library file is written into the folder, so the relative "Util.library" below
            // resolves.
            Tests.P072.Libraries.Make(_root, "Util.library", "Util", "1.0.0.0", "Acme");
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--createLibRepos", Path.Combine(_root, "Repo"), "Mine052"));
            // The try makes sure the repository is removed even when an assert fails, since
            // repositories outlive the process.
            try
            {
                Assert.Equal(0, Run(out stOutput, "--profile=Test", "--installLib", "--repos=Mine052", "Util.library"));
                // Output is the assert's message, so a failure shows what the tool printed.
                Assert.True(File.Exists(stLibrary), stOutput);
                Assert.Equal(0, Run(out stOutput, "--profile=Test", "--dumpLibsAsCSV", "Mine052", "libs.csv"));
                // The CSV writes name, version and company as quoted fields separated by
                // semicolons.
                Assert.Contains("\"Util\";\"1.0.0.0\";\"Acme\"", File.ReadAllText(Path.Combine(_root, "libs.csv")));
                // An installed library is named as "name, version (company)".
                Assert.Equal(0, Run(out stOutput, "--profile=Test", "--uninstallLib", "--repos=Mine052", "Util, 1.0.0.0 (Acme)"));
                Assert.False(File.Exists(stLibrary));
                Assert.Equal(1, Run(out stOutput, "--profile=Test", "--uninstallLib", "--repos=Mine052", "Util, 1.0.0.0 (Acme)"));
                Assert.Contains("The specified library does not exist.", stOutput);
            }
            finally
            {
                Run(out stOutput, "--profile=Test", "--removeLibRepos", "Mine052");
            }
            // Once the repository is removed, installing into it fails.
            Assert.Equal(1, Run(out stOutput, "--profile=Test", "--installLib", "--repos=Mine052", "Util.library"));
        }

        [Fact]
        public void ALibraryCompiledIsInstalledAsACompiledLibrary()
        {
            // An installed .compiled-library must hold the language model entry (else it is refused).
            string stOutput;
            Tests.P072.Libraries.Make(_root, "Util.library", "Util", "1.0.0.0", "Acme");
            // Compiling writes Util.compiled-library next to the source, which the install below
            // picks up.
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--compileLib", "Util.library"));
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--createLibRepos", Path.Combine(_root, "Repo"), "Mine052"));
            try
            {
                Assert.Equal(0, Run(out stOutput, "--profile=Test", "--installLib", "--repos=Mine052", "Util.compiled-library"));
                // Exactly one file in the version folder starts with the compiled library's name.
                Assert.Single(Directory.GetFiles(Path.Combine(_root, "Repo", "Acme", "Util", "1.0.0.0"), "Util.compiled-library*"));
            }
            finally
            {
                Run(out stOutput, "--profile=Test", "--removeLibRepos", "Mine052");
            }
        }

        [Fact]
        public void LibrariesThatCannotBeReadAreReportedAndTheRecursiveCompileFails()
        {
            string stOutput;
            Directory.CreateDirectory(Path.Combine(_root, "Profiles"));
            // A minimal profile file is written so the profile exists for this run.
            File.WriteAllText(Path.Combine(_root, "Profiles", "Test.profile"), "<Profile />");
            Directory.CreateDirectory(Path.Combine(_root, "libs", "sub"));
            File.WriteAllText(Path.Combine(_root, "libs", "Bad.library"), "no library");
            // Two unreadable libraries, one of them in a subfolder, are both reached by the
            // recursive actions.
            File.WriteAllText(Path.Combine(_root, "libs", "sub", "Bad.library"), "no library");
            // The recursive compile exits with 255 and prints no success line.
            Assert.Equal(255, Run(out stOutput, "--profile=Test", "--compileLibsRecurs", "libs"));
            Assert.DoesNotContain("compiled.", stOutput);
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--createLibRepos", Path.Combine(_root, "Repo"), "Mine052"));
            try
            {
                Assert.Equal(255, Run(out stOutput, "--profile=Test", "--installLib", "--repos=Mine052", Path.Combine("libs", "Bad.library")));
                Assert.Contains("Managed Library Load Exception", stOutput);
                // The recursive install exits with 0 yet reports both failures, counted as two
                // trimmed lines.
                Assert.Equal(0, Run(out stOutput, "--profile=Test", "--installLibsRecurs", "--repos=Mine052", "libs"));
                Assert.Equal(2, stOutput.Split('\n').Count(l => l.Trim() == "Managed Library Load Exception"));
            }
            finally
            {
                Run(out stOutput, "--profile=Test", "--removeLibRepos", "Mine052");
            }
        }

        [Fact]
        public void ElementsOfAnInstalledLibraryAreInstalledIntoAProfileOfACreatedVisualRepository()
        {
            // The element library, the converter device (115's code conversion builds its application on it) and the repositories.
            string stOutput, stLibrary = "Visu052, 3.5.0.0 (Acme)", stVisu = Path.Combine(_root, "Visu");
            // The project is saved and closed, so its file is complete before the tool process
            // reads it.
            PELTELOR.ElreVia.Core.IProject project = Tests.P115.ElementLibrary.Create(_root, stLibrary, new[] { Tests.P115.ElementLibrary.Interface, Tests.P115.ElementLibrary.Lamp });
            project.Save();
            project.Close();
            string stDevice = Tests.P028.Repository.Describe(_root, "converter.devdesc.xml", "0000 0004", "3.3.2.0", "Converter");
            // The converter device's type is rewritten from 4096 to 4097 before it is installed.
            File.WriteAllText(stDevice, File.ReadAllText(stDevice).Replace("<Type>4096<", "<Type>4097<"));
            // The folder is created before the visual repository is registered on it.
            Directory.CreateDirectory(stVisu);
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--installDevice", stDevice));
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--createLibRepos", Path.Combine(_root, "Repo"), "Mine052"));
            Assert.Equal(0, Run(out stOutput, "--profile=Test", "--createVisuElemRepos", "Visu052", stVisu));
            try
            {
                Assert.Equal(0, Run(out stOutput, "--profile=Test", "--installLib", "--repos=Mine052", project.Path));
                // Passes the repository name and the library identity twice, then the profile and
                // element names whose files are checked below.
                Assert.Equal(0, Run(out stOutput, "--profile=Test", "--installVisuElements", "Visu052", stLibrary, stLibrary, "Lamps", "VisuFbElemLamp"));
                Assert.True(File.Exists(Path.Combine(stVisu, "profiles", "Lamps", "VisuFbElemLamp", "description")), stOutput);
                Assert.True(File.Exists(Path.Combine(stVisu, "profiles", "Lamps", "VisualElements.dll")));
            }
            finally
            {
                Run(out stOutput, "--profile=Test", "--removeVisuElemRepos", "Visu052");
                Run(out stOutput, "--profile=Test", "--removeLibRepos", "Mine052");
            }
        }
    }
}
