/*
 * Tests the paste interception that turns a POU method pasted below an interface into an interface
 * method and warns that its implementation is lost. PasteMethodInto builds fake nodes, a fake view
 * and paste arguments holding one real POU method. It installs a fake object manager that reports
 * the target's type and a message service that gives the chosen answer to the prompt, then calls
 * the private handler by reflection. The conversion shows up as a new Object on the pasted item,
 * because the fake records setters.
 */
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Tests.P089
{
    [Collection("Projects of the engine")]
    public class CopyPasteTests
    {
        /// <summary>
        /// Pastes a method of a POU below a node whose object has the given type, answering the
        /// warning that the implementation gets lost with <paramref name="answer"/>.
        /// </summary>
        static SVNodesPastingEventArgs PasteMethodInto(Type targetType, PromptResult answer, out IPastedObject2 pasted)
        {
            Guid target = Guid.NewGuid();
            var targetNode = Fake.Of<ISVNode>("ObjectGuid", target, "ProjectHandle", 1);
            // The view knows only the target node, and only by the target's guid.
            var view = Fake.Of<IStructuredView>("GetNode", (Func<object[], object>)(a => (Guid)a[0] == target ? targetNode : null));
            // The pasted node's parent is the target node, which is how the handler finds the
            // object it is pasted into.
            var e = new SVNodesPastingEventArgs(new[] { Fake.Of<ISVNode>("Parent", targetNode, "ProjectHandle", 1, "ObjectGuid", Guid.NewGuid()) });

            var method = (IPOUMethodObject)ComponentManager.Singleton.CreateInstance(new Guid("{F8A58466-D7F6-439f-BBB8-D4600E41D099}"));
            ((ITextVarDeclObject)method.Interface).TextDocument.Text = "METHOD M : INT\nVAR_INPUT\nEND_VAR\n";
            pasted = Fake.Of<IPastedObject2>("Object", method, "ObjectGuid", Guid.NewGuid());
            // The arguments are cleared first, so the real method is the only object to paste.
            e.ObjectsToPaste.Clear();
            e.ObjectsToPaste.Add(pasted);

            Type apEnvironment = typeof(PELTELOR.ElreVia.POUObject.APEnvironment);
            // Every stub the fake manager returns reports targetType, whatever guid is asked for.
            var objectManager = Fake.Of<IObjectManager8>("GetMetaObjectStub", Fake.Of<IMetaObjectStub>("ObjectType", targetType));
            var messages = Fake.Of<IMessageServiceWithKeys>("Prompt", answer);
            using (Bag.Set(apEnvironment, "ObjectMgrProvider", Fake.Of<ISharedSingleInstanceProvider<IObjectManager8>>("Value", objectManager)))
            using (Bag.Set(apEnvironment, "MessageServiceProvider", Fake.Of<ISharedSingleInstanceProvider<IMessageServiceWithKeys>>("Value", messages)))
            {
                // The handler is a private instance method, so it is invoked by reflection on a
                // new helper with the view and the arguments.
                typeof(CopyPasteHelper).GetMethod("OnSVNodesPastingInterception", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new CopyPasteHelper(), new object[] { view, e });
            }
            return e;
        }

        [Fact]
        public void AMethodPastedIntoAnInterfaceKeepsOnlyItsDeclaration()
        {
            IPastedObject2 pasted;
            var e = PasteMethodInto(typeof(IInterfaceObject), PromptResult.Yes, out pasted);
            // The handler replaced the pasted object through its setter, which the fake keeps, so
            // Object now reads back the converted interface method.
            var converted = Assert.IsAssignableFrom<IInterfaceMethodObject>(pasted.Object);
            Assert.Equal("METHOD M : INT\nVAR_INPUT\nEND_VAR\n", ((ITextVarDeclObject)converted.Interface).TextDocument.Text);
            Assert.Single(e.ObjectsToPaste);

            // Into a POU the method stays as it is; refusing the loss cancels the paste.
            PasteMethodInto(typeof(IPOUObject), PromptResult.Yes, out pasted);
            Assert.IsAssignableFrom<IPOUMethodObject>(pasted.Object);
            // Answering No to the warning removes the method from the objects to paste.
            Assert.Empty(PasteMethodInto(typeof(IInterfaceObject), PromptResult.No, out pasted).ObjectsToPaste);
        }
    }
}
