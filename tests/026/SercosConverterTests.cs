using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Tests.P026
{
    /// <summary>The Sercos III converter: an SDDML description becomes a device description.</summary>
    [Collection("Projects of the engine")]
    public class SercosConverterTests
    {
        internal static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(SercosConverterTests).Assembly.Location), "026", "Data");

        static IDeviceDescriptionConverter CreateConverter()
        {
            SystemInstances.Engine.Initialize();
            var factory = (IDeviceDescriptionConverterFactory)ComponentManager.Singleton.CreateInstance(new Guid("{CDDE0374-9EFD-401e-93C8-F19443FB60ED}"));
            Assert.IsType<Sercos3DeviceDescriptionConverterFactory>(factory);
            return factory.Create();
        }

        [Fact]
        public void AnSDDMLSlaveBecomesASlaveDeviceDescription()
        {
            IDeviceDescriptionConverter converter = CreateConverter();
            string stFile = Path.Combine(DataFolder, "IOCoupler.xml");
            using (Stream stream = File.OpenRead(stFile))
                Assert.True(converter.Import(stream, stFile));
            Assert.Equal(1, converter.DeviceDescriptionCount);
            var result = new MemoryStream();
            converter.GetDeviceDescription(0, result);
            var doc = new XmlDocument();
            doc.LoadXml(System.Text.Encoding.UTF8.GetString(result.ToArray()));
            Console.WriteLine(doc.OuterXml);
        }
    }
}
