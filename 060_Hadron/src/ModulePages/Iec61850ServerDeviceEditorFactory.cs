using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Iec61850ServerDeviceEditorFactory creates a <see cref="_3S.ElreVia.DeviceEditor.IDeviceEditor"/>
    /// for the dtm.
    /// </summary>
    [TypeGuid("{23cc0f7b-96fb-41ac-8ce9-b966b9fd7f40}")]
    public class Iec61850ServerDeviceEditorFactory : IDeviceEditorFactory
    {
        #region Methods

        /// <summary>
        /// Create method.
        /// </summary>
        /// <param name="deviceObject">The <see cref="_3S.ElreVia.DeviceObject.IDeviceObject"/> parameter is the current device object for which the editor shall be created.</param>
        /// <param name="paramFilter">The <see cref="_3S.ElreVia.DeviceEditor.HideParameterDelegate"/> parameter is a method for hiding certain device parameter. You can usually ignore that.</param>
        /// <returns>The device Editor.</returns>
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // Both arguments are ignored. Every call returns a new editor.
            return new Iec61850ServerDeviceEditor();
        }

        /// <summary>
        /// Verify if the device object is supported and return the level of support.
        /// </summary>
        /// <param name="deviceObject">The device or module object</param>
        /// <returns>Level of support.</returns>
        public int GetMatch(IDeviceObject deviceObject)
        {
            // Only this exact Id string matches, compared ordinally and case-sensitively. A null
            // deviceObject throws here.
            if (deviceObject.DeviceIdentification.Id == "160E 0001")
            {
                // Match level this factory reports for the matching Id.
                return 1000;
            }

            // Every other device gets -1, so this factory does not claim it.
            return -1;
        }

        #endregion
    }
}
