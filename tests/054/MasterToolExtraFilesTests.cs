/*
 * Tests the extra file a crash report receives, built from a plug-in cache over a temporary root
 * folder. The constructor writes one dynamic assembly into the PlugIns/<guid>/<version> layout,
 * with a plug-in GUID, a title and a version. It then points a new ComponentManager5 at that root
 * with profile name Test and builds its cache. VersionsFile asks MasterToolExtraFiles for its
 * files and expects only Versions.txt. It reads that file, deletes it and returns the lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using PELTELOR.ElreVia.Core.Components;
using Utility;
using Xunit;

namespace Tests.P054
{
    /// <summary>The versions file that the crash report gets: one line per installed plug-in.</summary>
    public class MasterToolExtraFilesTests : IDisposable
    {
        readonly string _root = Path.Combine(Path.GetTempPath(), "054-" + Guid.NewGuid().ToString("N"));
        readonly ComponentManager5 _componentManager;

        public MasterToolExtraFilesTests()
        {
            Assert.NotNull(ComponentManager.Singleton);
            Guid guid = Guid.NewGuid();
            string stFolder = Path.Combine(_root, "PlugIns", guid.ToString(), "1.2.3.4");
            Directory.CreateDirectory(stFolder);
            var name = new AssemblyName("Plug" + guid.ToString("N")) { Version = new Version(1, 2, 3, 4) };
            // Save access with a folder writes Plug.dll into the version folder instead of keeping
            // the assembly in memory only.
            AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, stFolder);
            builder.SetCustomAttribute(new CustomAttributeBuilder(typeof(PlugInGuidAttribute).GetConstructor(new[] { typeof(string) }), new object[] { guid.ToString() }));
            builder.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyTitleAttribute).GetConstructor(new[] { typeof(string) }), new object[] { "Protocols" }));
            builder.DefineDynamicModule(name.Name, "Plug.dll");
            builder.Save("Plug.dll");
            _componentManager = new ComponentManager5 { RootFolder = _root, ActiveProfileName = "Test" };
            _componentManager.InitializePlugInCache(null);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        class ProfileWithoutConstraints : IActiveProfile
        {
            public bool IsExtension(Guid pluginId) { return false; }
            public VersionConstraint GetVersionConstraint(Guid pluginId) { return null; }
        }

        string[] VersionsFile()
        {
            var files = new MasterToolExtraFiles { ComponentManager = _componentManager }.GetExtraFiles().ToList();
            Assert.Equal("Versions.txt", files.Single().Name);
            string[] lines = File.ReadAllLines(files[0].Path);
            File.Delete(files[0].Path);
            return lines;
        }

        [Fact]
        public void EachPlugInIsListedWithItsTitleAndVersionInAColumn()
        {
            string[] lines = VersionsFile();
            Assert.Contains(" Test Versions File ", lines);
            // Labels are padded with dots to one column. Startup Profile: is 16 characters, plus
            // one space and 23 dots. Protocols plus its space is 10 characters, plus 30 dots. Both
            // reach 40 characters before the value.
            Assert.Contains("Startup Profile:" + new string(' ', 1) + new string('.', 23) + " Test", lines);
            Assert.Contains("Protocols " + new string('.', 30) + " 1.2.3.4", lines);
        }

        [Fact]
        public void WithAProfileAPlugInWithoutVersionConstraintIsLeftOut()
        {
            // This profile names no extensions and returns no version constraint for any plug-in.
            _componentManager.ActiveProfile = new ProfileWithoutConstraints();
            Assert.DoesNotContain(VersionsFile(), line => line.Contains("1.2.3.4"));
        }
    }
}
