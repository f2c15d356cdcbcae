/*
 * Checks the resource object inside a project that is saved and reopened, and also on its own. A
 * stored resource must keep its gateway, address, login prompt and target id. Its language model
 * carries an error text for the user. A resource outside a project accepts only the top of the
 * project as its place and cannot produce a language model. Each test gets a fresh project in a
 * temporary folder, which Dispose closes and deletes.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ResourceObject;
using Xunit;

namespace Tests.P095
{
    /// <summary>The resource object (the device of older projects) in a project of the engine.</summary>
    [Collection("Projects of the engine")]
    public class ResourceObjectTests : IDisposable
    {
        static readonly Guid RESOURCE = new Guid("{1C347513-F7D1-407b-9DF7-28F32B0E6DE7}");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "095-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        IProject _project;

        public ResourceObjectTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void AResourceAddedToAProjectIsSavedAndReadBack()
        {
            var resource = (ResourceObject)ComponentManager.Singleton.CreateInstance(RESOURCE);
            // SetNetworkPath fills both GatewayName and DeviceAddress, which are checked
            // separately after reopening.
            resource.SetNetworkPath("Gateway-1", "0000.0001");
            resource.PromptAtLogin = true;
            resource.TargetId = 4096;
            Guid guid = _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), resource, "Resource", -1);

            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();
            _project = SystemInstances.Engine.Projects.OpenProject(path);

            var read = (ResourceObject)_om.GetObjectToRead(_project.Handle, guid).Object;
            Assert.Equal("Gateway-1", read.GatewayName);
            Assert.Equal("0000.0001", read.DeviceAddress);
            Assert.True(read.PromptAtLogin);
            Assert.Equal(4096, read.TargetId);
            // The read resource's ApplicationGuid equals the Guid it was added under.
            Assert.Equal(guid, read.ApplicationGuid);
            // The error text names the resource with its angle brackets escaped.
            Assert.Contains("{error 'Ihr Projekt enthält das Resource Objekt &lt;Resource&gt;.", read.GetLanguageModel());
            Assert.Contains("name=\"Resource\"", read.GetLanguageModel());
        }

        [Fact]
        public void TheResourceStandsOnlyAtTheTopAndTakesIdentifiersAsNames()
        {
            var resource = new ResourceObject();
            Assert.True(resource.AcceptsParentObject(null));
            Assert.False(resource.AcceptsParentObject(resource));
            // The resource accepts no relationship, not even with itself, and reports -1.
            Assert.Equal(-1, resource.CheckRelationships(resource, new IObject[0]));
            Assert.True(resource.CheckName("Resource_1"));
            Assert.False(resource.CheckName("1Resource"));
            // A null address throws before anything is stored, so GatewayName stays null.
            Assert.Throws<ArgumentNullException>(() => resource.SetNetworkPath("Gateway", null));
            Assert.Null(resource.GatewayName);
            // Outside a project the resource has no language model to give and throws.
            Assert.Throws<InvalidOperationException>(() => resource.GetLanguageModel());
        }
    }
}
