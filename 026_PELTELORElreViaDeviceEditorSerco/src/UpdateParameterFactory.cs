/*
 * Hooks Sercos slave connectors into the device parameter update process. GetMatch selects
 * connectors whose ModuleType is the slave type, and StartUpdateParameters does nothing.
 * EndUpdateParameters runs only for objects marked IsToModify and recounts the user parameters of
 * phases 2, 3 and 4 through CountUserParameter. MergeParameter returns false for five slave
 * address and configuration IDs and true for all others, and AddParameter returns true for every
 * parameter.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [TypeGuid("{D07F4F66-F509-4b10-8BF4-54B100E03865}")]
    public class UpdateParameterFactory : IUpdateDeviceParametersFactory
    {
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
            {
                return true;
            }
            return false;
        }

        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
        }

        internal void CountUserParameter(IConnector con, int iStartID)
        {
            int iUserParameterAmount = 0;
            // User parameters sit at every second ID after iStartID. Example: with iStartID 100,
            // parameters 101 and 103 present and 105 absent, the count is 2. The first gap ends
            // the count, so a parameter at 107 would not be counted.
            int iParamterPosistion = iStartID + 1 + iUserParameterAmount * 2; //every second after PhaseX+-1 to ensure that we have a new ID
            //search for all following Parameters
            while (con.HostParameterSet.Contains(iParamterPosistion))
            {
                iUserParameterAmount++;
                iParamterPosistion = iStartID + 1 + iUserParameterAmount * 2;
            }
            //set amount of Parameters in sercos parameter (if we are not currently deactivated..
            if (con.HostParameterSet.Contains(iStartID))
            {
                con.HostParameterSet.GetParameter(iStartID).Value = iUserParameterAmount.ToString();
            }
        }

        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            //In case when we add this device
            if (deviceObject.MetaObject != null && deviceObject.MetaObject.IsToModify)
            {
                CountUserParameter(connector, Sercos3Constants.NUMBERPARAMSPHASE2);
                CountUserParameter(connector, Sercos3Constants.NUMBERPARAMSPHASE3);
                CountUserParameter(connector, Sercos3Constants.NUMBERPARAMSPHASE4);
            }
        }

        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            // Returns false for the sercos address, topological address, device number, optional
            // flag and cycle factor IDs.
            if (oldparam.Id == Sercos3Constants.SERCOS_SLAVESERCOSADDRESS || oldparam.Id == Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS || oldparam.Id == Sercos3Constants.SERCOS_SLAVEDEVICENUMBER || oldparam.Id == Sercos3Constants.SERCOS_SLAVEOPTIONAL || oldparam.Id == Sercos3Constants.SERCOS_SLAVECYCLEFACTOR)
            {
                return false;
            }

            return true;
        }

        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            return true;
        }
    }
}
