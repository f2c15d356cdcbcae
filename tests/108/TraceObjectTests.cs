/*
 * Checks the trace object through a task project. Every concrete type-guid class can be created by
 * the component manager. A configured trace and its record survive a save and reopen. The device
 * trace factory builds a record named after its object. Cross references and refactoring act at
 * encoded positions in the record. An old hashtable configuration is converted when read, and the
 * post-trigger sample count is derived from the buffer. The inherited _app, _project and _om
 * fields and the Add, Modify and Read helpers carry every test.
 */
using System;
using System.Collections;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.TraceObject.Refactoring;
using Tests.P089;
using Tests.P104;
using Xunit;

namespace Tests.P108
{
    /// <summary>
    /// Tests in one xunit collection never run in parallel with each other, so they can share the
    /// engine singletons.
    /// </summary>
    [Collection("Projects of the engine")]
    public class TraceObjectTests : TaskProject
    {
        /// <summary>
        /// Type guids given to Add; the second belongs to a component that the factory test casts
        /// to IObjectFactory.
        /// </summary>
        const string TRACE_OBJECT = "{F7AA3620-8073-4c91-B6EC-86ED9EB60303}";
        const string DEVICE_TRACE_FACTORY = "{91215326-F394-4a3a-86FA-9F56013E45B8}";

        [Fact]
        public void EachClassWithATypeGuidIsCreatedByTheComponentManager()
        {
            // Only concrete classes that carry TypeGuidAttribute themselves are checked, because
            // inherit is false. Assert.IsType demands exactly that type, so a subclass instance
            // would fail.
            foreach (Type type in typeof(TraceObject).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(TypeGuidAttribute), false)))
                Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
        }

        [Fact]
        public void ATraceWithItsRecordIsAddedSavedAndReadBack()
        {
            Guid trace = Add(_app, "Trace", TRACE_OBJECT);
            // Fills task, trigger, edge, buffer size and one variable, so that each can be
            // compared after the project is reopened.
            Modify<ITraceObject6>(trace, to =>
            {
                ITraceRecord rec = to.Record;
                rec.stTaskName = "MainTask";
                rec.stTriggerVariable = "PLC_PRG.bStart";
                rec.teTriggerEdge = TriggerEdge.Rising;
                rec.uiBufferEntries = 500;
                ITraceVariable tv = to.CreateTraceVariable();
                tv.stVariableName = "PLC_PRG.nCount";
                // The variable is in the list before AssureDiagramConfiguration runs; the check on
                // the first diagram below expects that diagram to reference it by guid.
                rec.VariableList.Add(tv);
                ((TraceRecord)rec).AssureDiagramConfiguration();
            });
            // The path is read before Close, because _project is replaced by the reopened project.
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            // Reassigning _project makes the following Read go to the reopened project, not the
            // closed one.
            _project = SystemInstances.Engine.Projects.OpenProject(path);
            var read = Read<ITraceObject6>(trace);
            Assert.IsType<TraceObject>(read);
            TraceRecord record = (TraceRecord)read.Record;
            Assert.Equal("MainTask", record.stTaskName);
            Assert.Equal(TriggerEdge.Rising, record.teTriggerEdge);
            Assert.Equal(500u, record.uiBufferEntries);
            ITraceVariable variable = record.VariableList.Single();
            Assert.Equal("PLC_PRG.nCount", variable.stVariableName);
            // The link from diagram to variable is stored by guid, so it must survive the round
            // trip.
            Assert.Equal(variable.guid, record.Diagrams[0].Variables.Single().RelatedVariableIdentification);
            Assert.True(read.TraceSettings is TraceSettings);
        }

        [Fact]
        public void TheDeviceTraceFactoryCreatesATraceWithOneDiagramNamedAfterTheObject()
        {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(DEVICE_TRACE_FACTORY));
            // The factory refuses the application as a parent, but Add below _app still succeeds
            // in the next step.
            Assert.False(factory.AcceptsParentObject(Read<IObject>(_app)));
            Guid trace = Add(_app, "DevTrace", DEVICE_TRACE_FACTORY);

            TraceRecord record = (TraceRecord)Read<ITraceObject6>(trace).Record;
            Assert.Equal("DevTrace", record.stRecordName);
            Assert.Equal(1, record.Diagrams.Count);
            // The default time axis ends at 10000.0, and the appearance holds the same axis
            // instance rather than an equal one.
            Assert.Equal(10000.0, record.TimeAxis.MaxVal);
            Assert.Same(record.TimeAxis, record.Appearance.TimeAxis);
        }

        [Fact]
        public void TheCrossReferencesOfATraceSkipBlankExpressions()
        {
            Add(_app, "Trace", TRACE_OBJECT);
            var provider = (ISimpleFilteredAdditionalCrossReferenceProvider)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(PELTELOR.ElreVia.TraceObject.Refactoring.AdditionalXRefs)).Guid);
            // A fresh trace has only blank expressions, so even a filter that accepts everything
            // yields no references.
            Assert.Empty(provider.ProvideAdditionalCrossReferences(s => true));
        }

        [Fact]
        public void RefactoringRenamesAndRemovesTheNamesAtTheirPositionsInTheRecord()
        {
            Guid trace = Add(_app, "Trace", TRACE_OBJECT);
            Modify<ITraceObject6>(trace, to =>
            {
                to.Record.stTriggerVariable = "PLC_PRG.bStart";
                foreach (string name in new[] { "PLC_PRG.nCount", "PLC_PRG.nOld" })
                {
                    ITraceVariable tv = to.CreateTraceVariable();
                    tv.stVariableName = name;
                    to.Record.VariableList.Add(tv);
                }
            });
            // The rename also implements the base rename and refactoring interfaces, so the casts
            // made during Perform succeed; nCount becomes nTotal.
            var rename = Fake.Of<IRefactoringRenameLanguageModelProvidingObjectOperation>(typeof(IRefactoringRenameOperation), typeof(IRefactoringOperation),
                "ObjectGuid", Guid.NewGuid(), "OldName", "nCount", "NewName", "nTotal");
            var remove = Fake.Of<IRefactoringRemoveVariableOperation>();
            // Offset 8 skips "PLC_PRG." (8 characters). The lengths match nCount (6), bStart (6)
            // and nOld (4). Variable index -1 marks the trigger rather than a plotted variable.
            var nodes = new[] { Node(0, InputPosition.PlotVariable, 6), Node(-1, InputPosition.TriggerVariable, 6), Node(1, InputPosition.PlotVariable, 4) };
            // The collection hands out the rename only for the first node and the remove for the
            // other two.
            var refs = Fake.Of<ICrossRefCollection>("GetEnumerator", (Func<object[], object>)(a => ((System.Collections.Generic.IEnumerable<ICrossReferenceNode>)nodes).GetEnumerator()),
                "GetOperationFor", (Func<object[], object>)(a => a[0] == nodes[0] ? (IRefactoringOperation)rename : remove));
            var refactoring = (ISupportExternalRefactoring)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(TraceRefactoring)).Guid);
            Assert.True(refactoring.Supports(typeof(IRefactoringRemoveVariableOperation), typeof(TraceObject), null));

            // Perform edits the object held for modification, and SetObject commits it. The result
            // is "PLC_PRG.nTotal", an emptied trigger, and variable 1 removed so that one variable
            // is left.
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, trace);
            Assert.True(refactoring.Perform(null, mo, refs));
            _om.SetObject(mo, true, null);

            ITraceRecord record = Read<ITraceObject6>(trace).Record;
            Assert.Equal("PLC_PRG.nTotal", record.VariableList.Single().stVariableName);
            Assert.Equal("", record.stTriggerVariable);
        }

        /// <summary>
        /// Builds a node whose access info points at a source position encoding variable index,
        /// input position and offset 8, with the given length.
        /// </summary>
        static ICrossReferenceNode Node(int nVar, InputPosition ip, short nLength)
        {
            var pos = Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition>("Position", TraceObject.EncodePosition(nVar, ip, 8), "Length", nLength);
            return Fake.Of<ICrossReferenceNode>("AccessInfo", Fake.Of<IAccessInfo>("Position", pos));
        }

        [Fact]
        public void AnOldStyleTraceIsConvertedIntoItsRecordWhenRead()
        {
            var to = new TraceObject();
            // The two hashtables stand for the old-style configuration that AfterDeserialize turns
            // into a record and settings.
            Hashtable data = to.TraceDataConfig, output = to.TraceOutputConfig;
            output["Trace Timer Duration"] = 250;
            data["Trace NumberOfVariables"] = 2;
            data["Trace Variable Name 0"] = "PLC_PRG.a";
            data["Trace Variable Name 1"] = "PLC_PRG.b";
            // Converts the variable count, the names indexed from 0 and the timer duration into
            // record variables and nRefreshDuration.
            to.AfterDeserialize();

            Assert.Equal(new[] { "PLC_PRG.a", "PLC_PRG.b" }, to.Record.VariableList.Select(v => v.stVariableName));
            Assert.Equal(250, to.TraceSettings.nRefreshDuration);
        }

        [Fact]
        public void PostTriggerSamplesAreThePartOfTheBufferBehindTheTriggerPosition()
        {
            // The trigger position is a percentage of the buffer: 1000 entries at 20 leave 1000 -
            // 200 = 800 samples after the trigger.
            var record = new TraceRecord { uiBufferEntries = 1000, byTriggerPosition = 20 };
            record.UpdatePostTriggerSamples();
            Assert.Equal(800u, record.uiPostTriggerSamples);
        }
    }
}
