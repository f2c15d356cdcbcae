/*
 * Tests parts of the visualization editor through the engine's component host. It looks up batch
 * commands by their words, saves an offline paint command stream through an archive writer and
 * loads it back through a reader, and builds forms from type guids. It also covers the hotkey key
 * mapping, the printf formatter, the frame-parameter node and the date/timestamp conversion. Only
 * the command, archive and date tests call SystemInstances.Engine.Initialize first, because they
 * reach the command manager, the component manager and the engine through static singletons. The
 * Collection attribute puts these tests with the others that share the engine, so xUnit runs them
 * one after another and never in parallel.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualEditor.VisualElemList;
using PELTELOR.ElreVia.VisualEditor.Wizards.Trace;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace Tests.P113
{
    /// <summary>The visualization editor's commands and object kinds, as the host creates them.</summary>
    [Collection("Projects of the engine")]
    public class VisualEditorTests
    {
        [Theory]
        [InlineData("visual selectall", typeof(VisualSelectAll))]
        [InlineData("visual groupelements", typeof(GroupVisualElementsCommand))]
        [InlineData("visual tracewizard", typeof(TraceWizardCommand))]
        [InlineData("visual trendwizard", typeof(PELTELOR.ElreVia.VisualEditor.Wizards.Trend.TrendWizardCommand))]
        [InlineData("visual alarmtablewizard", typeof(PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable.AlarmTableWizardCommand))]
        public void ACommandIsFoundByItsBatchWordsAndRunsWithoutAnOpenEditor(string stWords, Type commandType)
        {
            SystemInstances.Engine.Initialize();
            string[] arguments;
            // The words are split on spaces, for example {"visual", "selectall"}, and
            // FindBatchCommand fills arguments as well as returning the command. Those arguments
            // are passed unchanged to ExecuteBatch, and no editor is opened, so the command must
            // run to the end without one.
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(stWords.Split(' '), out arguments);
            // Assert.IsType wants the exact type, so a subclass of the expected command would fail
            // here.
            Assert.IsType(commandType, command);
            command.ExecuteBatch(arguments);
        }

        [Fact]
        public void AnOfflinePaintCommandStreamIsSavedAndReadBack()
        {
            SystemInstances.Engine.Initialize();
            // The stream is made through the component manager from the guid of its
            // TypeGuidAttribute, and nothing is added to it, so an empty stream is what gets
            // saved.
            object stream = ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(OfflinePaintCommandStream)).Guid);
            var memory = new MemoryStream();
            var writer = (IArchiveWriter)ComponentManager.Singleton.CreateInstance(new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}"));
            // The writer comes from a fixed type guid, is cast to IArchiveWriter and writes
            // Unicode into the memory stream before Save is called.
            writer.Initialize(memory, Encoding.Unicode);
            writer.Save((IArchivable)stream);
            var reader = (IArchiveReader)ComponentManager.Singleton.CreateInstance(new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}"));
            reader.Initialize(new MemoryStream(memory.GetBuffer()));
            // Load must give back an OfflinePaintCommandStream again, and since no command was
            // added before saving, its AllCommands must be empty.
            var read = Assert.IsType<OfflinePaintCommandStream>(reader.Load());
            Assert.Empty(read.AllCommands);
        }

        [Theory]
        [InlineData("{5E1693DA-81D9-4633-A0F4-0561923CD6C5}")] // the visualization navigator
        [InlineData("{7119385E-61FE-4456-873B-8746B55A0048}")] // the element list
        [InlineData("{6A4AB60C-A1D1-4a3d-91C3-C41798FF1D40}")] // the hotkeys editor
        [InlineData("{ABD4E352-4BD3-4CC6-8F92-39CAACF0BD6F}")] // the instance editor
        public void AFormIsCreatedFromItsResourceSet(string stTypeGuid)
        {
            // Each guid must yield a Control from the component manager, which the using disposes.
            // A non-empty Controls collection shows that the child controls were built when the
            // form was created.
            using (var control = (Control)ComponentManager.Singleton.CreateInstance(new Guid(stTypeGuid)))
                Assert.NotEmpty(control.Controls);
        }

        [Fact]
        public void AnElementListLoadThatFailsTellsItsCaller()
        {
            // Load with both arguments null must let a NullReferenceException reach the caller
            // rather than end quietly.
            Assert.Throws<NullReferenceException>(() => new VisualElemListModel().Load(null, null));
        }

        [Fact]
        public void KeysAndModifiersAreMappedToTheHotkeyCodesTheRuntimeReads()
        {
            // Letter keys map as an offset from HEK_A: C is the third letter, so the code is HEK_A
            // + 2.
            Assert.Equal((uint)HotkeysKeyCode.HEK_A + 2, OnlineKeyMapping.MapKey(Keys.C));
            Assert.Equal((uint)HotkeysKeyCode.HEK_0 + 7, OnlineKeyMapping.MapKey(Keys.D7));
            // F24 is the 24th function key, 23 after F1, so it maps to HEK_F1 + 23.
            Assert.Equal((uint)HotkeysKeyCode.HEK_F1 + 23, OnlineKeyMapping.MapKey(Keys.F24));
            // A key with no hotkey code, such as LWin, maps to 0.
            Assert.Equal(0u, OnlineKeyMapping.MapKey(Keys.LWin));
            // Modifier keys map flag by flag, so Control|Shift becomes HOT_C|HOT_S, and no
            // modifier at all maps to 0.
            Assert.Equal((uint)(HotkeyModifiers.HOT_C | HotkeyModifiers.HOT_S), OnlineKeyMapping.MapModifieres(Keys.Control | Keys.Shift));
            Assert.Equal(0u, OnlineKeyMapping.MapModifieres(Keys.None));
        }

        [Fact]
        public void PrintfWritesTheTextBetweenSpecifiersOnlyOnce()
        {
            // Each %s takes the next argument in turn, and the literal " of " lies between the
            // second and third specifier, so the result is "1" + "2" + " of " + "3", with " of "
            // written once.
            Assert.Equal("12 of 3", new PELTELOR.ElreVia.VisualEditor.IntegratedVisu.PrintFImplementation("%s%s of %s").Printf("1", "2", "3"));
        }

        [Fact]
        public void PrintfWritesAnUnsignedValueAboveTheSignedRangeInHex()
        {
            // 4294967295 is uint.MaxValue, above int.MaxValue 2147483647, so read as signed it
            // would be -1; as unsigned, %x prints it as the eight hex digits ffffffff.
            Assert.Equal("ffffffff", new PELTELOR.ElreVia.VisualEditor.IntegratedVisu.PrintFImplementation("%x").Printf(4294967295u));
        }

        [Fact]
        public void AHiddenMemberOfAStructuredParameterIsNotListedForTheFrameUpdate()
        {
            var parameter = new StructuredTypeNode(null, "st", false, null, null, null);
            foreach (string stName in new[] { "shown", "hidden" })
                parameter.AddChild(new BasicTypeNode(parameter, stName, null, true, null, null));
            ((TypeNodeAttributes)parameter.GetChild(1).Attributes).AddAttribute("Visible", "FALSE");
            // The model's constructors need a frame whose references changed; the node only keeps it.
            var model = (UpdateFrameParametersModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(UpdateFrameParametersModel));
            // The structured node has two basic children, and only the second, at index 1, is
            // marked Visible FALSE. The variable node built over the uninitialized model must
            // therefore list just one child.
            Assert.Equal(1, new UpdateFrameParametersVariableNode(model, null, parameter, true).ChildCount);
        }

        /// <summary>A date as the generated code of a visualization hands it.</summary>
        class SysTimeDate : ISysTimeDate3
        {
            /// <summary>
            /// The fields start at 0, so a date set only from year to minute has 0 seconds and 0
            /// milliseconds.
            /// </summary>
            public int Year, Month, Day, Hour, Minute, Second, Millisecond;
            /// <summary>
            /// Each Set_ and Get_ pair writes and reads one field, so the values the conversion
            /// writes can be checked field by field.
            /// </summary>
            public void Set_wyear(int n) { Year = n; }
            public void Set_wmonth(int n) { Month = n; }
            public void Set_wday(int n) { Day = n; }
            public void Set_whour(int n) { Hour = n; }
            public void Set_wminute(int n) { Minute = n; }
            public void Set_wsecond(int n) { Second = n; }
            public void Set_wmilliseconds(int n) { Millisecond = n; }
            public int Get_wyear() { return Year; }
            public int Get_wmonth() { return Month; }
            public int Get_wday() { return Day; }
            public int Get_whour() { return Hour; }
            public int Get_wminute() { return Minute; }
            public int Get_wsecond() { return Second; }
            public int Get_wmilliseconds() { return Millisecond; }
        }

        [Fact]
        public void ADateInTheLastHourOfTheDayIsConvertedToATimestampAndBack()
        {
            SystemInstances.Engine.Initialize();
            var externals = new PELTELOR.ElreVia.VisualEditor.IntegratedVisu.RequiredExternalMethods();
            var back = new SysTimeDate();
            // The date is turned into a high-resolution timestamp and straight back into a second
            // SysTimeDate. An hour of 23 must survive both steps without rolling the day from 15
            // to 16.
            externals.VisuFctConvertHighResToDate(externals.VisuFctConvertDateToHighRes(new SysTimeDate { Year = 2021, Month = 1, Day = 15, Hour = 23, Minute = 30 }), back);
            externals.Dispose();
            // The fields are compared as one array in the order year, month, day, hour, minute,
            // second, millisecond. Seconds and milliseconds were never set, so they must come back
            // as 0.
            Assert.Equal(new[] { 2021, 1, 15, 23, 30, 0, 0 }, new[] { back.Year, back.Month, back.Day, back.Hour, back.Minute, back.Second, back.Millisecond });
        }
    }
}
