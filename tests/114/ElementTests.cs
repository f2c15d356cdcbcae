/*
 * Installs visual elements, declared as IEC 61131-3 function blocks of a library, into the active
 * profile through ElementProject, and then works with them in a project. The tests initialize an
 * element from the installed one, save and reopen the project, and build elements through creators
 * with positions, input actions and complex toggle inputs. They also check Ctrl+Shift click
 * cycling in an element list and the converters between a trace element and a runtime trace
 * element. Each test first calls Install, which opens the primary project that AddVisu, ReadVisu
 * and Convert then use through _project. Creators come from a factory made from one fixed type
 * guid, and each test casts the creator to the interface it needs.
 */
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;
using ElementLibrary = Tests.P115.ElementLibrary;

namespace Tests.P114
{
    /// <summary>Elements of an element library installed in the active profile, with their description trees.</summary>
    [Collection("Projects of the engine")]
    public class ElementTests : ElementProject
    {
        /// <summary>
        /// Trace and RuntimeTrace share the display name 'Trace' and the BOOL input ShowCursor and
        /// differ only in the function block name. This lets the conversion test check that
        /// ShowCursor carries across.
        /// </summary>
        internal const string Trace = "{attribute 'VisualElement'}\n{attribute 'Name' := 'Trace'}\nFUNCTION_BLOCK VisuFbElemTrace IMPLEMENTS IVisualElement\nVAR_INPUT\n\tShowCursor : BOOL;\nEND_VAR\n";
        internal const string RuntimeTrace = "{attribute 'VisualElement'}\n{attribute 'Name' := 'Trace'}\nFUNCTION_BLOCK VisuFbElemRuntimeTrace IMPLEMENTS IVisualElement\nVAR_INPUT\n\tShowCursor : BOOL;\nEND_VAR\n";

        /// <summary>
        /// The type guid of the element creator factory; each test creates its own factory from it
        /// through the component manager.
        /// </summary>
        static readonly Guid VISUAL_ELEM_CREATOR_FACTORY = new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}");

        [Fact]
        public void AnElementIsInitializedFromTheInstalledElementSavedInAProjectAndReadBackWithItsMembers()
        {
            Install(new[] { "VisuFbElemLamp" }, ElementLibrary.Lamp);
            var elem = (GenericVisualElem)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(GenericVisualElem)).Guid);
            // Init with a type name that is not installed (VisuFbElemNone) must throw
            // InvalidOperationException. The same element object is then initialized again with
            // the installed lamp.
            Assert.Throws<InvalidOperationException>(() => elem.Init(new VisualElemInitDataWithRepository("VisuFbElemNone", "None", Guid.Empty, true, null)));

            elem.Init(new VisualElemInitDataWithRepository("VisuFbElemLamp", "Lamp1", Guid.Empty, true, null));
            // The description tree must hold exactly the inputs xState and nColor in that order,
            // and m_StaticPosition.iWidth must already read 150 with no position set.
            Assert.Equal(new[] { "xState", "nColor" }, elem.DescriptionTree.TypeNodes.Select(n => n.Name));
            Assert.Equal(150, elem.GetVisualElemMember("m_StaticPosition.iWidth").Value);
            // The overload with true creates the xState member if it is missing and gives it this
            // path as its value; that value is checked again after reopening.
            elem.GetVisualElemMember("xState", true, "PLC_PRG.bLamp");
            // AddVisu stamps the element with the visualization's UniqueId and adds it to the
            // project. Save must succeed, and the project is closed so that the checks below read
            // what was saved.
            Guid visu = AddVisu(elem);
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            // Reopening by path as primary replaces _project, which Dispose of ElementProject
            // closes later.
            _project = SystemInstances.Engine.Projects.OpenProject(path, new[] { ProjectAttributes.Primary });
            var read = (GenericVisualElem)ReadVisu(visu).VisualElemList[0];
            Assert.Equal("Lamp", read.ElementName);
            Assert.Equal("Lamp1", read.InstanceName);
            // Equal member counts before and after show that no member was lost or added by saving
            // and loading.
            Assert.Equal(elem.MemberList.Count, read.MemberList.Count);
            Assert.Equal("PLC_PRG.bLamp", read.GetVisualElemMember("xState").Value);
            Assert.Equal(new[] { "xState", "nColor" }, read.DescriptionTree.TypeNodes.Select(n => n.Name));
        }

        [Fact]
        public void TheCreatorOfAnElementSetsItsPositionAndInputActions()
        {
            Install(new[] { "VisuFbElemLamp" }, ElementLibrary.Lamp);
            // The factory takes the function block name, and the creator is cast to
            // IVisualElemCreator2 because only that interface offers GetInputActions.
            var creator = (IVisualElemCreator2)((IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(VISUAL_ELEM_CREATOR_FACTORY)).CreateInstance("VisuFbElemLamp");
            ((IRectangularElementCreator)creator).Position = new Rectangle(10, 20, 90, 30);
            // A WriteVariableInputActionCreator added for OnMouseClick must turn up in the element
            // as an InputBoxInputAction whose ExplicitVariable is the variable given here.
            creator.GetInputActions("OnMouseClick").Add(new WriteVariableInputActionCreator { Variable = "PLC_PRG.rValue" });

            var elem = (IVisualElem8)creator.CreateVisualElement("Lamp2");
            Assert.Equal("Lamp2", elem.InstanceName);
            // Rectangle(10, 20, 90, 30) is x, y, width, height, so iX, iY, iWidth and iHeight must
            // read 10, 20, 90 and 30 in that order.
            Assert.Equal(new object[] { 10, 20, 90, 30 }, new[] { "iX", "iY", "iWidth", "iHeight" }.Select(m => elem.GetVisualElemMember("m_StaticPosition." + m).Value));
            var action = (InputBoxInputAction)elem.InputEvents.Single(e => e.EventName == "OnMouseClick").Actions.Single();
            Assert.Equal("PLC_PRG.rValue", action.ExplicitVariable);
        }

        [Fact]
        public void CtrlShiftClicksCycleThroughTheElementsAtAPointAgainAfterOneIsRemoved()
        {
            Install(new[] { "VisuFbElemLamp" }, ElementLibrary.Lamp);
            var creator = (IVisualElemCreator)((IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(VISUAL_ELEM_CREATOR_FACTORY)).CreateInstance("VisuFbElemLamp");
            ((IRectangularElementCreator)creator).Position = new Rectangle(10, 20, 90, 30);
            // All three lamps come from the same creator with the same rectangle, so any point
            // inside it lies on every lamp.
            IVisualElem[] lamps = Enumerable.Range(0, 3).Select(i => creator.CreateVisualElement("Lamp" + i)).ToArray();
            var list = new VisualElemList();
            foreach (IVisualElem lamp in lamps)
                list.Add(lamp);
            var control = new System.Windows.Forms.Control();
            // (50, 30) lies inside x 10 to 100 and y 20 to 50, and both flags are true. Each click
            // returns the index of the one selected lamp, and Single fails if none or several are
            // selected.
            Func<int> click = () => { list.Select(control, 50, 30, true, true); return Array.IndexOf(lamps, lamps.Single(l => l.Selected)); };
            // Repeated clicks at the same point move the selection on to the next element there:
            // 0, then 1.
            Assert.Equal(new[] { 0, 1 }, new[] { click(), click() });
            list.Remove(lamps[2]);
            // After lamp 2 is removed, the next click starts again at 0 instead of going on from
            // 1. It then wraps after the two lamps that remain: 0, 1, 0.
            Assert.Equal(new[] { 0, 1, 0 }, new[] { click(), click(), click() });
        }

        /// <summary>
        /// Input names two complex input implementations. Visu_ToggleInput is declared in
        /// ToggleInput, but Visu_NoInput is not among the declarations this test installs.
        /// </summary>
        const string Button = "{attribute 'VisualElement'}\n{attribute 'Name' := 'Button'}\nFUNCTION_BLOCK VisuFbElemButton IMPLEMENTS IVisualElement\nVAR_INPUT\n\tnColor : DINT;\n\t{attribute 'Input'}\n\t{attribute 'ComplexInputs' := 'Visu_ToggleInput, Visu_NoInput'}\n\tInput : DINT;\nEND_VAR\n";
        const string ToggleInput = "{attribute 'ComplexInput'}\nFUNCTION_BLOCK Visu_ToggleInput\nVAR_INPUT\n\t{attribute 'ExpressionAllowed'}\n\tVariable : BOOL;\nEND_VAR\n";

        [Fact]
        public void TheCreatorOfAButtonConfiguresItsToggleInputWhichIsSavedWithTheVisualization()
        {
            // This Install overload puts ToggleInput into a base library that the element library
            // references, both kept in a temporary library repository.
            Install(new[] { "VisuFbElemButton" }, new[] { ToggleInput }, Button);
            var elements = (IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(VISUAL_ELEM_CREATOR_FACTORY);
            var inputs = (PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs.IComplexInputCreatorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{A5EABA99-3712-4780-9C10-937FC16A5BDF}"));
            // Visu_NoInput has no installed declaration, so the complex input factory must throw
            // ArgumentException for it.
            Assert.Throws<ArgumentException>(() => inputs.CreateInstance("Visu_NoInput"));
            // ToArray runs the Select once, so both buttons exist before AddVisu, and the index i
            // sets both the position and the name.
            var created = new[] { "PLC_PRG.xStart", "PLC_PRG.xStop" }.Select((variable, i) =>
            {
                IVisualElemCreator creator = elements.CreateInstance("VisuFbElemButton");
                ((IRectangularElementCreator)creator).Position = new Rectangle(10 + 110 * i, 20, 90, 30);
                var toggle = (IToggleCreator)inputs.CreateInstance("Visu_ToggleInput");
                toggle.Variable = variable;
                // Each button gets its own toggle creator bound to one variable, added to the
                // element creator before the element is made.
                creator.AddComplexInput(toggle);
                return creator.CreateVisualElement("Button" + i);
            }).ToArray();
            Guid visu = AddVisu(created);
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(path, new[] { ProjectAttributes.Primary });
            // After reopening, each element's toggle input is found by its ImplementationName, and
            // its Variable node must hold the variable set before saving, in element order.
            Assert.Equal(new object[] { "PLC_PRG.xStart", "PLC_PRG.xStop" }, ReadVisu(visu).VisualElemList.Cast<IVisualElem>().Select(e =>
            {
                IComplexInput toggle = e.InputConfiguration.ComplexInputs.Single(c => c.ImplementationName == "Visu_ToggleInput");
                return ((IBasicTypeNode)toggle.DescriptionTree.TypeNodes.Single(n => n.Name == "Variable")).Value;
            }));
        }

        [Fact]
        public void TheTraceConvertersSwapATraceElementForARuntimeTraceAndBack()
        {
            Install(new[] { "VisuFbElemTrace", "VisuFbElemRuntimeTrace" }, Trace, RuntimeTrace);
            var creator = (ITraceCreator)((IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(VISUAL_ELEM_CREATOR_FACTORY)).CreateInstance("VisuFbElemTrace");
            creator.Position = new Rectangle(10, 20, 300, 200);
            creator.ShowCursor = true;
            Guid traceGuid = Guid.NewGuid();
            creator.Trace = new NameGuidObject { Name = "App.Trace.Packet", Guid = traceGuid };
            IVisualElem trace = creator.CreateVisualElement("Trace1");
            Guid visu = AddVisu(trace);
            // The converter that is later used to turn the element back into a trace returns null
            // while the visualization holds only a trace element.
            Assert.Null(Convert("{2C6246A6-4069-4B24-9B40-14DDE46D989A}", visu));

            IUndoableAction toRuntime = Convert("{F656CC1F-97F5-4B3C-909A-93315CADE675}", visu);
            // CountReplacements of 1 means the single trace element is to be replaced. The tests
            // only read the visualization again after Redo has applied the action.
            Assert.Equal(1, ((IElementReplacementAction)toRuntime).CountReplacements);
            toRuntime.Redo();
            var runtime = (IVisualElem8)ReadVisu(visu).VisualElemList[0];
            Assert.Equal("VisuFbElemRuntimeTrace", runtime.TypeName);
            // The runtime trace keeps the original Identification, width and ShowCursor. Its Trace
            // member is a packet container that points back at the new element, and the name
            // object of the original packet is found under Trace_up_to_3.5SP1.
            Assert.Equal(trace.Identification, runtime.Identification);
            Assert.Equal(300, runtime.GetVisualElemMember("m_StaticPosition.iWidth").Value);
            Assert.Equal(true, runtime.GetVisualElemMember("ShowCursor").Value);
            Assert.Same(runtime, ((ITraceMgrPacketContainer)runtime.GetVisualElemMember("Trace").Value).Element);
            Assert.Equal("App.Trace.Packet", ((INameGuidObject)runtime.GetVisualElemMember("Trace_up_to_3.5SP1").Value).Name);

            IUndoableAction toTrace = Convert("{2C6246A6-4069-4B24-9B40-14DDE46D989A}", visu);
            toTrace.Redo();
            IVisualElem back = ReadVisu(visu).VisualElemList[0];
            Assert.Equal("VisuFbElemTrace", back.TypeName);
            Assert.Equal(20, back.GetVisualElemMember("m_StaticPosition.iY").Value);
            // Converting back gives a Trace member that again carries the guid and name set on the
            // creator at the start.
            Assert.Equal(traceGuid, ((INameGuidObject)back.GetVisualElemMember("Trace").Value).Guid);
            Assert.Equal("App.Trace.Packet", ((INameGuidObject)back.GetVisualElemMember("Trace").Value).Name);
            // Undo of the back conversion must leave the runtime trace element in the
            // visualization once more.
            toTrace.Undo();
            Assert.Equal("VisuFbElemRuntimeTrace", ReadVisu(visu).VisualElemList[0].TypeName);
        }

        [Fact]
        public void ATraceElementOfAVisualizationOutsideAnApplicationIsConvertedWithTheApplicationOfItsTrace()
        {
            Install(new[] { "VisuFbElemTrace", "VisuFbElemRuntimeTrace" }, Trace, RuntimeTrace);
            Guid plcLogic = Tests.P104.TaskProject.Add(_project.Handle, Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            Guid app = Tests.P104.TaskProject.Add(_project.Handle, plcLogic, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            // Builds Plc Logic, then App under it, then a trace object under App. AddVisu places
            // the visualization at the project root, outside any application.
            Guid traceGuid = Tests.P104.TaskProject.Add(_project.Handle, app, "Trace", "{F7AA3620-8073-4c91-B6EC-86ED9EB60303}");
            var creator = (ITraceCreator)((IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(VISUAL_ELEM_CREATOR_FACTORY)).CreateInstance("VisuFbElemTrace");
            creator.Position = new Rectangle(10, 20, 300, 200);
            creator.Trace = new NameGuidObject { Name = "App.Trace.Packet", Guid = traceGuid };
            Guid visu = AddVisu(creator.CreateVisualElement("Trace1"));
            IUndoableAction toRuntime = Convert("{F656CC1F-97F5-4B3C-909A-93315CADE675}", visu);
            toRuntime.Redo();
            var runtime = (IVisualElem8)ReadVisu(visu).VisualElemList[0];
            // m_sApplication of the runtime element must hold the guid of App, the parent of the
            // trace object that the creator's Trace points at.
            Assert.Equal(app, ((INameGuidObject)runtime.GetVisualElemMember("m_sApplication").Value).Guid);
        }

        /// <summary>Runs the element converter of that type guid on the visualization, as 113's replace command does.</summary>
        IUndoableAction Convert(string stConverter, Guid visu)
        {
            var converter = (IElementConverter)ComponentManager.Singleton.CreateInstance(new Guid(stConverter));
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, visu);
            // The converter gets the visualization's metaobject and its element list and returns
            // an undoable action or null; the tests apply that action with Redo.
            return converter.ReplaceElements(mo, ((IVisualObject)mo.Object).VisualElemList);
        }
    }
}
