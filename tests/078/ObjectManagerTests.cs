using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManager;
using Xunit;

namespace Tests.P078
{
    /// <summary>The object manager as the host hands projects on to it.</summary>
    public class ObjectManagerTests : IDisposable
    {
        static readonly Guid SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "078-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        IProject _project;

        public ObjectManagerTests()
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
        public void TheHostsObjectManagerIsThisPart()
        {
            Assert.IsType<ObjectManager>(_om);
            Assert.True(_om.ExistsProject(H));
        }

        [Fact]
        public void ObjectsAddedModifiedAndSavedReadBackAfterReopening()
        {
            Guid parent = Add(Guid.Empty, "Parent", new TestObject { Value = 1 });
            Guid child = Add(parent, "Child", new TestObject
            {
                Value = 2, Colour = Colour.Blue, Items = { "a", "b" }, Part = new TestPart { Label = "nested" }, Scores = { { "x", 7 } }
            });
            Assert.Equal(new[] { child }, _om.GetAllObjects(H, "child"));
            Assert.Equal(new[] { child }, _om.GetMetaObjectStub(H, parent).SubObjectGuids);

            IMetaObject toModify = _om.GetObjectToModify(H, child);
            ((TestObject)toModify.Object).Value = 42;
            _om.SetObject(toModify, true);
            Assert.Equal(42, ((TestObject)_om.GetObjectToRead(H, child).Object).Value);
            Assert.True(_om.IsProjectDirty(H));

            string path = _project.Path;
            Assert.True(_project.Save());
            Assert.False(_om.IsProjectDirty(H));
            _project.Close();
            _project = SystemInstances.Engine.Projects.OpenProject(path);

            Assert.Equal("Parent/Child", _om.GetFullName(H, child));
            Assert.False(_om.IsObjectLoaded(H, child));
            Assert.Equal(typeof(TestObject), _om.GetMetaObjectStub(H, child).ObjectType);
            var read = (TestObject)_om.GetObjectToRead(H, child).Object;
            Assert.Equal(42, read.Value);
            Assert.Equal(Colour.Blue, read.Colour);
            Assert.Equal(new[] { "a", "b" }, read.Items);
            Assert.Equal("nested", read.Part.Label);
            Assert.Equal(7, read.Scores["x"]);
            Assert.Same(_om.GetObjectToRead(H, child), read.MetaObject);
        }
    }
}
