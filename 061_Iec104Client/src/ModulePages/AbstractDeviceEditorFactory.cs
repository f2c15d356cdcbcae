using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Iec104.Client.ModulePages
{
    /// <summary>
    /// Factory of the editor of one module of the IEC 104 client device ("160E 1042"): it matches
    /// the module identification with the given module id and creates the given editor type.
    /// </summary>
    public abstract class AbstractDeviceEditorFactory : IDeviceEditorFactory
    {
        private const string Iec104ClientDeviceId = "160E 1042";

        private readonly string _moduleId;

        private readonly Type _deviceEditorType;

        protected AbstractDeviceEditorFactory(string moduleId, Type deviceEditorType)
        {
            _moduleId = moduleId;
            _deviceEditorType = deviceEditorType;
        }

        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return (IDeviceEditor)Activator.CreateInstance(_deviceEditorType);
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            var moduleIdentification = deviceObject.DeviceIdentification as IModuleIdentification;
            if (deviceObject.DeviceIdentification.Id == Iec104ClientDeviceId && moduleIdentification != null && moduleIdentification.ModuleId == _moduleId)
            {
                return 1000;
            }

            return -1;
        }
    }
}
