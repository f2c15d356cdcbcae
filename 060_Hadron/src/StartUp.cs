/*
 * Registers the assembly holding the Hadron device builder with the shared device builder when the
 * component is constructed, then adds eight fixed module identifiers to the I/O module list once
 * all system instances are available.
 */
namespace Hadron
{
    using Evsatro.DiagramEditor.Plugin.Interface.IoMappings;
    using Evsatro.Devices;
    using PELTELOR.ElreVia.Core.Components;
    using Hadron.Devices;

    [TypeGuid("{7ad5f091-b30b-4a32-abb5-61b5d36af01d}")]
    [SystemInterface("Hadron.StartUp")]
    public class StartUp : ISystemInstanceRequiresInitialization
    {
        public StartUp()
        {
            DeviceBuilder.AddExternalAssembly(typeof(DeviceBuilderHadron).Assembly);
        }

        public void OnAllSystemInstancesAvailable()
        {
            var ioModulesList = ComponentManager.Singleton.GetSystemInstance<IIoModulesList>();
            // The identifiers are passed exactly as written, and this method does no duplicate
            // check of its own.
            ioModulesList.AddIoModule("074B HX1100");
            ioModulesList.AddIoModule("074B HX1120");
            ioModulesList.AddIoModule("074B HX2200");
            ioModulesList.AddIoModule("074B HX2300");
            ioModulesList.AddIoModule("074B HX2320");
            ioModulesList.AddIoModule("074B HX6000");
            ioModulesList.AddIoModule("074B HX6020");
            ioModulesList.AddIoModule("074B HX6065");
        }
    }
}
