/*
 * Round-trips method objects through a project. A factory creates the method and is asked whether
 * it accepts a given parent. The parent and then the method are added to a TestProject with the
 * object manager, the project is saved and reopened, and the objects are read back by guid. The
 * checks compare the declaration and implementation texts and the parent and owner links of what
 * was read back.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using Tests.P089;
using Xunit;

namespace Tests.P075
{
    [Collection("Projects of the engine")]
    public class MethodObjectTests
    {
        [Fact]
        public void AMethodOfAPOUIsSavedAndReadBackWithIt()
        {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(MethodObjectFactoryTests.POUMethodFactory);
            POUObject pou = POUObjectTests.CreatePOU("FUNCTION_BLOCK FB\n", POULevel.Program);
            const string declaration = "METHOD M : INT\nVAR_INPUT\n\ta : INT;\nEND_VAR\n";
            // The second argument is the ST implementation factory's guid as a string; it makes
            // Implementation an ISTImplementationObject, which the next line's cast needs.
            var method = (POUMethodObject)factory.Create(new[] { declaration, POUObjectFactoryTests.STFactory.ToString() });
            ((ISTImplementationObject)method.Implementation).TextDocument.Text = "M := a;";
            Assert.True(factory.AcceptsParentObject(pou));

            using (var project = new TestProject())
            {
                IObjectManager objects = SystemInstances.ObjectMgr;
                // The POU is added under the root (Guid.Empty parent), and the method under the
                // POU's guid; the read-back parent guid checks that link.
                Guid pouGuid = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, "FB", -1);
                Guid methodGuid = objects.AddObject(project.Handle, pouGuid, Guid.NewGuid(), method, "M", -1);
                // Saving and reopening makes the reads below come from persisted data, not from
                // the objects built here.
                project.SaveAndReopen();

                IMetaObject read = objects.GetObjectToRead(project.Handle, methodGuid);
                Assert.Equal(pouGuid, read.ParentObjectGuid);
                var readMethod = (POUMethodObject)read.Object;
                // The declaration comes back exactly, newlines and tab included.
                Assert.Equal(declaration, ((ITextVarDeclObject)readMethod.Interface).TextDocument.Text);
                Assert.Equal("M := a;", ((ISTImplementationObject)readMethod.Implementation).TextDocument.Text);
                // After loading, the read implementation's owner is the read method itself, not
                // some other copy.
                Assert.Same(readMethod, readMethod.Implementation.OwnerObject);
            }
        }

        internal static readonly Guid InterfaceFactory = new Guid("{ba500454-239a-4e1c-91e7-b63c8126b31b}");

        [Fact]
        public void MethodsOfAnInterfaceHaveADeclarationOnlyAndAreSavedAndReadBackWithIt()
        {
            var interfaces = (IObjectFactory)ComponentManager.Singleton.CreateInstance(InterfaceFactory);
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(MethodObjectFactoryTests.InterfaceMethodFactory);
            // The string overload of Create takes the interface declaration alone.
            IObject itf = interfaces.Create("INTERFACE I_Drive\n");
            Assert.True(factory.AcceptsParentObject(itf));
            // The interface method factory refuses a POU as parent.
            Assert.False(factory.AcceptsParentObject(POUObjectTests.CreatePOU("FUNCTION_BLOCK FB\n", POULevel.Program)));
            var method = (InterfaceMethodObject)factory.Create(new[] { "METHOD Start : BOOL\n" });
            // The check is run with the interface as parent and the method as its only sibling.
            Assert.Equal(-1, method.CheckRelationships(itf, new IObject[] { method }));
            // A name may contain a digit and an underscore but may not start with a digit.
            Assert.True(method.CheckName("M_1") && !method.CheckName("1M"));

            using (var project = new TestProject())
            {
                IObjectManager objects = SystemInstances.ObjectMgr;
                Guid itfGuid = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), itf, "I_Drive", -1);
                objects.AddObject(project.Handle, itfGuid, Guid.NewGuid(), method, "Start", -1);
                // A second method, with no return type, is created inline and added under the
                // interface.
                objects.AddObject(project.Handle, itfGuid, Guid.NewGuid(), factory.Create(new[] { "METHOD Stop\n" }), "Stop", -1);
                project.SaveAndReopen();

                var read = (InterfaceObject)objects.GetObjectToRead(project.Handle, itfGuid).Object;
                Assert.Equal("INTERFACE I_Drive\n", ((ITextVarDeclObject)read.Interface).TextDocument.Text);
                // Every sub-object of the interface stub is read and keyed by its name;
                // ToDictionary would throw on a duplicate name, and the names are sorted because
                // their order is not asserted.
                var methods = objects.GetMetaObjectStub(project.Handle, itfGuid).SubObjectGuids
                    .Select(g => objects.GetObjectToRead(project.Handle, g)).ToDictionary(m => m.Name, m => (InterfaceMethodObject)m.Object);
                Assert.Equal(new[] { "Start", "Stop" }, methods.Keys.OrderBy(n => n));
                Assert.Equal("METHOD Start : BOOL\n", ((ITextVarDeclObject)methods["Start"].Interface).TextDocument.Text);
                // "Stop" has exactly one embedded object: its declaration, with no implementation.
                Assert.Single(methods["Stop"].EmbeddedObjects);
            }
        }
    }
}
