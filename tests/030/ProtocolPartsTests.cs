/*
 * Loads the protocol parts' assemblies and checks that the host builds every type in them that it
 * knows by attribute. A type marked with SystemInterfaceAttribute must be exactly what the
 * instance factory returns for its interface. Any other type with a TypeGuid and a public
 * parameterless constructor must come back from CreateInstance as exactly that type.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace Tests.P030
{
    /// <summary>The classes of the protocol parts as the host creates them from their attributes.</summary>
    [Collection("Projects of the engine")]
    public class ProtocolPartsTests : IDisposable
    {
        readonly Devices _devices = new Devices();

        public void Dispose()
        {
            _devices.Dispose();
        }

        [Fact]
        public void TheHostCreatesTheSystemInstancesAndTheTypeGuidClassesOfTheParts()
        {
            // Each listed type only serves to reach its assembly, so a new part is covered by
            // adding one of its types here.
            var assemblies = new[]
            {
                typeof(Dnp3.Client.BehavioralHooks), typeof(Dnp3.Server.Bindings.Dnp3ServerBinding), typeof(Iec104.Client.ModulePages.ControlledStationDeviceEditorFactory),
                typeof(Iec104.Server.ModulePages.Iec104ServerDeviceEditorFactory), typeof(ImportExport.Commands.ExportMainMenuCommand), typeof(InternalPoints.BehavioralHooks),
            }.Select(type => type.Assembly);
            foreach (Type type in assemblies.SelectMany(assembly => assembly.GetTypes()))
            {
                // With inherit set to false, only an attribute declared on the type itself counts,
                // not one on a base class.
                var system = (SystemInterfaceAttribute)type.GetCustomAttributes(typeof(SystemInterfaceAttribute), false).FirstOrDefault();
                // A system type is checked only as a system instance; the else branch keeps it
                // from also being created by guid, and Assert.IsType rejects subclasses.
                if (system != null)
                    Assert.IsType(type, ComponentManager.Singleton.InstanceFactory.GetSystemInstance(system.Interface));
                // The pages take their editor's frame: their editors make them (tests 030, 031, 061, 063, 067).
                else if (TypeGuidAttribute.FromType(type) != null && type.GetConstructor(Type.EmptyTypes) != null)
                    Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
            }
        }
    }
}
