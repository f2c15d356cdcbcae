using System;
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
            var method = (POUMethodObject)factory.Create(new[] { declaration, POUObjectFactoryTests.STFactory.ToString() });
            ((ISTImplementationObject)method.Implementation).TextDocument.Text = "M := a;";
            Assert.True(factory.AcceptsParentObject(pou));

            using (var project = new TestProject())
            {
                IObjectManager objects = SystemInstances.ObjectMgr;
                Guid pouGuid = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, "FB", -1);
                Guid methodGuid = objects.AddObject(project.Handle, pouGuid, Guid.NewGuid(), method, "M", -1);
                project.SaveAndReopen();

                IMetaObject read = objects.GetObjectToRead(project.Handle, methodGuid);
                Assert.Equal(pouGuid, read.ParentObjectGuid);
                var readMethod = (POUMethodObject)read.Object;
                Assert.Equal(declaration, ((ITextVarDeclObject)readMethod.Interface).TextDocument.Text);
                Assert.Equal("M := a;", ((ISTImplementationObject)readMethod.Implementation).TextDocument.Text);
                Assert.Same(readMethod, readMethod.Implementation.OwnerObject);
            }
        }

        [Fact]
        public void AnInterfaceMethodHasADeclarationOnlyAndLivesUnderAnInterface()
        {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(MethodObjectFactoryTests.InterfaceMethodFactory);
            var method = (InterfaceMethodObject)factory.Create(new[] { "METHOD M\n" });
            Assert.Equal("METHOD M\n", ((ITextVarDeclObject)method.Interface).TextDocument.Text);
            Assert.Single(method.EmbeddedObjects);
            IObject anInterface = (IObject)Fake.Of<IInterfaceObject>(typeof(IObject));
            Assert.True(factory.AcceptsParentObject(anInterface) && method.AcceptsParentObject(anInterface));
            Assert.False(factory.AcceptsParentObject(Fake.Of<IPOUObject>()) || method.AcceptsParentObject(Fake.Of<IPOUObject>()));
            Assert.Equal(-1, method.CheckRelationships(anInterface, new IObject[] { method }));
            Assert.True(method.CheckName("M_1") && !method.CheckName("1M"));
        }
    }
}
