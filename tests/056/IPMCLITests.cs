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
        const string PLUGIN = "083_PELTELORElreViaOptionStorage.dll";

        static string InstallPlugIn(ProgramRun run)
        {
            string plugIn = run.CopyOf(PLUGIN);
            Assert.Equal(0, run.Run("--install=" + plugIn));
            string guidFolder = Assert.Single(Directory.GetDirectories(Path.Combine(run.Root, "PlugIns")));
            return Path.GetFileName(guidFolder);
        }

        static void CreateProfile(ProgramRun run, string name)
        {
            Directory.CreateDirectory(Path.Combine(run.Root, "Profiles"));
            File.WriteAllText(Path.Combine(run.Root, "Profiles", name + ".profile"), "<Profile />");
        }

        [Fact]
        public void InstallsListsAndUninstallsAPlugIn()
        {
            using (var run = new ProgramRun(EXE))
            {
                string guid = InstallPlugIn(run);
                Assert.True(File.Exists(Path.Combine(run.Root, "PlugIns", guid, "0.0.0.0", PLUGIN)));

                string types = Path.Combine(run.Folder, "types.xml");
                Assert.Equal(0, run.Run("--dumptypesxml=" + types));
                var doc = new XmlDocument();
                doc.Load(types);
                XmlElement type = (XmlElement)doc.SelectSingleNode("/Types/Type[TypeGUID='{e34814c3-777f-43da-9828-bd1014776eb8}']");
                Assert.Equal(new Guid(guid).ToString("B"), type["PlugInGUID"].InnerText);
                Assert.Equal("083_PELTELORElreViaOptionStorage", type["PlugInTitle"].InnerText);

                Assert.Equal(1, run.Run("--install=" + Path.Combine(run.Folder, PLUGIN)));
                Assert.Contains("already installed", run.Output);

                Assert.Equal(0, run.Run("--uninstall=" + guid + ",0.0.0.0"));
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
                const string missing = "{11111111-2222-3333-4444-555555555555}";

                Assert.Equal(0, run.Run("--addplugin=Std;" + guid + ";0.0.0.0"));
                Assert.Equal(0, run.Run("--checkprofile=Std"));
                Assert.Equal(0, run.Run("--addextension=Std;" + missing + ";1.0"));
                Assert.Equal(1, run.Run("--checkprofile=Std"));
                Assert.Contains("MISSING " + missing + " [1.0]", run.Output);
                Assert.Equal(1, run.Run("--checkprofile2=Std"));
                Assert.Contains("required by profile, but not installed", run.Output);

                Assert.Equal(0, run.Run("--cleanupprofile=Std"));
                Assert.Equal(0, run.Run("--checkprofile=Std"));
                Assert.Contains("OK      083_PELTELORElreViaOptionStorage [0.0.0.0]", run.Output);

                Assert.Equal(0, run.Run("--removeplugin=Std;" + guid));
                Assert.DoesNotContain(guid, File.ReadAllText(Path.Combine(run.Root, "Profiles", "Std.profile")));
                Assert.Equal(1, run.Run("--addplugin=Other;" + guid + ";0.0.0.0"));
            }
        }

        [Fact]
        public void ResolvesTheReferencesOfAPlugIn()
        {
            using (var run = new ProgramRun(EXE))
            {
                Assert.Equal(0, run.Run("--resolvegacreferences=" + run.CopyOf(PLUGIN)));
                Assert.Contains("Main Plugin: 1", run.Output);
                Assert.Contains("Platform, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null: " + Path.Combine(run.Root, "Platform.dll"), run.Output);
                Assert.Contains("Failed: 0", run.Output);
            }
        }

        [Fact]
        public void SetsTheStartupCulture()
        {
            using (var run = new ProgramRun(EXE))
            {
                Assert.Equal(0, run.Run("--setstartupculture=de-DE"));
                Assert.Equal("de-DE", File.ReadAllText(Path.Combine(run.Root, "StartupCulture.txt")));
                Assert.Equal(0, run.Run("--setstartupculture=default"));
                Assert.Equal("", File.ReadAllText(Path.Combine(run.Root, "StartupCulture.txt")));
                Assert.Equal(1, run.Run("--setstartupculture=no-such-culture-x"));
            }
        }

        [Fact]
        public void CommandLineErrorsAreReported()
        {
            using (var run = new ProgramRun(EXE))
            {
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
    }
}
