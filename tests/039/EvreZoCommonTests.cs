using System;
using EvreZo.Common;
using EvreZo.Common.Firmware;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace Tests.P039
{
    public class EvreZoCommonTests
    {
        // The two classes of the part under a type guid: the component manager finds them in
        // 039's assembly; the firmware message has a plain constructor and is created by it (the
        // child default change takes its values in its only constructor).
        [Fact]
        public void ComponentManagerFindsTheEventArgsByTheirTypeGuids()
        {
            Assert.Equal(typeof(ChildDefaultValueChangedEventArgs),
                ComponentManager.Singleton.GetPlugInType(new Guid("{0A4A0A23-8738-42A3-AA84-F4BF514715A6}"), true));
            Assert.IsType<MessageReceivedEventArgs>(
                ComponentManager.Singleton.CreateInstance(new Guid("{06CD98E3-C08B-424F-A790-D5769EFAA289}")));
        }
    }
}
