using System;
using System.IO;
using System.Linq;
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

        /// <summary>Converts the SDDML file by the converter of the factory the host creates; the device descriptions it gives.</summary>
        internal static XmlDocument[] Convert(string stFile)
        {
            SystemInstances.Engine.Initialize();
            var factory = (IDeviceDescriptionConverterFactory)ComponentManager.Singleton.CreateInstance(new Guid("{CDDE0374-9EFD-401e-93C8-F19443FB60ED}"));
            Assert.IsType<Sercos3DeviceDescriptionConverterFactory>(factory);
            IDeviceDescriptionConverter converter = factory.Create();
            using (Stream stream = File.OpenRead(stFile))
            {
                if (!converter.Import(stream, stFile))
                    return null;
            }
            var result = new XmlDocument[converter.DeviceDescriptionCount];
            for (int i = 0; i < result.Length; i++)
            {
                var stream = new MemoryStream();
                converter.GetDeviceDescription(i, stream);
                result[i] = new XmlDocument();
                result[i].Load(new MemoryStream(stream.ToArray()));
            }
            return result;
        }

        static string[] Select(XmlDocument doc, string stPath, Func<XmlNode, string> value)
        {
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("d", doc.DocumentElement.NamespaceURI);
            return doc.SelectNodes(stPath, ns).Cast<XmlNode>().Select(value).ToArray();
        }

        [Fact]
        public void AnSDDMLSlaveBecomesASlaveWithItsModuleAndFunctionGroup()
        {
            XmlDocument doc = Convert(Path.Combine(DataFolder, "IOCoupler.xml")).Single();
            // The electronic label names the device: vendor code 42 as hex and the device id.
            Assert.Equal(new[] { "71", "2a_AB1" }, Select(doc, "//d:DeviceIdentification/d:Type|//d:DeviceIdentification/d:Id", n => n.InnerText));
            Assert.Equal(new[] { "IO Coupler", "Vendor" }, Select(doc, "(//d:DeviceInfo)[1]/d:Name|(//d:DeviceInfo)[1]/d:Vendor", n => n.InnerText));
            // The slave hangs below a master, the module of its I/O modul below the slave.
            Assert.Equal(new[] { "71 Common.SercosIIIMaster", "74 Common.SercosIIISlave", "72 Common.SercosIIISlave" },
                Select(doc, "//d:Connector", n => n.Attributes["moduleType"].Value + " " + n.Attributes["interface"].Value));
            // The module carries its type code and the function group of the eight inputs.
            Assert.Contains(Sercos3Constants.MODULTYPECODESOLL.ToString(), Select(doc, "//d:Connector[@moduleType='72']//d:Parameter", n => n.Attributes["ParameterId"].Value));
            Assert.Contains(Sercos3Constants.FUNCTIONGROUPSTARTID.ToString(), Select(doc, "//d:Connector[@moduleType='72']//d:Parameter", n => n.Attributes["ParameterId"].Value));
        }

        [Fact]
        public void AUsedSlotNamesItsModuleDeviceWhenTheDeviceIdHasASpace()
        {
            // The I/O modul is pluggable and used in slot 1, and the device id holds a space.
            string stFile = Path.Combine(Path.GetTempPath(), "026-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(stFile, File.ReadAllText(Path.Combine(DataFolder, "IOCoupler.xml")).Replace("<DeviceID>AB1</DeviceID>", "<DeviceID>AB 1</DeviceID>")
                .Replace("</IOModul>", "</IOModul>\n          <PluggableModuleTypeCode PluggableModuleTypeCode=\"1\" AllowedInSlots=\"1\" UsedInSlots=\"1\" />"));
            try
            {
                XmlDocument doc = Convert(stFile).Single();
                // The slot's module is the module device of the description.
                Assert.Equal(Select(doc, "//d:Modules/d:Module/d:ModuleId", n => n.InnerText), Select(doc, "//d:Slot//d:LocalModuleId", n => n.InnerText));
            }
            finally
            {
                File.Delete(stFile);
            }
        }

        [Fact]
        public void AFileThatIsNoSDDMLDescriptionGivesNoDevice()
        {
            string stFile = Path.Combine(Path.GetTempPath(), "026-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(stFile, "<Other />");
            try
            {
                Assert.Empty(Convert(stFile));
            }
            finally
            {
                File.Delete(stFile);
            }
        }
    }
}
