/*
 * Lets the device editor framework choose this editor: GetMatch scores a device 1000 when the
 * internal points matcher accepts it and -1 otherwise, and Create returns a new CpuDeviceEditor
 * whatever device or parameter filter is passed.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.DeviceBinding;
using CodeBase.Extensions;
using System.Diagnostics.CodeAnalysis;
using InternalPoints.Bindings.Matches;

namespace InternalPoints.ModulePages
{
    [TypeGuid("{871bd8cf-f837-4ff3-ba51-630f017205b5}")]
    public class CpuDeviceEditorFactory : IDeviceEditorFactory
    {
        private readonly IDeviceMatch _internalPointsMatch = new CpuInternalPointsMatch();

        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new CpuDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            int result = _internalPointsMatch.IsMatch(deviceObject) ? 1000 : -1;

            return result;
        }
    }
}
