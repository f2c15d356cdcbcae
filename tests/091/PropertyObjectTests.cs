/*
 * Checks property objects: a POU property takes one Get and one Set accessor and keeps them
 * through a save and reopen. ObjectCreated adds both accessors itself, even in a project that is
 * not the primary one, and an interface property gets accessors without bodies. Properties go
 * below a POU or an interface and accessors go below the property, so each object needs its
 * parent's guid from AddObject first.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using Tests.P089;
using Xunit;

namespace Tests.P091
{
    [Collection("Projects of the engine")]
    public class PropertyObjectTests
    {
        static readonly Guid GetAccessors = new Guid("{1f5a3429-d3f1-4aaf-b546-4ce655c6cee9}");
        static readonly Guid SetAccessors = new Guid("{295d4b01-0a66-4d5c-8b17-65a8fcf91232}");

        [Fact]
        public void APropertyOfAPOUTakesOneGetAndOneSetAccessorAndIsSavedAndReadBackWithThem()
        {
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{60a0a79c-2599-4f02-8d16-43fb48c0a702}"));
            // The property factory takes the declaration second and the implementation factory
            // third, in a different order from the POU factory.
            var property = (PropertyObject)factory.Create(new[] { Guid.Empty.ToString(), "PROPERTY Speed : INT\n", POUObjectFactoryTests.STFactory.ToString() });
            Assert.Equal("PROPERTY Speed : INT\n", ((ITextVarDeclObject)property.Interface).TextDocument.Text);
            var gets = (IObjectFactory)ComponentManager.Singleton.CreateInstance(GetAccessors);
            var sets = (IObjectFactory)ComponentManager.Singleton.CreateInstance(SetAccessors);
            string[] accessorArguments = { Guid.Empty.ToString(), "VAR\nEND_VAR\n", POUObjectFactoryTests.STFactory.ToString() };

            // The language model that the host hands in scans the POU's declaration.
            var languageModel = Fake.Of<ILanguageModelManager22>("CreateScanner", (Func<object[], object>)(a => new Scanner((string)a[0], false, false)));
            using (Bag.Set(typeof(PELTELOR.ElreVia.PropertyObject.APEnvironment), "LanguageModelMgrProvider", Fake.Of<ISharedSingleInstanceProvider<ILanguageModelManager22>>("Value", languageModel)))
            using (var project = new TestProject())
            {
                IObjectManager objects = SystemInstances.ObjectMgr;
                // The POU is added first so that its guid can serve as the property's parent.
                Guid pou = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), POUObjectTests.CreatePOU("FUNCTION_BLOCK FB\n", POULevel.Program), "FB", -1);
                Guid guid = objects.AddObject(project.Handle, pou, Guid.NewGuid(), property, "Speed", -1);
                // Before a Get exists the property accepts one; once Get is added it refuses a
                // second, while Set is still accepted.
                Assert.True(gets.AcceptsParentObject(objects.GetObjectToRead(project.Handle, guid).Object));
                objects.AddObject(project.Handle, guid, Guid.NewGuid(), gets.Create(accessorArguments), "Get", -1);
                Assert.False(gets.AcceptsParentObject(objects.GetObjectToRead(project.Handle, guid).Object));
                Assert.True(sets.AcceptsParentObject(objects.GetObjectToRead(project.Handle, guid).Object));
                objects.AddObject(project.Handle, guid, Guid.NewGuid(), sets.Create(accessorArguments), "Set", -1);
                // The accessors are added before SaveAndReopen, so the reads below check what the
                // project stored.
                project.SaveAndReopen();

                // The property's sub-objects are read back and keyed by name, and ToDictionary
                // would throw if two of them had the same name.
                var accessors = objects.GetMetaObjectStub(project.Handle, guid).SubObjectGuids
                    .Select(g => objects.GetObjectToRead(project.Handle, g)).ToDictionary(m => m.Name, m => (PropertyAccessorObject)m.Object);
                Assert.Equal(new[] { "Get", "Set" }, accessors.Keys.OrderBy(n => n));
                Assert.True(accessors["Get"].IsGetAccessor);
                Assert.False(accessors["Set"].IsGetAccessor);
                Assert.Equal("VAR\nEND_VAR\n", ((ITextVarDeclObject)accessors["Set"].Interface).TextDocument.Text);
                // The Set accessor's body still points back to the accessor after reopening.
                Assert.Same(accessors["Set"], accessors["Set"].Implementation.OwnerObject);
                // The language model name puts "__get" before the property name Speed.
                Assert.Equal("__getSpeed", accessors["Get"].GetLanguageModelName());
            }
        }

        [Fact]
        public void APropertyOfAPOUInAProjectThatIsNotThePrimaryOneGetsItsAccessorsThere()
        {
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{60a0a79c-2599-4f02-8d16-43fb48c0a702}"));
            string[] arguments = { Guid.Empty.ToString(), "PROPERTY Speed : INT\n", POUObjectFactoryTests.STFactory.ToString() };

            using (var primary = new TestProject())
            using (var project = new TestProject())
            {
                // The first TestProject opened is the primary one, so the property lives in a
                // second, non-primary project.
                Assert.Same(primary.Project, SystemInstances.Engine.Projects.PrimaryProject);
                IObjectManager objects = SystemInstances.ObjectMgr;
                Guid pou = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), POUObjectTests.CreatePOU("FUNCTION_BLOCK FB\n", POULevel.Program), "FB", -1);
                Guid guid = objects.AddObject(project.Handle, pou, Guid.NewGuid(), factory.Create(arguments), "Speed", -1);
                // ObjectCreated runs after AddObject because it needs the property's guid, and it
                // creates the Get and Set children in the property's own project.
                factory.ObjectCreated(project.Handle, guid, arguments);

                Assert.Equal(new[] { "Get", "Set" }, objects.GetMetaObjectStub(project.Handle, guid).SubObjectGuids
                    .Select(g => objects.GetMetaObjectStub(project.Handle, g).Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void TheWizardPageOfAnInterfacePropertyGivesTheArgumentsOfItsDeclaration()
        {
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{6f3f0bf8-38de-4ed8-81f4-7129e604770d}"));
            // The page's control is created before its arguments are read; the declaration is
            // expected at index 1, where the property factories take it.
            factory.WizardPage.CreateControl();
            Assert.Contains("PROPERTY", factory.CreateBatchArgumentsFromWizardPage(factory.WizardPage)[1]);
        }

        [Fact]
        public void APropertyOfAnInterfaceGetsAccessorsWithoutBodiesAndIsSavedAndReadBackWithThem()
        {
            // The interface comes from the interface factory of the method tests and is created
            // from its declaration text alone.
            var interfaces = (IObjectFactory)ComponentManager.Singleton.CreateInstance(Tests.P075.MethodObjectTests.InterfaceFactory);
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{6f3f0bf8-38de-4ed8-81f4-7129e604770d}"));
            IObject itf = interfaces.Create("INTERFACE I_Axis\n");
            // The interface property factory accepts an interface as parent and refuses a function
            // block.
            Assert.True(factory.AcceptsParentObject(itf));
            Assert.False(factory.AcceptsParentObject(POUObjectTests.CreatePOU("FUNCTION_BLOCK FB\n", POULevel.Program)));
            // Only two arguments are passed, with no implementation factory; the accessors read
            // back below have no Implementation on Get.
            string[] arguments = { Guid.Empty.ToString(), "PROPERTY Position : LREAL\n" };

            using (var project = new TestProject())
            {
                IObjectManager objects = SystemInstances.ObjectMgr;
                Guid itfGuid = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), itf, "I_Axis", -1);
                Guid guid = objects.AddObject(project.Handle, itfGuid, Guid.NewGuid(), factory.Create(arguments), "Position", -1);
                factory.ObjectCreated(project.Handle, guid, arguments);
                project.SaveAndReopen();

                // The property is still below the interface after reopening.
                Assert.Equal(itfGuid, objects.GetObjectToRead(project.Handle, guid).ParentObjectGuid);
                var property = (PropertyObject)objects.GetObjectToRead(project.Handle, guid).Object;
                Assert.Equal("PROPERTY Position : LREAL\n", ((ITextVarDeclObject)property.Interface).TextDocument.Text);
                var accessors = objects.GetMetaObjectStub(project.Handle, guid).SubObjectGuids
                    .Select(g => objects.GetObjectToRead(project.Handle, g)).ToDictionary(m => m.Name, m => (InterfacePropertyAccessorObject)m.Object);
                Assert.Equal(new[] { "Get", "Set" }, accessors.Keys.OrderBy(n => n));
                Assert.True(accessors["Get"].IsGetAccessor && !accessors["Set"].IsGetAccessor);
                // The Get accessor has no Implementation, and the Set accessor embeds a single
                // object.
                Assert.Null(accessors["Get"].Implementation);
                Assert.Single(accessors["Set"].EmbeddedObjects);
            }
        }
    }
}
