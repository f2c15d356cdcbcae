/*
 * Offers CpuDeviceEditor for exactly one device. GetMatch returns 1000 only when the
 * identification Id equals "074B HX3040" and the identification is not an IModuleIdentification;
 * otherwise it returns -1.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Code-only implementation of <see cref="IDeviceEditorFactory"/>.
    /// </summary>
    [TypeGuid("{62733089-C792-47a8-B836-0FBFE825AD21}")]
    public class CpuDeviceEditorFactory : IDeviceEditorFactory
    {
        #region IDeviceEditorFactory members

        /// <inheritdoc/>
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // Neither argument is used. The editor later reads its device through its frame.
            return new CpuDeviceEditor();
        }

        /// <inheritdoc/>
        public int GetMatch(IDeviceObject deviceObject)
        {
            // Example: a module identification whose Id is "074B HX3040" still gets -1, because of
            // the second test.
            if (deviceObject.DeviceIdentification.Id != "074B HX3040" ||  deviceObject.DeviceIdentification is IModuleIdentification)
            {
                return -1;
            }

            return 1000;
        }

        #endregion
    }
}
