/*
 * Tests the network variable settings of a global variable list, the cleanup of a persistent
 * configuration's event handler, and the offset check of a persistent memory segment. Objects are
 * created from their type guids and saved and read back through helpers of the application object
 * tests. Settings are compared with HasEqualSettings, and parameters are set and read by name,
 * where a null value removes a parameter.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using Tests.P034;
using Xunit;

namespace Tests.P059
{
    public class GVLObjectTests
    {
        [Fact]
        public void AListsNetworkVariablePropertiesAreSavedAndReadBack()
        {
            // A new list has no network variable properties until CreateNetVarProperties fills
            // them in and they are assigned.
            var gvl = ApplicationObjectTests.Create<IGVLObject2>("{ffbfa93a-b94d-45fc-a329-229860183b1d}");
            Assert.Null(gvl.NetVarProperties);
            var properties = (NetVarProperties)gvl.CreateNetVarProperties();
            // A new settings object gets two different, non-empty guids for its task start and end
            // slots, and starts disabled.
            Assert.NotEqual(Guid.Empty, properties.guidTaskStartSlot);
            Assert.NotEqual(properties.guidTaskStartSlot, properties.guidTaskEndSlot);
            Assert.False(properties.Enabled);
            properties.ProtocolName = "UDP";
            properties.TaskName = "MainTask";
            properties.ListIdentifier = "3";
            properties.SetParameterValue("Port", "1300");
            gvl.NetVarProperties = properties;
            // Assigning the filled-in settings to the list leaves them reported as enabled.
            Assert.True(gvl.NetVarProperties.Enabled);

            // The list goes through a save and read back, so every assert after this checks the
            // persisted copy.
            var read = ApplicationObjectTests.SaveAndReadBack(gvl).NetVarProperties;

            Assert.True(read.HasEqualSettings(properties));
            Assert.Equal("MainTask", read.TaskName);
            // The end slot guid, which HasEqualSettings does not expose, also survives the round
            // trip.
            Assert.Equal(properties.guidTaskEndSlot, ((NetVarProperties)read).guidTaskEndSlot);
            string stPort = "";
            Assert.True(read.GetParameterValue("Port", ref stPort));
            Assert.Equal("1300", stPort);
        }

        [Fact]
        public void SettingsDifferInAnyValueOrParameter()
        {
            var a = new NetVarProperties { ProtocolName = "UDP", TaskName = "T" };
            var b = new NetVarProperties { ProtocolName = "UDP", TaskName = "T" };
            Assert.True(a.HasEqualSettings(b));
            b.Interval = "T#100ms";
            Assert.False(a.HasEqualSettings(b));
            b.Interval = a.Interval;
            b.SetParameterValue("Port", "1202");
            Assert.False(a.HasEqualSettings(b));
            // Setting a parameter to null removes it: the settings are equal again,
            // GetParameterValue returns false and leaves its ref argument as it was.
            b.SetParameterValue("Port", null);
            Assert.True(a.HasEqualSettings(b));
            string stValue = "unchanged";
            Assert.False(b.GetParameterValue("Port", ref stValue));
            Assert.Equal("unchanged", stValue);
        }

        [Fact]
        public void APersistentConfigurationStopsHandlingRemovedObjectsOnceItsMetaObjectIsDisposed()
        {
            var config = ApplicationObjectTests.Create<IObject>("{E30A4CD7-CDF1-4FA7-87CB-E1A19D9893CB}");
            // Wrapping the configuration in a meta object and disposing it must detach the
            // configuration's handler from the object manager.
            new PELTELOR.ElreVia.ObjectManager.MetaObject(-1, Guid.NewGuid(), config, "Config").Dispose();
            var objectMgr = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr;
            // Reads the object manager's private ObjectRemoved delegate by reflection; a null
            // delegate has no handlers and is checked as an empty list.
            var removed = (Delegate)objectMgr.GetType().GetField("ObjectRemoved", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(objectMgr);
            Assert.DoesNotContain(removed?.GetInvocationList() ?? new Delegate[0], d => d.Target == config);
        }

        /// <summary>
        /// Cases: "16#0010" is 16, a multiple of 4; "24" is a multiple of 8; "16#0A" parses to 10
        /// but is not a multiple of 4; "-8" parses but is refused; "x12" does not parse and yields
        /// -1. The message is empty exactly when the offset is valid.
        /// </summary>
        [Theory]
        [InlineData("16#0010", 4, 16, true)]
        [InlineData("24", 8, 24, true)]
        [InlineData("16#0A", 4, 10, false)]
        [InlineData("-8", 4, -8, false)]
        [InlineData("x12", 4, -1, false)]
        public void ASegmentsOffsetIsANumberAlignedToThePointerSize(string stOffset, int nPointerSize, int nExpected, bool bValid)
        {
            var segment = ApplicationObjectTests.Create<PersistentGVLConfigMemorySegment>("{D309ABDC-DC92-4DCD-8880-AA6E350E0CDC}");
            segment.Offset = stOffset;
            int nOffset;
            string stMessage;
            Assert.Equal(bValid, segment.TryGetOffset(nPointerSize, out nOffset, out stMessage));
            Assert.Equal(nExpected, nOffset);
            Assert.Equal(bValid, stMessage == "");
        }
    }
}
