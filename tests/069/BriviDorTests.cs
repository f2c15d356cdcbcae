/*
 * Runs the BriviDor command-line tool as a separate Mono process against a temporary installation
 * folder. The tests check its exit codes, its output and the files it leaves behind. Installation
 * owns that folder: it points the tool at it through ELREVIA_ROOT and starts it in Common, so
 * relative paths such as ../plugins.txt name files at the root. It also writes plug-in assemblies
 * for the tool to install and reads back the profiles it saves. Each test creates its own
 * Installation in a using block, so the folder is deleted even when an assertion fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using BriviDor.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;

namespace Tests.P069
{
    /// <summary>
    /// Runs the program as its start does (mono 069_BriviDor.exe COMMAND ...) in ROOT\Common of a
    /// temporary installation that ELREVIA_ROOT points the component manager at.
    /// </summary>
    public sealed class Installation : IDisposable
    {
        /// <summary>
        /// A new guid in the folder name keeps concurrent or repeated runs from sharing an
        /// installation.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "brividor-" + Guid.NewGuid().ToString("N"));

        public Installation()
        {
            // Common must exist before Run starts, because it is the process's working directory.
            Directory.CreateDirectory(Path.Combine(Root, "Common"));
        }

        /// <summary>
        /// This resolves a path relative to the installation root, for example
        /// "Profiles/Test.profile".
        /// </summary>
        public string this[string stRelative]
        {
            get { return Path.Combine(Root, stRelative); }
        }

        /// <summary>Runs the program without a display, as its commands that create no frame run.</summary>
        public bool WithoutDisplay;

        public int Run(out string stOutput, params string[] args)
        {
            // The tool's assembly is run through Mono. Each argument that contains a space is
            // wrapped in double quotes so it reaches the tool as a single argument.
            var info = new ProcessStartInfo("mono", "\"" + typeof(BriviDor.Program).Assembly.Location + "\" " + string.Join(" ", args.Select(a => a.Contains(" ") ? "\"" + a + "\"" : a)))
            {
                WorkingDirectory = this["Common"],
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // The environment variable directs the tool's component manager to this installation
            // rather than to any real one.
            info.EnvironmentVariables["ELREVIA_ROOT"] = Root;
            if (WithoutDisplay)
                info.EnvironmentVariables.Remove("DISPLAY");
            using (Process process = Process.Start(info))
            {
                // Standard error is read asynchronously while standard output is read to its end.
                // If both were read one after the other, a child blocked on a full error pipe
                // could wait forever. The output is stdout followed by stderr.
                var error = process.StandardError.ReadToEndAsync();
                stOutput = process.StandardOutput.ReadToEnd() + error.Result;
                // Both streams have already ended, and WaitForExit makes ExitCode available.
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public string Run(params string[] args)
        {
            string stOutput;
            int nExit = Run(out stOutput, args);
            // Use this overload when the command must succeed. On a nonzero exit, the whole output
            // becomes the assertion message.
            Assert.True(nExit == 0, stOutput);
            return stOutput;
        }

        public VersionConstraint Constraint(string stProfile, Guid plugIn)
        {
            // A profile NAME is read from Profiles/NAME.profile under the root. The result is null
            // when the plug-in has no constraint there, as the later tests expect.
            return Profile.FromFile(this[Path.Combine("Profiles", stProfile + ".profile")]).GetVersionConstraint(plugIn);
        }

        /// <summary>Writes a plug-in assembly (a plug-in guid unless null, a key attribute without a key) with this version.</summary>
        public string EmitPlugIn(string stFolder, string stFile, Guid? guid, Version version)
        {
            Directory.CreateDirectory(this[stFolder]);
            // A new guid appended to the file stem gives every emitted assembly its own name,
            // while the file on disk keeps the given name.
            var name = new AssemblyName(Path.GetFileNameWithoutExtension(stFile) + Guid.NewGuid().ToString("N")) { Version = version };
            // AssemblyBuilderAccess.Save with a directory lets Save write the assembly into
            // this[stFolder].
            AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, this[stFolder]);
            // With a null guid the assembly carries no plug-in guid attribute. The tests use this
            // to make installplugin fail.
            if (guid != null)
                builder.SetCustomAttribute(new CustomAttributeBuilder(typeof(PlugInGuidAttribute).GetConstructor(new[] { typeof(string) }), new object[] { guid.ToString() }));
            builder.SetCustomAttribute(new CustomAttributeBuilder(typeof(PlugInKeyAttribute).GetConstructor(new[] { typeof(string) }), new object[] { "" },
                new[] { typeof(PlugInKeyAttribute).GetProperty("Flags") }, new object[] { new string[0] }));
            // A single module whose file name is stFile makes the saved assembly exactly that
            // file.
            builder.DefineDynamicModule(name.Name, stFile);
            builder.Save(stFile);
            return this[Path.Combine(stFolder, stFile)];
        }

        public void Dispose()
        {
            // The deletion is recursive, taking with it the profiles, plug-ins, devices and menus
            // the tool wrote.
            Directory.Delete(Root, true);
        }
    }

    public class BriviDorTests
    {
        static readonly Guid PlugInA = new Guid("{6a1c4f2e-0b7d-4e55-9a61-3f0c2d8e7b10}");
        static readonly Guid PlugInB = new Guid("{6a1c4f2e-0b7d-4e55-9a61-3f0c2d8e7b11}");

        [Fact]
        public void HelpPrintsTheHeadFromTheAssemblyAttributesAndTheCommands()
        {
            using (var installation = new Installation())
            {
                string stOutput = installation.Run("help");
                // The help text starts with the tool name and a description line, and lists each
                // command with its options.
                Assert.StartsWith("BriviDor" + Environment.NewLine + "Command-line tool for an installation", stOutput);
                Assert.Contains("Copyright", stOutput);
                Assert.Contains("updateplugins -profile:NAME", stOutput);
            }
        }

        /// <summary>
        /// Usage errors exit with 1 and print a message naming the problem. Failures the tool does
        /// not anticipate, such as an unparseable guid, exit with 2 after "UNEXPECTED ERROR:".
        /// </summary>
        [Theory]
        [InlineData(1, "The command \"nope\" doesn't exist.", "nope")]
        [InlineData(1, "Too few arguments.")]
        [InlineData(1, "Missing option: guid", "addplugin", "-p:Test", "-v:1.0")]
        [InlineData(1, "Unexpected option(s): x, y and z.", "help", "-x", "-y", "/z:1")]
        [InlineData(1, "Wrong option format at argument 1: \"Test\"", "addplugin", "-p:Test", "Test")]
        [InlineData(1, "Must have -files or -directory options.", "updateplugins", "-p:Test", "-d:missing")]
        [InlineData(2, "UNEXPECTED ERROR:", "addmenu", "-first:{6a1c4f2e-0b7d-4e55-9a61-3f0c2d8e7b10}")]
        [InlineData(2, "UNEXPECTED ERROR:", "addplugin", "-p:Test", "-g:nothing", "-v:1.0")]
        public void AWrongCommandLineEndsWithItsExitCodeAndMessage(int nExit, string stMessage, params string[] args)
        {
            using (var installation = new Installation())
            {
                string stOutput;
                Assert.Equal(nExit, installation.Run(out stOutput, args));
                Assert.Contains(stMessage, stOutput);
                // No failing command line may create a Profiles folder.
                Assert.False(Directory.Exists(installation["Profiles"]));
            }
        }

        [Fact]
        public void CommandOptionsMatchNamesInAnyCaseTrimQuotesAndAreTakenOnce()
        {
            // Options start with '/' or '-', and a ':' separates the name from the value. Single
            // or double quotes around a value are removed, as with 'My Profile'.
            CommandLine commandLine = CommandLine.Parse(new[] { "AddPlugin", "/Profile:'My Profile'", "-G:\"x\"", "-separator" });
            Assert.Equal("AddPlugin", commandLine.Name);
            CommandOptions options = commandLine.GetOptions();
            // A long name and a short alias name the same option, and matching ignores case: "-G"
            // is found as "guid" or "g".
            Assert.Equal("My Profile", options.RetrieveOption("profile", "p"));
            Assert.Equal("x", options.TryRetrieveOption("guid", "g"));
            // Retrieving an option takes it away from the set, so asking a second time returns
            // null.
            Assert.Null(options.TryRetrieveOption("guid", "g"));
            // An option written without a value yields an empty string, not null.
            Assert.Equal("", options.TryRetrieveOption("SEPARATOR"));
            Assert.Equal(0, options.Count);
            // Each GetOptions call parses the options again. All three are there even though the
            // first set is now empty.
            Assert.Equal(3, commandLine.GetOptions().Count);
            // The same option given twice, even in a different case, is rejected with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => CommandOptions.Parse(new[] { "-p:a", "-P:b" }));
            // Command names match regardless of case.
            Assert.IsType<AddPluginCommand>(CommandFactory.Create("ADDPLUGIN"));
        }

        [Fact]
        public void AddPluginPinsTheVersionInANewOrExistingProfile()
        {
            using (var installation = new Installation())
            {
                Assert.Contains("Creating profile: Test", installation.Run("addplugin", "-p:Test", "-g:" + PlugInA, "-v:1.2.3.4"));
                // Running the command again with the same version, this time with the long option
                // names, neither recreates the profile nor prints a "Constraint:" line.
                string stOutput = installation.Run("addplugin", "-profile:Test", "-guid:" + PlugInA, "-version:1.2.3.4");
                Assert.DoesNotContain("Creating profile", stOutput);
                Assert.DoesNotContain("Constraint:", stOutput);
                // A second plug-in is added to the existing profile without disturbing the first
                // plug-in's pin.
                installation.Run("addplugin", "-p:Test", "-g:" + PlugInB, "-v:2.0");
                Assert.Equal(new ExactVersionConstraint(new Version(1, 2, 3, 4)), installation.Constraint("Test", PlugInA));
                Assert.Equal(new ExactVersionConstraint(new Version(2, 0)), installation.Constraint("Test", PlugInB));
            }
        }

        [Fact]
        public void AddPluginsPinsEachLineOfTheFileOrNoneWhenALineIsWrong()
        {
            using (var installation = new Installation())
            {
                // Each nonblank line holds one plug-in's options. The empty line is skipped, and
                // tabs and trailing spaces separate options like spaces do.
                File.WriteAllText(installation["plugins.txt"], "-guid:" + PlugInA + " -version:1.0\n\n\t-g:" + PlugInB + "\t-v:2.5 \n");
                // The file path is relative to the working folder Common, so ../plugins.txt is the
                // file at the root.
                installation.Run("addplugins", "-p:Test", "-f:../plugins.txt");
                Assert.Equal(new ExactVersionConstraint(new Version(2, 5)), installation.Constraint("Test", PlugInB));
                File.WriteAllText(installation["plugins.txt"], "-guid:" + PlugInA + " -version:3.0\n-g:" + PlugInB + "\n");
                string stOutput;
                // The second line lacks a version, so the whole file is refused with exit code 1.
                Assert.Equal(1, installation.Run(out stOutput, "addplugins", "-p:Test", "-f:../plugins.txt"));
                Assert.Contains("Missing option: version", stOutput);
                // A still stays at 1.0 rather than 3.0: no line of a refused file is applied.
                Assert.Equal(new ExactVersionConstraint(new Version(1, 0)), installation.Constraint("Test", PlugInA));
            }
        }

        [Fact]
        public void InstallPluginCopiesItIntoThePlugInsFolderListsItInTheCacheAndPinsIt()
        {
            using (var installation = new Installation())
            {
                string stPlugIn = installation.EmitPlugIn("build", "Install.plugin.dll", PlugInA, new Version(1, 4, 0, 0));
                Assert.Contains("Installation success.", installation.Run("installplugin", "-p:Test", "-f:" + stPlugIn));
                // An installed plug-in is copied to PlugIns/GUID/VERSION/FILE. The version comes
                // from the assembly, here 1.4.0.0.
                Assert.True(File.Exists(installation[Path.Combine("PlugIns", PlugInA.ToString(), "1.4.0.0", "Install.plugin.dll")]));
                // The plug-in cache file lists the plug-in's guid in braces format.
                Assert.Contains(PlugInA.ToString("B"), File.ReadAllText(ComponentManager.CalculatePlugInCacheFile(installation.Root, false)));
                Assert.Equal(new ExactVersionConstraint(new Version(1, 4, 0, 0)), installation.Constraint("Test", PlugInA));

                string stOutput;
                Assert.Equal(BriviDor.ExitCode.InstallPluginFail, installation.Run(out stOutput, "installplugin", "-p:Other", "-f:" + installation.EmitPlugIn("build", "NoGuid.plugin.dll", null, new Version(1, 0))));
                Assert.Contains("Installation failed.", stOutput);
                // A plug-in without a guid fails with the install-failure exit code and leaves no
                // Other profile behind.
                Assert.False(File.Exists(installation[Path.Combine("Profiles", "Other.profile")]));
            }
        }

        [Fact]
        public void UpdatePluginsCopiesNewerBuildsOfInstalledPlugInsOnlyAndDropsTheCache()
        {
            using (var installation = new Installation())
            {
                string stInstalled = installation.EmitPlugIn("build", "Upd.plugin.dll", PlugInA, new Version(1, 0));
                installation.Run("installplugin", "-p:Test", "-f:" + stInstalled);
                installation.EmitPlugIn("build", "New.plugin.dll", PlugInB, new Version(1, 0));
                File.WriteAllText(installation[Path.Combine("build", "Other.dll")], "not a plug-in");
                // The timestamp is moved so that the copy's matching timestamp at the check below
                // shows the build was copied over the installed plug-in.
                File.SetLastWriteTimeUtc(stInstalled, new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc));
                string stCache = ComponentManager.CalculatePlugInCacheFile(installation.Root, false);
                Assert.True(File.Exists(stCache));

                // The build folder holds the installed A, the uninstalled B and a file that is not
                // an assembly. Only A counts as a success, B counts as skipped, and nothing counts
                // as a failure.
                string stOutput = installation.Run("updateplugins", "-p:Test", "-directory:../build");
                Assert.Contains("New.plugin.dll [is not installed]", stOutput);
                Assert.Contains("Success=1, Skipped=1, Fails=0", stOutput);
                string stCopy = installation[Path.Combine("PlugIns", PlugInA.ToString(), "1.0.0.0", "Upd.plugin.dll")];
                Assert.Equal(File.GetLastWriteTimeUtc(stInstalled), File.GetLastWriteTimeUtc(stCopy));
                // After an update the plug-in cache file is gone.
                Assert.False(File.Exists(stCache));
                // Updating never pins a plug-in that is not installed.
                Assert.Null(installation.Constraint("Test", PlugInB));

                // The -f option takes files separated by ';'. Upd, already current, reports "is
                // updated" and counts as skipped, and the missing file counts as a failure.
                stOutput = installation.Run("updateplugins", "-p:Test", "-f:../build/Upd.plugin.dll;../build/Gone.plugin.dll");
                Assert.Contains("Upd.plugin.dll [is updated]", stOutput);
                Assert.Contains("Error: File doesn't exist 'Gone.plugin.dll'.", stOutput);
                Assert.Contains("Success=0, Skipped=1, Fails=1", stOutput);
            }
        }

        [Fact]
        public void ImportDevicesStoresEachDescriptionUnderItsIdentification()
        {
            using (var installation = new Installation())
            {
                // {0} fills in the device type and the last digit of the id in each description.
                const string stDescription = "<DeviceDescription xmlns='urn:dd'><Device><DeviceIdentification><Type>{0}</Type><Id>0000 000{0}</Id><Version>3.5.0.0</Version></DeviceIdentification><DeviceInfo><Name name='local:Name'>D{0}</Name></DeviceInfo></Device></DeviceDescription>";
                File.WriteAllText(installation["a.devdesc.xml"], string.Format(stDescription, 1));
                File.WriteAllText(installation["b.devdesc.xml"], string.Format(stDescription, 2));
                File.WriteAllText(installation["devices.txt"], "../a.devdesc.xml\n");
                // Descriptions are gathered from the list file given by -devdescfile and from the
                // ';'-separated -dd option. a.devdesc.xml appears in both.
                installation.Run("importdevices", "-devdescfile:../devices.txt", "-dd:../b.devdesc.xml;../a.devdesc.xml");
                // Each description is stored as Devices/TYPE/ID/VERSION/device.xml, taken from its
                // DeviceIdentification.
                Assert.True(File.Exists(installation[Path.Combine("Devices", "1", "0000 0001", "3.5.0.0", "device.xml")]));
                Assert.True(File.Exists(installation[Path.Combine("Devices", "2", "0000 0002", "3.5.0.0", "device.xml")]));
            }
        }

        [Fact]
        public void InstallLibrariesInstallsThemIntoTheFirstRepository()
        {
            using (var installation = new Installation())
            {
                // The repository folder exists before the command runs.
                Directory.CreateDirectory(installation["Managed Libraries"]);
                Tests.P072.Libraries.Make(installation.Root, "Util.library", "Util", "1.0.0.0", "Acme");
                // The output is read without a display, as the Installation summary describes for
                // commands that create no frame.
                installation.WithoutDisplay = true;
                string stOutput = installation.Run("installlibraries", "-p:Test", "-libraries:../Util.library");
                Assert.Contains("Installing ../Util.library", stOutput);
                // The library lands under the repository, in a folder named by the last argument
                // given to Make, then its name and its version.
                Assert.True(File.Exists(installation[Path.Combine("Managed Libraries", "Acme", "Util", "1.0.0.0", "Util.library")]));
            }
        }

        [Fact]
        public void ABatchRunsItsLinesUntilOneFailsAndPassesItsCodeOn()
        {
            using (var installation = new Installation())
            {
                string stNoPlugIn = installation.EmitPlugIn("build", "Batch.dll", null, new Version(1, 0));
                // A line beginning with // and the blank line are skipped. The third step installs
                // an assembly without a plug-in guid and fails.
                File.WriteAllText(installation["steps.txt"], string.Join("\n",
                    "// pins A",
                    "addplugin -p:Test -g:" + PlugInA + " -v:1.0",
                    "   ",
                    "installplugin -p:Test -f:\"" + stNoPlugIn + "\"",
                    "addplugin -p:Test -g:" + PlugInB + " -v:1.0"));
                string stOutput;
                // The batch stops at the failing line and exits with that line's own code, and the
                // output names the failing command.
                Assert.Equal(BriviDor.ExitCode.InstallPluginFail, installation.Run(out stOutput, "batch", "-p:Test", "-f:../steps.txt"));
                Assert.Contains("Batch: installplugin", stOutput);
                // Steps before the failure stay applied, and steps after it never run: A is pinned
                // and B is not.
                Assert.NotNull(installation.Constraint("Test", PlugInA));
                Assert.Null(installation.Constraint("Test", PlugInB));
            }
        }

        static readonly Guid CommandA = new Guid("{5b0e2c1d-8f3a-4d6e-b7c9-1a2b3c4d5e60}");
        static readonly Guid CommandB = new Guid("{5b0e2c1d-8f3a-4d6e-b7c9-1a2b3c4d5e61}");
        static readonly Guid CommandC = new Guid("{5b0e2c1d-8f3a-4d6e-b7c9-1a2b3c4d5e62}");

        [Fact]
        public void SaveMenuWritesTheFramesMenuConfiguration()
        {
            using (var installation = new Installation())
            {
                // The relative folder is resolved from the working folder, so the file is written
                // to Common/menus/frame.xml.
                installation.Run("savemenu", "-f:menus/frame.xml");
                var reader = new XmlArchiveReader();
                reader.Initialize(installation[Path.Combine("Common", "menus", "frame.xml")]);
                var saved = (IMenuConfiguration)reader.Load();
                // 074's message view category is a popup with its commands.
                Assert.NotNull(saved.FindCommandMenuItem(new Guid("{213CEE13-E457-468b-9313-4279FC8E7134}")).Parent);
            }
        }

        [Fact]
        public void SaveMenuWritesAFileNamedWithoutAFolderIntoTheWorkingFolder()
        {
            using (var installation = new Installation())
            {
                installation.Run("savemenu", "-f:frame.xml");
                Assert.True(File.Exists(installation[Path.Combine("Common", "frame.xml")]));
            }
        }

        [Fact]
        public void MenuCommandsInABatchEditTheLoadedMenuAndSaveIt()
        {
            using (var installation = new Installation())
            {
                // The Tools popup starts with A then B, and is saved with UTF-8 encoding to the
                // root for the batch to load.
                var menu = new MenuConfiguration();
                IPopupMenuItem tools = menu.CreatePopupMenuItem("&Tools");
                tools.Items.Add(menu.CreateCommandMenuItem(CommandA));
                tools.Items.Add(menu.CreateCommandMenuItem(CommandB));
                menu.Items.Add(tools);
                var writer = new XmlArchiveWriter();
                writer.Initialize(installation["menu.xml"], Encoding.UTF8);
                writer.Save(menu);
                // Tracing Tools: A, B; a separator after A gives A, sep, B; C placed first in B's
                // popup gives C, A, sep, B; removing B leaves C, A, sep.
                File.WriteAllText(installation["menu.txt"], string.Join("\n",
                    "loadmenu -file:../menu.xml",
                    "addmenu -separator -after:" + CommandA,
                    "addmenu -command:" + CommandC + " -first:" + CommandB,
                    "removemenu -c:" + CommandB,
                    "locatemenu -path:Tools -culture:de -text:\"Extras und Mehr\"",
                    "savemenu -file:out/menu.xml"));

                // The menu commands in one batch work on the menu the loadmenu line loaded, and
                // savemenu writes it out.
                installation.Run("batch", "-p:Test", "-f:../menu.txt");

                var reader = new XmlArchiveReader();
                reader.Initialize(installation[Path.Combine("Common", "out", "menu.xml")]);
                var saved = (IMenuConfiguration)reader.Load();
                IPopupMenuItem popup = saved.FindPopupMenuItem(null, new[] { "Tools" });
                // Items that are not command items map to Guid.Empty, so the separator sits at
                // index 2.
                Assert.Equal(new[] { CommandC, CommandA, Guid.Empty }, popup.Items.Select(i => i is ICommandMenuItem ? ((ICommandMenuItem)i).CommandGuid : Guid.Empty));
                Assert.IsType<SeparatorMenuItem>(popup.Items[2]);
                Assert.Same(popup, saved.FindCommandMenuItem(CommandA).Parent);
                // Asked for de-DE, the popup returns the text that locatemenu set for the culture
                // de.
                Assert.Equal("Extras und Mehr", popup.GetLocalizedText(new System.Globalization.CultureInfo("de-DE"), true));
                // The popup is found by its localized text under de, and the path matches even
                // though its case differs from the stored text.
                Assert.Same(popup, saved.FindPopupMenuItem(System.Globalization.CultureInfo.GetCultureInfo("de"), new[] { "extras UND mehr" }));
            }
        }
    }
}
