using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ScriptDriverProjects;
using Xunit;

namespace Tests.P097
{
    /// <summary>What the script driver gives scripts about projects.</summary>
    [Collection("Projects of the engine")]
    public class ScriptDriverProjectsTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "097-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;

        public ScriptDriverProjectsTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void TheArchiveCategoriesAreThoseOfThePlugInsByGuidAndName()
        {
            ScriptProjectArchiveCategories categories = ScriptProjectArchiveCategories.Instance;
            Assert.Equal(new Guid("{E179EBB1-79B1-40b1-8583-9F7105500317}"), categories.libraries.guid);
            Assert.Same(categories.libraries, categories[categories.libraries.name]);
            Assert.Contains(categories.libraries, categories.all);
            Assert.True(categories.IsReadOnly);
            Assert.Throws<NotSupportedException>(() => categories.Add(categories.libraries));
            Assert.Equal("Devices", categories.devices.name);
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => categories.images);
        }

        [Fact]
        public void TheItemsOfTheChosenCategoriesAndNoneForNoCategories()
        {
            ScriptProjectArchiveCategories categories = ScriptProjectArchiveCategories.Instance;
            Assert.Empty(ScriptProjectArchiveCategories.CreateArchiveItems(_project.Handle, categories.none));
            Assert.Empty(ScriptProjectArchiveCategories.CreateArchiveItems(_project.Handle, null));
            var libraries = (ScriptProjectArchiveCategory)categories.libraries;
            Assert.All(ScriptProjectArchiveCategories.CreateArchiveItems(_project.Handle, new[] { libraries }), i => Assert.Same(libraries.RawCategory, i.Category));
        }

        [Fact]
        public void AComparisonNeedsTheProjectCompareService()
        {
            var project = new Project();
            var e = Assert.Throws<NotImplementedException>(() => new ScriptComparisonResult(project, project, new ComparisonFlags()));
            Assert.Equal("Project Diff Service Not Present", e.Message);
        }
    

        /// <summary>A project as scripts are handed it.</summary>
        class Project : PELTELOR.ElreVia.ScriptEngine.IExtendedObject<PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptProject>
        {
            public PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptProject BaseObject
            {
                get { return null; }
            }
        }
    }
}
