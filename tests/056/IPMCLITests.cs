/*
 * Tests the installation and profile manager command line through ProgramRun, each test on its own
 * root folder. WritePlugIn builds a sample plug-in with two help-topic classes. InstallPlugIn
 * installs it and returns its GUID in the hyphenated form used for folder names and profile
 * commands. CreateProfile writes an empty profile that the profile commands then edit. Every
 * command is checked by its exit code, 0 for success and 1 for refusal, and by text in its output.
 */
using System;
using System.IO;
using System.Xml;
using Tests.Programs;
using Xunit;

namespace Tests.P056
{
    /// <summary>The installation and profile manager run as its README says, on a root folder of its own.</summary>
    public class IPMCLITests
    {
        const string EXE = "056_PELTELOR.exe";
        const string PLUGIN = "Sample.plugin.dll";
        /// <summary>
        /// Fixed GUIDs let the types dump be queried for a known type and plug-in.
        /// </summary>
        static readonly Guid PLUGIN_GUID = new Guid("{0F1E2D3C-4B5A-4968-8776-A5B4C3D2E1F0}");
        static readonly Guid TYPE_GUID = new Guid("{E34814C3-777F-43DA-9828-BD1014776EB8}");

        /// <summary>A plug-in (version 1.2.0.0) with the classes Sample.Found and Sample.Missing and their help topics.</summary>
        static string WritePlugIn(ProgramRun run)
        {
            return PlugInBuilder.Write(Path.Combine(run.Folder, "build"), PLUGIN, PLUGIN_GUID, new Version(1, 2, 0, 0),
                Tuple.Create("Sample.Found", TYPE_GUID, new[] { "elrevia.chm::/found.htm" }),
                Tuple.Create("Sample.Missing", Guid.NewGuid(), new[] { "elrevia.chm::/missing.htm" }));
        }

        static string InstallPlugIn(ProgramRun run)
        {
            Assert.Equal(0, run.Run("--install=" + WritePlugIn(run)));
            // Guid.ToString() gives the lower-case hyphenated form without braces, which is the
            // name of the install folder.
            return PLUGIN_GUID.ToString();
        }

        static void CreateProfile(ProgramRun run, string name)
        {
            Directory.CreateDirectory(Path.Combine(run.Root, "Profiles"));
            // An empty Profile element is enough for the add and check commands to start from.
            File.WriteAllText(Path.Combine(run.Root, "Profiles", name + ".profile"), "<Profile />");
        }

        [Fact]
        public void InstallsListsAndUninstallsAPlugIn()
        {
            using (var run = new ProgramRun(EXE))
            {
                string guid = InstallPlugIn(run);
                Assert.True(File.Exists(Path.Combine(run.Root, "PlugIns", guid, "1.2.0.0", PLUGIN)));

                string types = Path.Combine(run.Folder, "types.xml");
                Assert.Equal(0, run.Run("--dumptypesxml=" + types));
                var doc = new XmlDocument();
                doc.Load(types);
                // The XPath literal is TYPE_GUID in lower-case braced form, because the query
                // compares the element text exactly.
                XmlElement type = (XmlElement)doc.SelectSingleNode("/Types/Type[TypeGUID='{e34814c3-777f-43da-9828-bd1014776eb8}']");
                // The dump writes the plug-in GUID in braced form, so the plain string from
                // InstallPlugIn is converted before comparing.
                Assert.Equal(new Guid(guid).ToString("B"), type["PlugInGUID"].InnerText);
                Assert.StartsWith("Sample.plugin", type["PlugInTitle"].InnerText);

                // Installing the same built file again is refused with exit code 1.
                Assert.Equal(1, run.Run("--install=" + Path.Combine(run.Folder, "build", PLUGIN)));
                Assert.Contains("already installed", run.Output);
                // An assembly copied in by CopyOf is refused as a plug-in.
                Assert.Equal(1, run.Run("--install=" + run.CopyOf("083_PELTELORElreViaOptionStorage.dll")));
                Assert.Contains("The plug-in was not installed.", run.Output);

                // Uninstall takes GUID,version, and removing the only version also removes the
                // GUID folder. A GUID given without a version is rejected.
                Assert.Equal(0, run.Run("--uninstall=" + guid + ",1.2.0.0"));
                Assert.False(Directory.Exists(Path.Combine(run.Root, "PlugIns", guid)));
                Assert.Equal(1, run.Run("--uninstall=" + guid));
                Assert.Contains("Invalid plug-in name", run.Output);
            }
        }

        [Fact]
        public void ProfileCommandsAddCheckAndCleanUpPlugIns()
        {
            using (var run = new ProgramRun(EXE))
            {
                string guid = InstallPlugIn(run);
                CreateProfile(run, "Std");
                // No installed plug-in has this GUID, so a profile that requires it fails its
                // checks.
                const string missing = "{11111111-2222-3333-4444-555555555555}";

                Assert.Equal(0, run.Run("--addplugin=Std;" + guid + ";1.2.0.0"));
                Assert.Equal(0, run.Run("--checkprofile=Std"));
                Assert.Equal(0, run.Run("--addextension=Std;" + missing + ";1.0"));
                Assert.Equal(1, run.Run("--checkprofile=Std"));
                Assert.Contains("MISSING " + missing + " [1.0]", run.Output);
                Assert.Equal(1, run.Run("--checkprofile2=Std"));
                Assert.Contains("required by profile, but not installed", run.Output);

                // Cleaning up drops the missing extension from the profile. The check then passes
                // and lists the installed plug-in as OK.
                Assert.Equal(0, run.Run("--cleanupprofile=Std"));
                Assert.Equal(0, run.Run("--checkprofile=Std"));
                Assert.Contains("OK      Sample.plugin", run.Output);

                Assert.Equal(0, run.Run("--removeplugin=Std;" + guid));
                Assert.DoesNotContain(guid, File.ReadAllText(Path.Combine(run.Root, "Profiles", "Std.profile")));
                // Only Std.profile exists, so adding to Other fails.
                Assert.Equal(1, run.Run("--addplugin=Other;" + guid + ";1.2.0.0"));
            }
        }

        [Fact]
        public void ListsThePreliminaryTypesOfWhatTheProfilesPlugInsReference()
        {
            using (var run = new ProgramRun(EXE))
            {
                string guid = InstallPlugIn(run);
                CreateProfile(run, "Std");
                Assert.Equal(0, run.Run("--addplugin=Std;" + guid + ";1.2.0.0"));
                string file = Path.Combine(run.Folder, "prelim.txt");
                Assert.Equal(0, run.Run("--dumpprelim=" + file));
                // The dump must report some interfaces, and the written file must include the
                // engine interface's type name.
                Assert.DoesNotContain(" 0 interfaces total", run.Output);
                Assert.Contains("PELTELOR.ElreVia.Core.IEngine", File.ReadAllText(file));
            }
        }

        [Fact]
        public void ResolvesTheReferencesOfAPlugIn()
        {
            using (var run = new ProgramRun(EXE))
            {
                Assert.Equal(0, run.Run("--resolvegacreferences=" + run.CopyOf("083_PELTELORElreViaOptionStorage.dll")));
                Assert.Contains("Main Plugin: 1", run.Output);
                // Platform resolves to the copy in the root folder, and no reference fails.
                Assert.Contains("Platform, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null: " + Path.Combine(run.Root, "Platform.dll"), run.Output);
                Assert.Contains("Failed: 0", run.Output);
            }
        }

        [Fact]
        public void AReferenceThatIsMissingIsCountedAndListedAsFailed()
        {
            using (var run = new ProgramRun(EXE))
            {
                // 062 needs 009_CodeBase, which is neither beside it nor in the root folder.
                Assert.Equal(0, run.Run("--resolvegacreferences=" + run.CopyOf("062_Iec104Common.dll")));
                Assert.Contains("Failed: 1", run.Output);
                Assert.Contains("009_CodeBase, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null: not found", run.Output);
            }
        }

        [Fact]
        public void SetsTheStartupCulture()
        {
            using (var run = new ProgramRun(EXE))
            {
                // The culture name is stored as plain text under Settings. The word default stores
                // an empty string, and an unknown name exits with 1.
                Assert.Equal(0, run.Run("--setstartupculture=de-DE"));
                Assert.Equal("de-DE", File.ReadAllText(Path.Combine(run.Root, "Settings", "StartupCulture.txt")));
                Assert.Equal(0, run.Run("--setstartupculture=default"));
                Assert.Equal("", File.ReadAllText(Path.Combine(run.Root, "Settings", "StartupCulture.txt")));
                Assert.Equal(1, run.Run("--setstartupculture=no-such-culture-x"));
            }
        }

        [Fact]
        public void CommandLineErrorsAreReported()
        {
            using (var run = new ProgramRun(EXE))
            {
                // Each of these exits with 1: no arguments, two actions, an unknown option,
                // --gacsearchpath outside its command, and --checkolh without --culture.
                Assert.Equal(1, run.Run());
                Assert.Contains("Usage: IPMCLI", run.Output);
                Assert.Equal(1, run.Run("--checkprofile=A", "--addplugin=B"));
                Assert.Contains("Only one action", run.Output);
                Assert.Equal(1, run.Run("--nosuchoption=1"));
                Assert.Contains("Unrecognized option '--nosuchoption'", run.Output);
                Assert.Equal(1, run.Run("--checkprofile=A", "--gacsearchpath=x"));
                Assert.Contains("--gacsearchpath is only valid", run.Output);
                Assert.Equal(1, run.Run("--checkolh=A"));
                Assert.Contains("--checkolh requires --culture", run.Output);
            }
        }
    
        /// <summary>A compiled help file holding the files named: one directory chunk listing them.</summary>
        static void WriteHelpFile(string path, params string[] files)
        {
            // The file is a 0x60-byte header, then a 0x54-byte directory header, then this one
            // chunk of 0x1000 bytes, so all entries must fit in the chunk.
            const int CHUNK = 0x1000;
            var chunk = new System.IO.MemoryStream();
            var entries = new System.IO.BinaryWriter(chunk);
            // The chunk starts with its signature and four 32-bit fields. The first of these
            // fields is a placeholder that is overwritten below.
            entries.Write(System.Text.Encoding.ASCII.GetBytes("PMGL"));
            entries.Write(0);
            entries.Write(0);
            entries.Write(-1);
            entries.Write(-1);
            foreach (string file in files)
            {
                // Each entry is a length byte, the UTF-8 name with a leading slash and three zero
                // bytes. The length is one byte, so names must stay under 256 bytes.
                byte[] name = System.Text.Encoding.UTF8.GetBytes("/" + file);
                entries.Write((byte)name.Length);
                entries.Write(name);
                entries.Write(new byte[] { 0, 0, 0 });
            }
            byte[] data = chunk.ToArray();
            // Array.Resize pads the chunk with zeros to its full size.
            Array.Resize(ref data, CHUNK);
            // Offset 4 gets the unused space. With found.htm and other.htm, the 20-byte start plus
            // two 14-byte entries is 48 bytes, so the value is 4096 - 48 = 4048.
            BitConverter.GetBytes(CHUNK - (int)chunk.Length).CopyTo(data, 4);
            using (var writer = new System.IO.BinaryWriter(File.Create(path)))
            {
                // Both headers stay zero-filled apart from their signatures and the few values set
                // here.
                var header = new byte[0x60];
                System.Text.Encoding.ASCII.GetBytes("ITSF").CopyTo(header, 0);
                BitConverter.GetBytes(0x60L).CopyTo(header, 0x48);
                writer.Write(header);
                var directory = new byte[0x54];
                System.Text.Encoding.ASCII.GetBytes("ITSP").CopyTo(directory, 0);
                BitConverter.GetBytes(0x54).CopyTo(directory, 0x08);
                BitConverter.GetBytes(CHUNK).CopyTo(directory, 0x10);
                BitConverter.GetBytes(1).CopyTo(directory, 0x2C);
                writer.Write(directory);
                writer.Write(data);
            }
        }

        [Fact]
        public void ChecksTheOnlineHelpTopicsOfAProfilesPlugIns()
        {
            using (var run = new ProgramRun(EXE))
            {
                string guid = InstallPlugIn(run);
                CreateProfile(run, "Std");
                Assert.Equal(0, run.Run("--addplugin=Std;" + guid + ";1.2.0.0"));
                Directory.CreateDirectory(Path.Combine(run.Root, "Online Help", "en"));
                // The help file lists found.htm but not missing.htm, so only Sample.Found has its
                // topic.
                WriteHelpFile(Path.Combine(run.Root, "Online Help", "en", "elrevia.chm"), "found.htm", "other.htm");

                // The command exits with 0 even though it reports a failed topic.
                Assert.Equal(0, run.Run("--checkolh=Std", "--culture=en"));

                Assert.Contains("Sample.Found" + Environment.NewLine + "   OK", run.Output);
                Assert.Contains("Sample.Missing" + Environment.NewLine + "   FAILED", run.Output);
                Assert.Contains("elrevia.chm::/missing.htm (urlmapping=False)", run.Output);
                Assert.Contains("1 error(s) in 1 plug-in(s)", run.Output);
            }
        }
    }
}
