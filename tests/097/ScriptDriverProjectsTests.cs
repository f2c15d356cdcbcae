/*
 * Checks what scripts are given about projects: the shared set of archive categories, the archive
 * items built for chosen categories, and an object-by-object comparison of two projects. Each test
 * instance initializes the engine and creates a project in a temporary folder of its own. Dispose
 * closes that project and then deletes the folder with everything in it. The nested Project class
 * wraps an IProject as the script-side project that ScriptComparisonResult compares. Add fills
 * projects with text objects under guids chosen by the test, and the comparison results are looked
 * up by those guids.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ScriptDriverProjects;
using Xunit;

namespace Tests.P097
{
    /// <summary>What the script driver gives scripts about projects.</summary>
    [Collection("Projects of the engine")]
    public class ScriptDriverProjectsTests : IDisposable
    {
        /// <summary>
        /// A new GUID in the folder name, written as 32 hex digits without hyphens, gives every
        /// test instance a folder of its own.
        /// </summary>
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
            // The indexer by name must hand back the very object the libraries property returns,
            // not merely an equal one.
            Assert.Same(categories.libraries, categories[categories.libraries.name]);
            Assert.Contains(categories.libraries, categories.all);
            Assert.True(categories.IsReadOnly);
            Assert.Throws<NotSupportedException>(() => categories.Add(categories.libraries));
            Assert.Equal("Devices", categories.devices.name);
            // The test expects reading a category that is not there to throw KeyNotFoundException
            // rather than give null.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => categories.images);
        }

        [Fact]
        public void TheItemsOfTheChosenCategoriesAndNoneForNoCategories()
        {
            ScriptProjectArchiveCategories categories = ScriptProjectArchiveCategories.Instance;
            Assert.Empty(ScriptProjectArchiveCategories.CreateArchiveItems(_project.Handle, categories.none));
            // An empty selection of categories and a null one both give no items.
            Assert.Empty(ScriptProjectArchiveCategories.CreateArchiveItems(_project.Handle, null));
            var libraries = (ScriptProjectArchiveCategory)categories.libraries;
            // Assert.All also passes when no items come back; where there are some, each must
            // carry the raw category behind the script wrapper.
            Assert.All(ScriptProjectArchiveCategories.CreateArchiveItems(_project.Handle, new[] { libraries }), i => Assert.Same(libraries.RawCategory, i.Category));
        }

        [Fact]
        public void TwoProjectsAreComparedObjectByObject()
        {
            IProject right = SystemInstances.Engine.Projects.CreateProject(_folder, "Right.project", new Guid[0]);
            try
            {
                // Four cases: one object equal in both projects, one whose text differs, one only
                // in the left project and one only in the right.
                Guid same = Guid.NewGuid(), changed = Guid.NewGuid(), onlyLeft = Guid.NewGuid(), onlyRight = Guid.NewGuid();
                Add(_project, same, "Same", "a");
                Add(right, same, "Same", "a");
                Add(_project, changed, "Changed", "b");
                Add(right, changed, "Changed", "c");
                Add(_project, onlyLeft, "OnlyLeft", "d");
                Add(right, onlyRight, "OnlyRight", "e");
                Project left = new Project(_project), other = new Project(right);

                var result = new ScriptComparisonResult(left, other, ComparisonFlags.IgnoreWhitespace);
                // Four entries, one per guid found in either project: same, changed, onlyLeft and
                // onlyRight.
                Assert.Equal(4, result.Count);
                Assert.Equal(ObjectDifferences.Zero, result[new ScriptObject(left, same).Extender].differences);
                Assert.Equal(ObjectDifferences.DifferentContent, result[new ScriptObject(other, changed).Extender].differences);
                // An object found only in the left project counts as Added, while one found only
                // in the right is reported as Deleted, with its right_object set.
                Assert.Equal(ObjectDifferences.Added, result[new ScriptObject(left, onlyLeft).Extender].differences);
                Assert.Equal(new[] { onlyRight }, result.get_changed_objects(ObjectDifferences.Deleted).Select(c => c.right_object.BaseObject.guid));
                // Without a filter the three differing objects are returned and the unchanged one
                // is left out.
                Assert.Equal(3, result.get_changed_objects().Count());
            }
            finally
            {
                // The second project shares the test folder and is closed here even when an
                // assertion fails, since Dispose closes only _project before deleting the folder.
                right.Close();
            }
        }

        static void Add(IProject project, Guid guid, string stName, string stText)
        {
            // Guid.Empty is passed as the parent, and the caller's guid becomes the object's guid,
            // so one guid finds the matching object in both projects.
            SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, guid, new Tests.P090.TextObject { Text = stText }, stName, -1);
        }

        /// <summary>A project as scripts are handed it.</summary>
        class Project : PELTELOR.ElreVia.ScriptEngine.IExtendedObject<PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptProject>, PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptProject
        {
            readonly IProject _project;

            public Project(IProject project)
            {
                _project = project;
            }

            /// <summary>
            /// The wrapper is its own base object; path and handle read through to the wrapped
            /// IProject on each call.
            /// </summary>
            public PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptProject BaseObject
            {
                get { return this; }
            }

            public string path
            {
                get { return _project.Path; }
            }

            public int handle
            {
                get { return _project.Handle; }
            }
        }
    }
}
