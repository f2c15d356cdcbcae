using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// The safety checks of a CANopen manager's bus: the safe remote devices whose SRDOs carry a
    /// CRC that no longer matches their settings.
    /// </summary>
    public class CheckSafetySettings
    {
        private readonly List<CANErrors> _liCRCErrors = new List<CANErrors>();

        /// <summary>
        /// One error per device with a mismatching SRDO CRC.
        /// </summary>
        public List<CANErrors> CRCErrors
        {
            get { return _liCRCErrors; }
        }

        public void Check(IDeviceObject master)
        {
            _liCRCErrors.Clear();
            SortedList<System.Guid, List<SRDO>> srdos = SRDOHelper.GetAllSRDOs(master);
            if (srdos == null)
                return;
            foreach (KeyValuePair<System.Guid, List<SRDO>> device in srdos)
            {
                foreach (SRDO srdo in device.Value)
                {
                    if (!srdo.IgnoreCRCMismatch && srdo.CRC != srdo.CalcCRC())
                    {
                        _liCRCErrors.Add(new CANErrors(CANErrors.CANErrorType.SRDO_CRC_ERROR, device.Key, srdo.Name));
                        break;
                    }
                }
            }
        }
    }
}
