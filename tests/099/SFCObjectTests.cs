/*
 * Exercises the SFC object model directly: the chart a new SFC POU starts with, saving and
 * reopening it in a project, and the ids that lead from items back to their holders. It also
 * covers the attributes each element kind gets, segment cloning, the events of an element list and
 * two input assistant categories. Elements come from the element factory, which Elements creates
 * anew on each read. SFC POUs come from the POU factory, given the SFC implementation's id. The
 * class holds no state; tests that need a project open a TestProject in a using block, so it is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.SFCObject;
using Tests.P089;
using Xunit;

namespace Tests.P099
{
    /// <summary>SFC implementations of POUs, their elements and the services on them.</summary>
    [Collection("Projects of the engine")]
    public class SFCObjectTests
    {
        /// <summary>
        /// Component ids handed to ComponentManager.CreateInstance: the SFC implementation factory,
        /// which is also a creation argument of the POU factory, then the element factory and the
        /// jump-label input assistant category.
        /// </summary>
        static readonly Guid IMPLEMENTATION_FACTORY = new Guid("{BA020298-5C00-4558-8DA5-551CFF5B4AA9}");
        static readonly Guid ELEMENT_FACTORY = new Guid("{BAB5042C-F193-4f33-8783-01175F3B3267}");
        static readonly Guid JUMP_LABELS = new Guid("{7D940416-942F-460e-AABC-086AC7347B38}");

        static ISFCElementFactory2 Elements
        {
            // Each read calls CreateInstance again rather than keeping one factory.
            get { return (ISFCElementFactory2)ComponentManager.Singleton.CreateInstance(ELEMENT_FACTORY); }
        }

        static POUObject CreateSFCPOU()
        {
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTests.POUFactory);
            // The same creation arguments the editor tests use: a PROGRAM Seq declaration at
            // program level with the SFC implementation.
            return (POUObject)factory.Create(new[] { Guid.Empty.ToString(), IMPLEMENTATION_FACTORY.ToString(), "", "PROGRAM Seq\n", ((int)POULevel.Program).ToString() });
        }

        static string Text(ISFCAttribute attribute)
        {
            return attribute.Value.Value;
        }

        [Fact]
        public void AnSFCPOUIsSavedWithItsProjectAndReadBackAndOffersItsStepsAsJumpLabels()
        {
            // This class has no constructor to do set-up, so the test initializes the engine
            // itself before using the POU factory.
            SystemInstances.Engine.Initialize();
            POUObject pou = CreateSFCPOU();
            var sfc = (ISFCImplementationObject)pou.Implementation;
            // The new chart: an initial step, a transition named TRUE, and a jump back to Init.
            Assert.Equal(3, sfc.Root.ElementCount);
            var init = (ISFCStep)sfc.Root.GetElement(0);
            Assert.True(init.InitStep);
            Assert.Equal("TRUE", Text(((ISFCTransition)sfc.Root.GetElement(1)).Name));
            Assert.Equal("Init", Text(((ISFCJump)sfc.Root.GetElement(2)).Name));

            ISFCStep step = Elements.CreateStep();
            step.Name.Value.Value = "Fill";
            ISFCActionAssociation aa = Elements.CreateActionAssociation();
            aa.Name.Value.Value = "Valve";
            aa.Qualifier.Value.Value = "S";
            step.AppendActionAssociation(aa);
            ISFCBranch branch = Elements.CreateBranch();
            branch.Parallel = true;
            branch.Name.Value.Value = "Both";
            ISFCSegment segment = Elements.CreateSegment();
            segment.AppendElement(step);
            branch.AppendSegment(segment);
            // The branch goes in before the jump, so the chart has four top-level elements, and
            // the step Fill sits one level down, in the branch's segment.
            sfc.Root.InsertElement(2, branch);

            using (var project = new TestProject())
            {
                IObjectManager objects = SystemInstances.ObjectMgr;
                Guid guid = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, "Seq", -1);
                // After the save and reopen, the object read below comes from the saved project,
                // so the assertions check the round trip and not the objects built above.
                project.SaveAndReopen();

                var read = (ISFCImplementationObject)((POUObject)objects.GetObjectToRead(project.Handle, guid).Object).Implementation;
                Assert.Equal(4, read.Root.ElementCount);
                Assert.True(((ISFCStep)read.Root.GetElement(0)).InitStep);
                var readBranch = (ISFCBranch)read.Root.GetElement(2);
                Assert.True(readBranch.Parallel);
                var readStep = (ISFCStep)readBranch.GetSegment(0).GetElement(0);
                Assert.False(readStep.InitStep);
                ISFCActionAssociation readAA = readStep.GetActionAssociation(0);
                Assert.Equal("S", Text(readAA.Qualifier));
                // Ids are unique and lead back to the items and the elements holding them.
                Assert.Same(readAA, read.FindItem(readAA.Id));
                Assert.Same(readStep, read.FindItem(readAA.IdParent));
                Assert.Same(readAA, read.GetElement(readAA.Qualifier));
                // The position text for the name's Id is the association's name.
                Assert.Equal("Valve", ((SFCImplementationObject)read).GetPositionText(readAA.Name.Id));

                var labels = (IInputAssistantCategory)ComponentManager.Singleton.CreateInstance(JUMP_LABELS);
                // Labels in chart order: the top-level step Init, then the branch by its name
                // Both, then the step Fill inside it; transitions and jumps add none.
                Assert.Equal(new[] { "Init", "Both", "Fill" }, labels.GetItems(false, project.Handle, guid).Select(i => i.Name).ToArray());
            }
        }

        [Fact]
        public void EachElementKindGetsTheAttributesOfItsKindOnly()
        {
            ISFCElementFactory2 factory = Elements;
            ISFCStep step = factory.CreateStep();
            Assert.False(step.InitStep);
            // A new step is not initial and has an empty minimum time.
            Assert.Equal("", Text(step.MinTime));
            Assert.Equal("NS.SFCStepType", step.GetVariableType("NS"));
            Assert.False(((ISFCBranch)factory.Create(typeof(ISFCBranch))).Parallel);
            var transition = (SFCElement)factory.CreateTransition();
            // Transitions have no minimum-time attribute, so GetAttribute gives null; they do have
            // a monitoring attribute, set to 0.
            Assert.Null(transition.GetAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_MINTIME));
            Assert.Equal("0", transition.GetAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_MONITORING).Value.Value);
            // The enumeration's entries come from the template that 035's template manager keeps.
            Assert.Equal("Unspecified", ((PELTELOR.ElreVia.Core.Components.IEnumValue)transition.GetAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_SYMBOL).Value).ValueName);
            // Where GetAttribute would give null, GetMandatoryAttribute throws instead; a jump has
            // no qualifier.
            Assert.Throws<InvalidOperationException>(() => ((SFCElement)factory.CreateJump()).GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_QUALIFIER));
            // A type that is no element kind gives null rather than an exception.
            Assert.Null(factory.Create(typeof(string)));
            Assert.Equal("ActionAssociation", factory.GetElementClassKey(factory.CreateActionAssociation()));
        }

        [Fact]
        public void ACloneOfASegmentCarriesItsElementsUnderItsOwnId()
        {
            var segment = (SFCSegment)Elements.CreateSegment();
            // With the segment's Id at 5, the cloned step reports 5 as its parent; after the
            // original's Id changes to 7, the original's own step reports 7.
            segment.Id = 5;
            segment.AppendElement(Elements.CreateStep());
            var copy = (SFCSegment)segment.Clone();
            // The clone holds new element objects, not the original's.
            Assert.NotSame(segment.GetElement(0), copy.GetElement(0));
            Assert.Equal(5, copy.GetElement(0).IdParent);
            segment.Id = 7;
            Assert.Equal(7, segment.GetElement(0).IdParent);
        }

        [Fact]
        public void AnElementListFindsItsElementsByIdAndTellsOfEachChange()
        {
            var list = new SFCElementList();
            var events = new List<string>();
            SFCElementEventHandler added = (sender, e) => events.Add("+" + e.Element.Id);
            SFCElementEventHandler removed = (sender, e) => events.Add("-" + e.Element.Id);
            list.ElementAdded += added;
            list.ElementRemoved += removed;
            var a = (SFCStep)Elements.CreateStep();
            a.Id = 1;
            var b = (SFCJump)Elements.CreateJump();
            b.Id = 2;
            // Add returns the index the element took: 0, then 1.
            Assert.Equal(0, list.Add(a));
            Assert.Equal(1, list.Add(b));
            Assert.Equal(1, list.IndexOf(2));
            // No element has Id 9, so nothing is removed and no event is raised.
            list.Remove(9);
            // Replacing a with b raises a removal for a and an addition for b, giving -1 and +2
            // after +1 and +2.
            list[0] = b;
            // The null throws before any event is raised, so the list of events stays at four.
            Assert.Throws<ArgumentNullException>(() => list.Insert(0, null));
            Assert.Equal(new[] { "+1", "+2", "-1", "+2" }, events);
            // Keeps both handler delegates reachable until the events have been checked.
            GC.KeepAlive(added);
            GC.KeepAlive(removed);
        }

        [Fact]
        public void TheQualifiersAreTheBooleanInputsOfTheActionControlBlock()
        {
            var category = (QualifierInputAssistantCategory)ComponentManager.Singleton.CreateInstance(new Guid("{34EC8F59-E7F5-49ca-9CB3-12A62137035F}"));
            using (var project = new TestProject())
            {
                Guid application = project.AddApplication();
                // The POU is placed below the application that the action control block is added
                // to next.
                Guid seq = SystemInstances.ObjectMgr.AddObject(project.Handle, application, Guid.NewGuid(), CreateSFCPOU(), "Seq", -1);
                // Without the action control block there are no qualifiers.
                Assert.True(category.IsEmpty(project.Handle, seq));
                // The block's BOOL inputs N, R0, S0 and L become the qualifiers N, R, S and L in
                // declaration order; the TIME input T gives none.
                project.AddPOU(application, "SFCActionControl", "FUNCTION_BLOCK SFCActionControl\nVAR_INPUT\n\tN, R0, S0, L : BOOL;\n\tT : TIME;\nEND_VAR\n", "");
                Assert.Equal(new[] { "N", "R", "S", "L" }, category.GetItems(false, project.Handle, seq).Select(i => i.Name));
            }
        }
    }
}
