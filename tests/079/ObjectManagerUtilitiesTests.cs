/*
 * Tests the object manager utilities and the handling of types that a project or profile lacks, on
 * a fresh project per test. The utilities come from the component manager by Guid and are queried
 * on a small tree: Device, with App and Other below it and Pou below App, where App and Other are
 * TestApplication. Other tests save missing-type records into the project and check the report
 * when it opens. They also check which types a profile cannot serialize and drive the profile
 * extension dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Tests.P078;
using Xunit;

namespace Tests.P079
{
    /// <summary>
    /// A separate subclass that the utilities can tell apart by type; it is still a TestObject, so
    /// searches for TestObject find it too.
    /// </summary>
    public class TestApplication : TestObject
    {
    }

    [Collection("Projects of the engine")]
    public class ObjectManagerUtilitiesTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "079-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        IProject _project;

        public ObjectManagerUtilitiesTests()
        {
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        int H { get { return _project.Handle; } }

        Guid Add(Guid parent, string name, TestObject obj)
        {
            return _om.AddObject(H, parent, Guid.NewGuid(), obj, name, -1);
        }

        [Fact]
        public void TheUtilitiesFindObjectsByTypeAndPlace()
        {
            var utilities = (IObjectManagerUtilities3)ComponentManager.Singleton.CreateInstance(new Guid("{41892AE0-6612-4007-9931-DD544013765F}"));
            Guid device = Add(Guid.Empty, "Device", new TestObject());
            Guid app = Add(device, "App", new TestApplication());
            Guid pou = Add(app, "Pou", new TestObject());
            Guid other = Add(device, "Other", new TestApplication());

            // The object itself counts as owner: from Pou and from App the result is App, while
            // Device has no TestApplication at or above it, so the result is null.
            Assert.Equal(app, utilities.FindOwningObject(H, pou, typeof(TestApplication)).ObjectGuid);
            Assert.Equal(app, utilities.FindOwningObject(H, app, typeof(TestApplication)).ObjectGuid);
            Assert.Null(utilities.FindOwningObject(H, device, typeof(TestApplication)));
            // Lists the object and its ancestors of the type from nearest to root: Pou, App,
            // Device, with App included because TestApplication derives from TestObject.
            Assert.Equal(new[] { pou, app, device }, utilities.FindOwningObjects(H, pou, typeof(TestObject)).Select(s => s.ObjectGuid));
            // Below Device, App and Other come back in no fixed order, so Other is ordered last
            // before comparing; below App only Pou is found, not App itself.
            Assert.Equal(new[] { app, other }, utilities.GetAllMetaObjectStubs(H, typeof(TestApplication), device).Select(s => s.ObjectGuid).OrderBy(g => g == other));
            Assert.Equal(new[] { pou }, utilities.GetAllMetaObjectStubs(H, typeof(TestObject), app).Select(s => s.ObjectGuid));
            Assert.Equal(2, utilities.GetAllObjects(H, typeof(TestApplication)).Count);
            Assert.Equal(2, utilities.GetChildObjectCount(_om.GetObjectToRead(H, device).Object, typeof(TestApplication)));
            Assert.True(utilities.HasParent(_om.GetMetaObjectStub(H, pou), _om.GetMetaObjectStub(H, device)));
            Assert.False(utilities.HasParent(_om.GetMetaObjectStub(H, pou), _om.GetMetaObjectStub(H, other)));
            Assert.False(utilities.HaveSameParent(_om.GetObjectToRead(H, pou), _om.GetObjectToRead(H, other), typeof(TestApplication)));
            Assert.True(utilities.HaveSameParent(_om.GetObjectToRead(H, pou), _om.GetObjectToRead(H, app), typeof(TestApplication)));
            // The name OTHER finds Other, so the search ignores case.
            Assert.Equal(other, utilities.FindObject(H, typeof(TestApplication), "OTHER").ObjectGuid);
            // The full name joins Device and App with a dot.
            Assert.Equal("Device.App", utilities.GetFullApplicationName(_om.GetMetaObjectStub(H, app)));
        }

        [Fact]
        public void MissingTypesSavedWithTheProjectAreReportedWhenItOpens()
        {
            var packageId = Guid.NewGuid();
            // Two records that differ only in their type Guid, with the same package Guid, name
            // and version.
            var missing = new List<MissingTypeInformation2>
            {
                new MissingTypeInformation2(Guid.NewGuid(), "PlugIn", new Version(1, 0), packageId, "Pkg", new Version(2, 1)),
                new MissingTypeInformation2(Guid.NewGuid(), "PlugIn", new Version(1, 0), packageId, "Pkg", new Version(2, 1)),
            };
            Common.SaveToAuxilaryFile(H, missing);
            _project.Save();
            string path = _project.Path;
            _project.Close();

            TextWriter error = Console.Error;
            var report = new StringWriter();
            // The report goes to Console.Error, which is redirected only while the project opens
            // and restored in the finally block.
            Console.SetError(report);
            try
            {
                _project = SystemInstances.Engine.Projects.OpenProject(path);
            }
            finally
            {
                Console.SetError(error);
            }
            // Exactly one line names "Pkg, 2.1", so two missing types of one package are reported
            // once.
            string[] lines = report.ToString().Split('\n').Where(l => l.Contains("Pkg, 2.1")).ToArray();
            Assert.Single(lines);
        }

        /// <summary>057's save as asks for the types that the chosen profile lacks before it opens the profile extension dialog.</summary>
        [Fact]
        public void TheTypesOfAPlugInThatAProfileLacksAreUnserializable()
        {
            Guid textList = TypeGuidAttribute.FromType(typeof(PELTELOR.ElreVia.TextList.TextListObject)).Guid;
            _om.AddObject(H, Guid.Empty, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(textList), "Texts", -1);
            var profile = new Profile();
            // A constraint for some other plug-in Guid leaves the text list type unserializable; a
            // constraint for the plug-in of the text list's assembly makes the list empty.
            profile.SetVersionConstraint(new Guid("{56184F7C-712C-49ca-B23C-CB85F35E8C54}"), new NewestVersionConstraint());
            Assert.Equal(new[] { textList }, _om.GetUnserializableTypes(H, profile));
            profile.SetVersionConstraint(PlugInGuidAttribute.FromAssembly(typeof(PELTELOR.ElreVia.TextList.TextListObject).Assembly).Guid, new NewestVersionConstraint());
            Assert.Empty(_om.GetUnserializableTypes(H, profile));
        }

        [Fact]
        public void TheProfileExtensionDialogChecksItsArgumentsAndTellsTheChoice()
        {
            var dialog = (IProfileExtensionDialog2)ComponentManager.Singleton.CreateInstance(new Guid("{0EC215B4-22F1-446F-A2F4-6F14121741F8}"));
            // The component is both the dialog interface and a Form; the using block disposes the
            // form.
            using (var form = (Form)dialog)
            {
                // Arguments are checked in order: with all null the first is reported, with a
                // profile name given the profile argument is reported.
                Assert.Equal("stInformationalProfile", Assert.Throws<ArgumentNullException>(() => dialog.Initalize(null, null, null)).ParamName);
                Assert.Equal("informationalProfile", Assert.Throws<ArgumentNullException>(() => dialog.Initalize(null, "P", null)).ParamName);
                form.Show();
                ((Button)form.Controls["_btnNo"]).PerformClick();
                Assert.Equal(ProfileExtensionResult.ContinueWithoutMissingTypes, dialog.Result);
                ((Button)form.Controls["_btnCancel"]).PerformClick();
                Assert.Equal(ProfileExtensionResult.Cancel, dialog.Result);
            }
        }
    }
}
