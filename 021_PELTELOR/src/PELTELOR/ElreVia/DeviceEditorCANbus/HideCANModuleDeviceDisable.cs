/*
 * Decides how disabled CANopen module devices are treated. GetMatch gives a score of 1 when
 * CANHelper reports the object as a CANopen module, and 0 otherwise, including for null.
 * HideDisableDevice returns false only when the device object is an IDeviceObject3 whose Disable
 * flag is set, and true in every other case.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    #region HideDeviceDisableProvider

    [TypeGuid("{389D3330-57B1-4010-A9B1-735D1D941FE7}")]
    class HideCANModuleDeviceDisable : IHideDeviceDisableFactory
    {
        /// <summary>
        /// Gets the match for the specified device.
        /// </summary>
        /// <param name="mo">The device.</param>
        /// <returns></returns>
        public int GetMatch(IMetaObject mo)
        {
            if (mo != null && CANHelper.IsCANopenModule(mo))
            {
                  return 1;
            }
            return 0;
        }

        /// <summary>
        /// Hide Device if it is disabled
        /// </summary>
        public bool HideDisableDevice(IMetaObject mo)
        {
            bool boolevaluation = true;
            // A null object, or a device object that cannot be cast to IDeviceObject3, keeps the
            // default result of true.
            if (mo != null)
            {
                IDeviceObject3 deviceObject3 = CANHelper.GetDeviceObject(mo) as IDeviceObject3;
                if ((deviceObject3 != null) && (deviceObject3.Disable)) boolevaluation = false;
            }
            return (boolevaluation);
        }
    }
    #endregion HideDeviceDisableProvider
}
