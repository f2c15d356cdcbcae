/*
 * Reads a test GSDML file into the profile model and checks several things. It checks the file's
 * items, the language chosen for texts, a record's default bytes and the encoding of a date. It
 * also checks the device description made by the registered converter and the module type that a
 * builder makes from a module's submodules. Load opens the file, sets the culture and then
 * rebuilds the buffers, so lookups and texts answer in that language. Each test loads its own
 * model, so the one that changes a submodule's subslots affects no other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using Xunit;

namespace Tests.P025
{
    /// <summary>A GSDML file read into the description model and converted to device descriptions.</summary>
    public class GsdmlTests
    {
        /// <summary>
        /// The GSDML file is expected beside the test assembly, under 025/Data.
        /// </summary>
        internal static readonly string GsdmlFile = Path.Combine(Path.GetDirectoryName(typeof(GsdmlTests).Assembly.Location), "025", "Data", "GSDML-V2.3-Test-IO-20240101.xml");

        /// <summary>
        /// Returns a model read from the test file whose texts are resolved for the given culture
        /// name, such as "de" or "en".
        /// </summary>
        internal static ISO15745Profile Load(string stLanguage)
        {
            using (Stream stream = File.OpenRead(GsdmlFile))
            {
                ISO15745Profile gsd = ISO15745Profile.Load(stream);
                gsd.CultureInfo = new CultureInfo(stLanguage);
                gsd.RebuildBuffers();
                return gsd;
            }
        }

        [Fact]
        public void AGsdmlFileIsReadWithItsItemsAndTextsInTheCulturesLanguage()
        {
            ISO15745Profile gsd = Load("de");
            // The vendor ID is kept as the file's hexadecimal string, not parsed to a number.
            Assert.Equal("0x1234", gsd.ProfileBody.DeviceIdentity.VendorID);
            Assert.Equal(FamilyEnumT.IO, gsd.ProfileBody.DeviceFunction.Family.MainFamily);
            // Lookups take the item's ID from the file, here the access point "DAP1" and the
            // module "M_DI8".
            DeviceAccessPointItemT dap = gsd.GetDeviceAccessPointItem("DAP1");
            Assert.Equal("M_DI8", dap.UseableModules.Single().ModuleItemTarget);
            Assert.Equal((ushort)32769, dap.SystemDefinedSubmoduleList.PortSubmoduleItem.Single().SubslotNumber);
            ModuleItemT module = gsd.GetModuleItem("M_DI8");
            ParameterRecordDataT record = module.VirtualSubmoduleList.Single().RecordDataList.ParameterRecordDataItem.Single();
            Assert.Equal(2u, record.Length);
            // Bit lengths are compared as strings, as the model holds them.
            Assert.Equal(new[] { "1", "1" }, record.Ref.Select(r => r.BitLength).ToArray());
            Assert.Equal(RefTypeEnumT.Bit, record.Ref[1].DataType);
            // The German text where the file has one, else the primary language.
            Assert.Equal("8 digitale Eingaenge", gsd.GetExternalText(module.ModuleInfo.Name.TextId));
            Assert.Equal("Eight inputs", gsd.GetExternalText(module.ModuleInfo.InfoText.TextId));
            // The same text ID loaded with "en" gives the English text.
            Assert.Equal("8 digital inputs", Load("en").GetExternalText("T_DI8"));
            // An ID the file lacks gives null rather than a fallback text.
            Assert.Null(gsd.GetExternalText("T_Missing"));
            Assert.Equal(new[] { "0", "1" }, gsd.GetValueItem("V_OnOff").Assignments.Select(a => a.Content).ToArray());
            // Channel diagnostics are looked up by their error type; 1 exists, 2 does not.
            Assert.Equal("T_Short", gsd.GetChannelDiagItem(1).Name.TextId);
            Assert.Null(gsd.GetChannelDiagItem(2));
        }

        [Fact]
        public void ARecordsDefaultBytesAreItsConstantsWithItsParametersDefaultsWrittenOver()
        {
            ParameterRecordDataT record = Load("en").GetModuleItem("M_DI8").VirtualSubmoduleList.Single().RecordDataList.ParameterRecordDataItem.Single();
            // Const 0x80 0x00, then the Unsigned8 default 5 at byte 1 and the bit default 1 at byte 0, bit 0.
            Assert.Equal(new byte[] { 0x81, 0x05 }, PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.RecordDataFactory.CreateRecordData(record));
        }

        [Fact]
        public void ADateIsEncodedWithItsDayOfTheWeekFromMondayOneToSundaySeven()
        {
            // Wednesday, 3 January 2024: day 3 of the week in the top three bits, the 3rd in the low five.
            Assert.Equal((3 << 5) + 3, PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.ValueEncoder.EncodeDate(new DateTime(2024, 1, 3))[4]);
        }

        [Fact]
        public void TheConverterMakesADeviceDescriptionOfEachAccessPoint()
        {
            // The converter factory is created from the component registry by its class GUID;
            // Create gives it a new converter.
            var factory = (IDeviceDescriptionConverterFactory)ComponentManager.Singleton.CreateInstance(new Guid("{6066AEF4-F19A-41ac-A249-721BDAE32D40}"));
            var converter = (GsdmlDeviceDescriptionConverter)factory.Create();
            using (Stream stream = File.OpenRead(GsdmlFile))
                converter.Import(stream, GsdmlFile);
            // Joining the messages makes any import message fail the test and show up in its
            // output.
            Assert.Equal("", string.Join("\n", converter.Messages.Select(m => m.Message)));
            Assert.Equal(1, converter.DeviceDescriptionCount);
            var output = new MemoryStream();
            // The description of access point 0 is written to memory, then reloaded from a copy of
            // its bytes so reading starts at the beginning.
            converter.GetDeviceDescription(0, output);
            XDocument devdesc = XDocument.Load(new MemoryStream(output.ToArray()));
            // Elements are matched by local name, so the description's XML namespace does not
            // matter.
            XElement identification = devdesc.Descendants().First(e => e.Name.LocalName == "DeviceIdentification");
            Assert.Equal("81", identification.Elements().First(e => e.Name.LocalName == "Type").Value);
        }

        [Fact]
        public void AModuleTypeHasAComponentForEachSubmoduleThatSharesARecordLayout()
        {
            ISO15745Profile gsd = Load("en");
            // The module's submodule placed in two subslots: two submodules with the same records.
            gsd.GetModuleItem("M_DI8").VirtualSubmoduleList.Single().FixedInSubslots = "1 2";
            var builder = (IBuilder2)ComponentManager.Singleton.CreateInstance(new Guid("{7BAC9D1C-3D8C-4ce4-B614-108CF39EEEF3}"));
            // All three namespaces are set to "local" before any type is added.
            builder.SetStringsNamespace("local");
            builder.SetTypesNamespace("local");
            builder.SetFilesNamespace("local");
            // The type factory and its string-reference factory share the one builder, so all the
            // types and strings end up in one description.
            var factory = new LegacyTypeFactory(gsd, builder, new StringRefFactory(builder, gsd));
            // The module's configuration is read from the changed model, so it reflects both
            // subslots.
            List<GsdSubmodule> submodules = RecordDataFactory.GetModuleConfig(gsd.GetModuleItem("M_DI8"));
            // Returns the name of the struct type added to the builder, used below to find it in
            // the output.
            string typeName = factory.CreateModuleType2(submodules);
            var output = new MemoryStream();
            builder.BuildDeviceDescription(output);
            XElement moduleType = XDocument.Load(new MemoryStream(output.ToArray())).Descendants()
                .Single(e => e.Name.LocalName == "StructType" && (string)e.Attribute("name") == typeName);
            // Of the type's members, only those whose identifier starts with "VirtualSubmodule"
            // are compared, in their order in the output.
            Assert.Equal(new[] { "VirtualSubmodule0", "VirtualSubmodule1" }, moduleType.Elements()
                .Select(e => (string)e.Attribute("identifier")).Where(id => id != null && id.StartsWith("VirtualSubmodule")).ToArray());
        }
    }
}
