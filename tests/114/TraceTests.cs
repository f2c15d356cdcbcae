/*
 * Checks trace packets and the trace components of the visual elements. It saves a trend
 * recording's packet with the project, builds the compare trees of a packet and of its variables,
 * takes a value over from the compare, and uses the application editor with a trend filter. It
 * also converts a recorded trace into a packet, exercises the trace configuration editor and
 * round-trips an editor position. NewPacket builds the sample packet that five of the project
 * tests start from: task MainTask, trigger PLC_PRG.bStart on a rising edge, and one variable
 * PLC_PRG.rPressure with line width 3. Components are created by type guid through Create.
 * TraceTests runs on a TaskProject with its project, _app and _om, while TraceElementTests creates
 * its components without a project.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.RendererEditor.Application;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using Xunit;
using ITraceMgrPacket = PELTELOR.ElreVia.VisualElem.ITraceMgrPacket;
using ITraceMgrVariable = PELTELOR.ElreVia.VisualElem.ITraceMgrVariable;

namespace Tests.P114
{
    /// <summary>A data source that has browsed three applications and the trend recording managers of the first and the last.</summary>
    public class BrowsedDataSource : Tests.P078.TestObject, IDataSourceObject
    {
        /// <summary>
        /// Each Manager names one application and reports no trend recordings.
        /// </summary>
        class Manager : PELTELOR.ElreVia.DataSourcesObject.Provider.IAdditionalBrowseInfo, PELTELOR.ElreVia.DataSourcesObject.Provider.ITrendRecordingManagerInfo
        {
            public string Application { get; set; }
            public ITrendRecordingInfo[] GetTrendRecordings() { return new ITrendRecordingInfo[0]; }
        }

        public IEnumerable<string> Applications { get { return new[] { "Dev.App1", "Dev.App2", "Dev.App3" }; } }
        /// <summary>
        /// Three applications are listed, but managers exist only for Dev.App1 and Dev.App3, so
        /// Dev.App2 is the one without a trend recording manager.
        /// </summary>
        public IEnumerable<PELTELOR.ElreVia.DataSourcesObject.Provider.IAdditionalBrowseInfo> LastAdditionalBrowseInfoResult { get { return new[] { new Manager { Application = "Dev.App1" }, new Manager { Application = "Dev.App3" } }; } }
        public IProviderSettings ProviderSettings { get { return null; } }
    }

    /// <summary>The trace objects of the visual elements: the packet of a trend recording or trace element and its variables.</summary>
    [Collection("Projects of the engine")]
    public class TraceTests : Tests.P104.TaskProject
    {
        const string TRACE_MGR_PACKET = "{FEE3662D-4A4F-4476-A66F-BBAB4723D827}";
        const string TRACE_MGR_VARIABLE = "{0EB41098-5220-4127-8787-FE04D49C366B}";

        static T Create<T>(string guid)
        {
            return (T)ComponentManager.Singleton.CreateInstance(new Guid(guid));
        }

        /// <summary>A packet as the visual editor makes one: created by its type guid, then its default instance.</summary>
        static ITraceMgrPacket NewPacket()
        {
            // The component created from the type guid serves only to call CreateDefaultInstance,
            // and the packet that call returns is the one filled in and returned.
            ITraceMgrPacket packet = Create<PELTELOR.ElreVia.VisualElem.ITraceMgrPacket3>(TRACE_MGR_PACKET).CreateDefaultInstance();
            packet.TaskName = "MainTask";
            packet.TriggerVariable = "PLC_PRG.bStart";
            packet.TriggerEdge = TriggerEdge.Rising;
            // The variable is made from its own type guid and cast to ITraceMgrVariable5 for
            // LineWidth before being added to the packet.
            var variable = Create<ITraceMgrVariable5>(TRACE_MGR_VARIABLE);
            variable.VariableName = "PLC_PRG.rPressure";
            variable.LineWidth = 3;
            packet.AddVariable(variable);
            return packet;
        }

        static IEnumerable<string> Texts(IDiffGenericNode node)
        {
            return Nodes(node).Select(n => n.GetString());
        }

        static IEnumerable<IDiffGenericNode> Nodes(IDiffGenericNode node)
        {
            // The tree is walked depth first, each node before its children and each child's
            // subtree finished before the next; Texts maps that sequence to the nodes' display
            // strings.
            return new[] { node }.Concat(node.ChildNodes.SelectMany(Nodes));
        }

        /// <summary>The packet compare's parent, as the visualization's compare is: it gives the packet to modify.</summary>
        class PacketParent : IDiffGenericContentProviderBase, ITraceMgrPacketDiffGenericContentProvider
        {
            public ITraceMgrPacket Packet;
            public bool AcceptSingle(IDiffGenericNodePair selection) { return false; }
            public bool CanAcceptSingle(IDiffGenericNodePair selection) { return false; }
            /// <summary>
            /// GetPacket returns the same Packet whatever object it is given, so a value the
            /// compare assigns lands in that packet. Both Accept methods refuse every single
            /// selection.
            /// </summary>
            public ITraceMgrPacket GetPacket(IObject modifiableObject) { return Packet; }
        }

        [Fact]
        public void APacketOfATrendRecordingIsSavedAndReadBackWithItsVariableAndAppearance()
        {
            Guid manager = Tests.P110.TrendRecordingTests.AddManager(_project.Handle);
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C0276A0A-2E1D-4017-8519-63C88BE435FB}"));
            // The factory makes the trend recording object from an empty argument array, and
            // AddObject then places it under the manager that Tests.P110 adds.
            var trend = (ITrendRecordingObject2)factory.Create(new string[0]);
            trend.Packet = NewPacket();
            Guid guid = _om.AddObject(_project.Handle, manager, Guid.NewGuid(), (IObject)trend, "Trend", -1);
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(path);
            ITraceMgrPacket read = Read<ITrendRecordingObject2>(guid).Packet;
            // IsType wants the exact class, so the loaded packet must be a TraceMgrPacket.
            Assert.IsType<PELTELOR.ElreVia.VisualElem.Trace.Objects.TraceMgrPacket>(read);
            Assert.Equal("MainTask", read.TaskName);
            Assert.Equal(TriggerEdge.Rising, read.TriggerEdge);
            var variable = (ITraceMgrVariable5)read.Variables.Single();
            Assert.Equal("PLC_PRG.rPressure", variable.VariableName);
            Assert.Equal(3, variable.LineWidth);
            // DisplayVariableName was never set by NewPacket, yet it must read true after loading,
            // as must an existing time axis in Appearance.
            Assert.True(variable.DisplayVariableName);
            Assert.NotNull(read.Appearance.TimeAxis);
        }

        [Fact]
        public void ThePacketsCompareTreeShowsItsTriggerAndTaskAndTheVariablesTreeItsVariables()
        {
            ITraceMgrPacket packet = NewPacket();
            var packetContext = Create<ITraceMgrPacketDiffGenericSnippetContext>("{42E59DF8-936E-44D7-A9CA-675E7303D004}");
            packetContext.Packet = packet;
            // The packet tree comes from a snippet provider that is given a context holding the
            // packet, with null as the first argument of GetTree.
            var packetTree = Create<IDiffGenericSnippetProvider>("{60B857A3-520F-442C-8FDF-572FCD1EC806}").GetTree(null, packetContext);
            Assert.Contains("MainTask", Texts(packetTree));
            Assert.Contains("PLC_PRG.bStart", Texts(packetTree));

            var variableContext = Create<ITraceMgrVariableDiffGenericSnippetContext>("{B50AC343-8FFC-416D-8042-F9E7FC60D032}");
            // The variables tree uses a separate context and provider, fed with the packet's
            // variable list.
            variableContext.SetVariables(packet.Variables);
            var variableTree = Create<IDiffGenericSnippetProvider>("{6460ACC1-7A18-43FB-A5EC-F6444B61C664}").GetTree(null, variableContext);
            Assert.Contains("PLC_PRG.rPressure", Texts(variableTree));
        }

        [Fact]
        public void AnAxisColourTakenOverInThePacketsCompareIsWrittenToTheTargetPacket()
        {
            ITraceMgrPacket source = NewPacket();
            // Only the source's time-axis colour is changed; the target packet starts as an
            // ordinary NewPacket.
            source.Appearance.TimeAxis.Color = Color.FromArgb(255, 1, 2, 3);
            var target = new PacketParent { Packet = NewPacket() };
            var packetContext = Create<ITraceMgrPacketDiffGenericSnippetContext>("{42E59DF8-936E-44D7-A9CA-675E7303D004}");
            packetContext.Packet = source;
            var provider = Create<IDiffGenericSnippetProvider>("{60B857A3-520F-442C-8FDF-572FCD1EC806}");
            // Parent gives the provider the PacketParent, whose GetPacket supplies the packet that
            // an assignment writes to.
            provider.Parent = target;
            // The node is found by the colour's ToString text, and Single requires that no other
            // node in the tree shows that same text.
            var colour = (PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes.EditableDiffNode)Nodes(provider.GetTree(null, packetContext)).Single(n => n.GetString() == source.Appearance.TimeAxis.Color.ToString());
            // Assigning the node's own value writes the source colour into target.Packet, the
            // packet GetPacket returns.
            colour.AssignValue(null, colour.Value);
            Assert.Equal(source.Appearance.TimeAxis.Color, target.Packet.Appearance.TimeAxis.Color);
        }

        [Fact]
        public void TheApplicationEditorOfATrendSelectsNoApplicationForAValueItsFilterLeavesOut()
        {
            // The data source is added at the project root under the name Source, the name the
            // editor factory is given.
            _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new BrowsedDataSource(), "Source", -1);
            PELTELOR.ElreVia.PropertyView.IPropertyViewEditor editor = new ApplicationEditorFactory(null, _project.Handle, "Source", null, new TrendRecordingApplicationFilter()).CreatePropertyViewEditor(Guid.Empty);
            var node = new PELTELOR.ElreVia.VisualEditor.PropertyViewNodeDescription("Dev.App2", null, new Rectangle(0, 0, 200, 20), Color.Black, Color.White, System.Windows.Forms.HorizontalAlignment.Left);
            bool bEditComplete = false;
            var comboBox = (System.Windows.Forms.ComboBox)editor.BeginEdit(node, 0, '\0', ref bEditComplete);
            // The combo box offers two items, one fewer than the three applications the source
            // lists, because the trend filter leaves out Dev.App2.
            Assert.Equal(2, comboBox.Items.Count);
            // AcceptEdit still returns the node's value Dev.App2, even though it is not among the
            // items.
            Assert.Equal("Dev.App2", editor.AcceptEdit(node, comboBox));
        }

        [Fact]
        public void ARecordedTraceIsConvertedIntoAPacketWithUnchangedGraphTypes()
        {
            Guid trace = Add(_app, "Trace", "{F7AA3620-8073-4c91-B6EC-86ED9EB60303}");
            // Modify sets task FastTask, a falling edge and microseconds on the record and adds
            // one variable whose nGraphType is 3.
            Modify<ITraceObject6>(trace, to =>
            {
                ITraceRecord record = to.Record;
                record.stTaskName = "FastTask";
                record.teTriggerEdge = TriggerEdge.Falling;
                record.bMicroSeconds = true;
                ITraceVariable recorded = to.CreateTraceVariable();
                recorded.stVariableName = "PLC_PRG.nCount";
                recorded.nGraphType = 3;
                record.VariableList.Add(recorded);
                ((TraceRecord)record).AssureDiagramConfiguration();
            });

            // The converter is created by type guid and reads the trace object again, after the
            // modification.
            ITraceMgrPacket packet = Create<ITraceObjectConverter>("{7C8294A7-ADFB-47C3-A567-E5D2D1CDE595}").Convert(Read<ITraceObject6>(trace));
            Assert.Equal("FastTask", packet.TaskName);
            Assert.Equal(TriggerEdge.Falling, packet.TriggerEdge);
            // bMicroSeconds set to true must become exactly the flag TIMEBASE_CYCLE_US, with no
            // other flag.
            Assert.Equal(PacketFlags.TIMEBASE_CYCLE_US, packet.PacketFlags);
            ITraceMgrVariable variable = packet.Variables.Single();
            Assert.Equal("PLC_PRG.nCount", variable.VariableName);
            // nGraphType 3 must come out as EGraphType.Unchanged.
            Assert.Equal(EGraphType.Unchanged, variable.GraphType);
        }

        [Fact]
        public void TheTraceConfigurationEditorEditsACopyOfThePacket()
        {
            ITraceMgrPacket packet = NewPacket();
            var editor = Create<PELTELOR.ElreVia.Controls.ITraceConfigEditor2>("{3C7CC765-B8CE-4576-B785-BE34F3BAAF87}");
            try
            {
                editor.Initialize(_project.Handle, _app, Guid.Empty, packet, ETraceMgrPacketConsumer.eVisuAndConfigDialog, null, false);
                ITraceMgrPacket saved = editor.SaveChanges();
                // SaveChanges must return a different object from the packet given to Initialize,
                // carrying the same task and variable.
                Assert.NotSame(packet, saved);
                Assert.Equal("MainTask", saved.TaskName);
                Assert.Equal("PLC_PRG.rPressure", saved.Variables.Single().VariableName);
            }
            finally
            {
                ((IDisposable)editor).Dispose();
            }
        }

        [Fact]
        public void AClosedTraceConfigurationEditorNoLongerListensForAddedObjects()
        {
            // Reads the non-public ObjectAdded field of _om by reflection and lists the Target of
            // each attached handler. If no handler were attached the field would be null and the
            // call would throw.
            Func<object[]> listeners = () => ((Delegate)_om.GetType().GetField("ObjectAdded", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(_om)).GetInvocationList().Select(d => d.Target).ToArray();
            object[] before = listeners();
            var editor = Create<PELTELOR.ElreVia.Controls.ITraceConfigEditor2>("{3C7CC765-B8CE-4576-B785-BE34F3BAAF87}");
            editor.Initialize(_project.Handle, _app, Guid.Empty, NewPacket(), ETraceMgrPacketConsumer.eVisuAndConfigDialog, null, false);
            // The handler targets that Initialize attached are those that were not present before
            // it ran.
            object[] added = listeners().Except(before).ToArray();
            ((IDisposable)editor).Dispose();
            Assert.NotEmpty(added);
            // Initialize must have attached at least one handler, and after Dispose none of those
            // targets may still be attached.
            Assert.Empty(added.Intersect(listeners()));
        }

        [Fact]
        public void TheEditorPositionOfAVariableCarriesItsIndexAndOtherPositionsNone()
        {
            var calculator = Create<PELTELOR.ElreVia.VisualElem.Trace.IEditorPositionCalculator>("{DF6123DF-B1B6-4A36-A150-C6E6EFF886A8}");
            int index;
            // CalculateEditorPosition combines a position and an index into one value, and
            // DetermineEditorPosition recovers both.
            EEditorPosition position = calculator.CalculateEditorPosition(EEditorPosition.EP_REPLACE_SELECTED_VARIABLE, 3);
            Assert.Equal(EEditorPosition.EP_REPLACE_SELECTED_VARIABLE, calculator.DetermineEditorPosition(position, out index));
            Assert.Equal(3, index);
            position = calculator.CalculateEditorPosition(EEditorPosition.epRecordCondition, 3);
            Assert.Equal(EEditorPosition.epRecordCondition, calculator.DetermineEditorPosition(position, out index));
            // For epRecordCondition the index 3 is not carried, so DetermineEditorPosition gives
            // -1.
            Assert.Equal(-1, index);
        }
    }
    /// <summary>The trace element's delegate and the trend element's format pattern defaults.</summary>
    public class TraceElementTests
    {
        class Member : IVisualElemMember
        {
            public object Value { get; set; }
            /// <summary>
            /// Id is always 0, so only Value is of use to the tests.
            /// </summary>
            public long Id { get { return 0; } }
        }

        /// <summary>The members of an element that is no generic visual element, created on first read.</summary>
        class Members : IVisualElemMemberProvider
        {
            public readonly Dictionary<string, Member> ByPath = new Dictionary<string, Member>();

            public IVisualElemMember GetVisualElemMember(string stPath, bool bCreate, object initValue)
            {
                Member member;
                // A missing path is added only when bCreate is true, with initValue as its value;
                // otherwise null is returned for it.
                if (!ByPath.TryGetValue(stPath, out member) && bCreate)
                    ByPath[stPath] = member = new Member { Value = initValue };
                return member;
            }

            public IVisualElemMember GetVisualElemMember(long id, string stCompletePath, bool bCreate, object value) { return null; }
            public string GetCompletePath(PELTELOR.ElreVia.PropertyView.IPropertyViewNode node) { return null; }
        }

        [Fact]
        public void ANewTraceElementGetsTheDefaultSizeOfATrace()
        {
            // Members starts empty, so the size entries exist only because AfterCreate of the
            // delegate, created by type guid, asked for them with create.
            var members = new Members();
            ((IVisualElemDelegate)ComponentManager.Singleton.CreateInstance(new Guid("{CDDEB3E8-A32F-4999-8EED-29B0187EA19D}"))).AfterCreate(members);
            // The default trace size must be 300 high and 500 wide.
            Assert.Equal(300, members.ByPath["m_StaticPosition.iHeight"].Value);
            Assert.Equal(500, members.ByPath["m_StaticPosition.iWidth"].Value);
        }

        [Fact]
        public void TheTrendsTimeAndDatePatternsStartFromTheCulture()
        {
            var time = (IInitialValueProvider)ComponentManager.Singleton.CreateInstance(new Guid("{75F08C9B-2E89-447D-A28A-826A9BCA2C05}"));
            var date = (IInitialValueProvider)ComponentManager.Singleton.CreateInstance(new Guid("{DEB51002-F65A-44BF-A607-77172AFA1887}"));
            // The time pattern is the current culture's LongTimePattern with ":ms" appended, and
            // the date pattern is ShortDatePattern as it is. Under en-US, for example, these are
            // "h:mm:ss tt:ms" and "M/d/yyyy".
            Assert.Equal(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern + ":ms", time.GetInitialValue(null));
            Assert.Equal(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, date.GetInitialValue(null));
        }
    }
}
