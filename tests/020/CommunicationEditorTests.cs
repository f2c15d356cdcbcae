using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Tests.Part020
{
    public class CommunicationEditorTests
    {
        [Fact]
        public void TheFactoryOpensTheEditorOnADevice()
        {
            SystemInstances.Engine.Initialize();
            IDeviceCommunicationEditorFactory factory = (IDeviceCommunicationEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{9b787fc7-e6d5-4af3-9317-ee531a45193e}"));
            GenericDeviceObject device = GenericDeviceObject.FromDescriptionText(
                "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>Plc</Id><Version>1.0.0.0</Version></DeviceIdentification>"
                + "<DeviceInfo><Name>Plc</Name></DeviceInfo></Device></DeviceDescription>", null);
            Assert.Equal(-1, factory.GetMatch(device));
            var editor = factory.Create(device);
            Assert.NotNull(editor);
        }
    }
}
