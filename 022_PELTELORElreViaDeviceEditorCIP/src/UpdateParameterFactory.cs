namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.DeviceEditor;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// <para>This class can be used to update network and PLC parameters.</para>
	/// </summary>
	[TypeGuid("{9F5DB46E-3E49-467c-9895-4FA2E0FA6B1C}")]
	public class UpdateParameterFactory : PELTELOR.ElreVia.DeviceObject.IUpdateDeviceParametersFactory
	{
        #region IUpdateDeviceParametersFactory Members

        /// <summary>
        /// Returns true if factory overides the defailt behavior of the device devParam Manager
        /// </summary>
        /// <param name="deviceObject">Device</param>
        /// <param name="connector">Connector when this device is underneath a connector</param>
        /// <returns>True: The Assemblys use this manager</returns>
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // Only scanner and target devices of the two CIP networks match. A null device never
            // matches, and its connector is not consulted.
            if(deviceObject != null)
				if( (deviceObject.DeviceIdentification.Type == CIPConstants.ETHERNETIPSCANNER_TYPE) 
					|| (deviceObject.DeviceIdentification.Type == CIPConstants.ETHERNETIPTARGET_TYPE)
					|| (deviceObject.DeviceIdentification.Type == CIPConstants.DEVICENETSCANNER_TYPE)
					|| (deviceObject.DeviceIdentification.Type == CIPConstants.DEVICENETTARGET_TYPE))
					return true;
					
			return false;
        }

        /// <summary>
        /// Called before the loop over all devices matching GetMatch criteria is started
        /// </summary>
        /// <param name="deviceObject">Device</param>
        /// <param name="connector">Connector when this device is underneath a connector</param>
        public void StartUpdateParameters(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
        }

        /// <summary>
        /// Called after the loop over all devices matching GetMatch criteria has ended
        /// </summary>
        /// <param name="deviceObject">Device</param>
        /// <param name="connector">Connector when this device is underneath a connector</param>
        public void EndUpdateParameters(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
        }

        /// <summary>
        /// MergeParameter is called for each parameter wheter it appeared or not
        /// </summary>
        /// <param name="paramset">Returns the parameter set</param>
        /// <param name="oldparam">IParameter of existing parameter or null if not existing</param>
        /// <param name="newparam">IParameter on new Version of device or null if not included anymore</param>
        /// <returns>True parameter will be assigned to new version if false default behavior will be called</returns>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
			// Keeps the existing value for every parameter the user may write, plus the remote
			// adapter instance even when it is read-only. Other read-only parameters return false
			// so the default behavior applies to them. A newly appeared parameter with a null
			// oldparam also returns false.
			if (oldparam == null)
				return false;
			if (oldparam.Id != CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE //Remote Adapter Instance can be changed
				&& (oldparam.GetAccessRight(false) & AccessRight.Write) != AccessRight.Write)
				return false;
            // Keeps writable parameters and the remote adapter instance.
            return true;
        }

        /// <summary>
        /// AddParameter is called for parameters which can be added only
        /// </summary>
        /// <param name="paramset">Returns the parameter set</param>
        /// <param name="newparam">IParameter to add</param>
        /// <returns>True parameter will be added if false default behavior will be called</returns>
        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            // Every parameter that is only in the new version is added without a further check.
            return true;
        }

        #endregion
	}
}
