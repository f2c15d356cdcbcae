/*
 * Exports the project's devices to a temporary file through the export command and imports them
 * back through the import command. A DNP3 client's master address is 7 at export and 3 afterwards,
 * so reading 7 after the import shows that the file's value replaced the later one. Dispose
 * deletes the file.
 */
using System;
using System.IO;
using System.Linq;
using CodeBase.DeviceBinding;
using Dnp3.Client.Bindings;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Tests.P030;
using Xunit;

namespace Tests.P065
{
    /// <summary>The import and export commands on the devices of the primary project.</summary>
    [Collection("Projects of the engine")]
    public class ImportExportTests : IDisposable
    {
        readonly Devices _devices = new Devices();
        /// <summary>
        /// GetTempFileName creates an empty file with a unique name, which the export then writes
        /// to.
        /// </summary>
        readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            _devices.Dispose();
            File.Delete(_file);
        }

        static IStandardCommand Command(string stGuid)
        {
            return (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid(stGuid));
        }

        [Fact]
        public void TheProjectsDevicesAreExportedToAFileAndImportedBack()
        {
            // The client sits under a root device that carries no bindings.
            Guid cpu = _devices.Add(Guid.Empty, "Cpu", "0000 0001", null, "Common.PCI", new Type[0]);
            Guid client = _devices.Add(cpu, "Client", "1026 8002", null, "Pelrito.DNP3_CLIENT", typeof(Dnp3ClientBinding));
            var adapter = new DeviceAdapter(typeof(Dnp3ClientBinding));
            var binding = (Dnp3ClientBinding)adapter.LoadDevices(_devices.Project.Handle).Single();
            binding.AddressMaster = 7;
            adapter.SaveDevice(binding, SaveMode.ForceOwnSave);

            IStandardCommand export = Command("{9ecea188-cfc9-4df2-848c-5650593715a9}");
            Assert.True(export.Enabled);
            export.ExecuteBatch(new[] { _file });
            string stExported = File.ReadAllText(_file);
            Assert.Contains("Client", stExported);

            binding.AddressMaster = 3;
            adapter.SaveDevice(binding, SaveMode.ForceOwnSave);
            var import = (IStandardCommand)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(ImportExport.Commands.ImportMainMenuCommand)).Guid);
            // Running the import through ClosingMessageBoxes must give a non-empty result.
            Assert.NotEmpty(Devices.ClosingMessageBoxes(() => import.ExecuteBatch(new[] { _file })));
            Assert.Equal(7, ((Dnp3ClientBinding)adapter.LoadDevices(_devices.Project.Handle, client).Single()).AddressMaster);
        }
    }
}
