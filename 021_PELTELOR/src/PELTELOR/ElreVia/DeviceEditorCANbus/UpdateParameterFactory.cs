/*
 * Controls how parameters are carried over when a CANopen device is updated to a new description.
 * StartUpdateParameters runs first for a connector and picks master or slave mode. For slaves it
 * asks or decides whether to keep existing settings and records the PDOs the old EDS supported.
 * MergeParameter and AddParameter then read that state for each parameter. Master updates protect
 * the TIME producer parameters, slave updates keep channel parameters and take the identity check
 * parameters from the new description, and PDO parameters are dropped or filtered according to the
 * keep choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [TypeGuid("{A61B7013-5FE5-4c6c-9E9D-9DFBD4019478}")]
    public class UpdateParameterFactory : IUpdateDeviceParametersFactory
    {

        private enum UpdateMode
        {
            MASTER,
            SLAVE,
        }

        /// <summary>
        /// Applies to CAN master host connectors and to remote device connectors.
        /// </summary>
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            return (connector.ModuleType == CANConstants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Host) || (connector.ModuleType == CANConstants.REMOTE_DEVICE);
        }

        /// <summary>
        /// Returns false for the parameters it handles here and true for all others.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            long id;
            switch (mode)
            {
                case UpdateMode.MASTER:
                    id = oldparam.Id;
                    // For the TIME producer COB-ID and interval, only the access right is taken
                    // from the new description.
                    if (id == CANConstants.CAN_TIMEPRODUCERCOBID || id == CANConstants.CAN_TIMEPRODUCERINTERVALL)
                    {
                        if (oldparam is IParameter8)
                        {
                            ((IParameter8)oldparam).SetAccessRight(false, newparam.GetAccessRight(false));
                        }
                        return false;
                    }
                    break;
                case UpdateMode.SLAVE:
                    // Parameters bound to a channel are left as they are in slave mode.
                    if (oldparam.ChannelType != ChannelType.None)
                        return false;

                    id = oldparam.Id;
                    if (id == CANConstants.CAN_DEVICE_CHECKVENDORDID ||
                        id == CANConstants.CAN_DEVICE_CHECKPRODUCTNUMBER ||
                        id == CANConstants.CAN_DEVICE_CHECKREVISIONNUMBER)
                    {
                        //DaUpdateDevice: Value = (long) newparam.Value only works for multidimences dataelements and changes the dimension of the element
                        oldparam.Value = newparam.Value;
                        if (oldparam is IDataElement8)
                        {
                            IDataElement8 de = (IDataElement8)oldparam;

                            AccessRight ar = newparam.GetAccessRight(false);

                            de.SetDefaultValue(newparam.DefaultValue);
                            // Download is copied only for read-only check parameters.
                            if (oldparam is IParameter4 && ar == AccessRight.Read)
                            {
                                //DaUpdateDevice: SetDownload() only works for multidimences dataelements and changes the dimension of the element
                                ((IParameter4)oldparam).SetDownload(newparam.Download);
                            }

                            de.SetAccessRight(false,ar);
                        }
                        return false; //Only overwrite by default
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Only PDO parameters of a slave whose settings are kept are constrained; every other case
        /// is accepted.
        /// </summary>
        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            if (mode == UpdateMode.SLAVE && _bKeepSettings && IsPdoParameter(newparam))
            {
                // A writable PDO parameter is added only when its communication index was not
                // supported before; with no recorded list, none are added.
                if (newparam.IsWritable())
                {
                    // only add writable PDO parameters that the previous EDS file did not support
                    return _lPreviousEDSPDOs != null && !_lPreviousEDSPDOs.Contains((uint)GetPDOCommunicationIndex(newparam));
                }
                // always add readonly parameters
                return true;
            }
            return true;
        }
        
        /// <summary>
        /// Parameter IDs carry the object index above their low 12 bits. Communication ranges map
        /// straight to the index. Mapping ranges carry an extra 0x10000000 prefix and are shifted
        /// to the matching communication index: 0x11601000 &gt;&gt; 12 gives 0x11601, and minus
        /// 0x10200 gives 0x1401. Non-PDO parameters give -1.
        /// </summary>
        private int GetPDOCommunicationIndex(IParameter param)
        {
            int nIndex = -1;
            if (IsPdoParameter(param))
            {
                if (param.Id >= 0x1400000L && param.Id < 0x1600000L ||
                    param.Id >= 0x1800000L && param.Id < 0x1A00000L)
                {
                    nIndex = (int)(param.Id >> 12);
                }
                else if (param.Id >= 0x11600000L && param.Id < 0x11800000L ||
                    param.Id >= 0x11A00000L && param.Id < 0x11C00000L)
                {
                    nIndex = (int)(param.Id >> 12) - 0x10200;
                }
            }
            return nIndex;
        }

        /// <summary>
        /// Matches the ID ranges for communication objects 0x1400-0x15FF and 0x1800-0x19FF and for
        /// their prefixed mapping counterparts at 0x1600 and 0x1A00.
        /// </summary>
        private bool IsPdoParameter(IParameter param)
        {
            if (param.Id >= 0x1400000L && param.Id < 0x1600000L)
            {
                return true;
            }
            if (param.Id >= 0x11600000L && param.Id < 0x11800000L)
            {
                return true;
            }
            if (param.Id >= 0x1800000L && param.Id < 0x1A00000L)
            {
                return true;
            }
            if (param.Id >= 0x11A00000L && param.Id < 0x11C00000L)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Per-instance state set by StartUpdateParameters and read by AddParameter and
        /// MergeParameter; mode defaults to MASTER on a fresh instance.
        /// </summary>
        bool _bKeepSettings = true; 
        private List<uint> _lPreviousEDSPDOs = null;
        private UpdateMode mode;

        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            // CAN module device connectors return at once, leaving mode and the other fields as a
            // previous call set them.
            if (connector.ConnectorRole == ConnectorRole.Device && connector.ModuleType == CANConstants.CAN_DEVICE_MODULE_CONTYPE &&
                                                      connector.VisibleInterfaceName.Equals(CANConstants.CANMODULE_INTERFACE_NAME))
                return;

            if (connector.ModuleType == CANConstants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Host)
            {
                mode = UpdateMode.MASTER;
            }
            else
            {
                mode = UpdateMode.SLAVE;
            }

            if (mode == UpdateMode.SLAVE)
            {
                _bKeepSettings = true;
                // Without auto-keep or suppression, the user is asked. Otherwise a device ID
                // mismatch still forces a question, or drops the settings when messages are
                // suppressed. In any other case the settings are kept.
                if (!CANopenCustomization.AutoKeepConfigurationOnUpdate && !CANopenCustomization.SupressMessagesOnUpdate)
                    _bKeepSettings = APEnvironment.MessageService.Prompt(string.Format(Strings.UpdateQueryKeepSettings, deviceObject.MetaObject.Name), PromptChoice.YesNo, PromptResult.Yes, MessageKeys.UpdateQueryKeepSettings) == PromptResult.Yes;
                else if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_UPDATE_ID_MISMATCH))
                    _bKeepSettings = CANopenCustomization.SupressMessagesOnUpdate ? false : APEnvironment.MessageService.Prompt(string.Format(Strings.UpdateQueryDifferentIDs, deviceObject.MetaObject.Name), PromptChoice.YesNo, PromptResult.Yes, MessageKeys.UpdateQueryDifferentIDs) == PromptResult.Yes;

                if (!_bKeepSettings)
                {
                    //remove pdos parameters
                    for (int i = 0; i < connector.HostParameterSet.Count; )
                    {
                        IParameter param = connector.HostParameterSet[i] as IParameter;
                        if (IsPdoParameter(param))
                        {
                            connector.HostParameterSet.RemoveParameter(param.Id);
                        }
                        else ++i;
                    }
                    // The previous PDO list is not needed when settings are dropped, because
                    // AddParameter filters only while settings are kept.
                    return;
                }

                // keep communication settings and remember the PDOs supported so far
                IDeviceObject device = connector.GetDeviceObject();
                _lPreviousEDSPDOs = null;
                PDOHelper pdoHelper = new PDOHelper(false, device, new EDSFileHelper(device.MetaObject));
                pdoHelper.LoadSupportedPDOs();
                _lPreviousEDSPDOs = pdoHelper.SupportedPDOs;
                // The lists from both PDOHelper variants are merged, so a PDO supported by either
                // counts as previously supported.
                pdoHelper = new PDOHelper(true, device, new EDSFileHelper(device.MetaObject));
                pdoHelper.LoadSupportedPDOs();
                if (pdoHelper.SupportedPDOs != null)
                {
                    if (_lPreviousEDSPDOs != null)
                        _lPreviousEDSPDOs.AddRange(pdoHelper.SupportedPDOs);
                    else
                        _lPreviousEDSPDOs = pdoHelper.SupportedPDOs;
                }
            }
            else
            {
                // remove CANopen slave revision if we update a master. Not needed anymore
                connector.HostParameterSet.RemoveParameter(CANConstants.CAN_REQUIREDCONFIG_VERSION);
            }
        }

        /// <summary>
        /// Nothing to clean up; the fields keep their values until the next StartUpdateParameters.
        /// </summary>
        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            
        }
    }
}
