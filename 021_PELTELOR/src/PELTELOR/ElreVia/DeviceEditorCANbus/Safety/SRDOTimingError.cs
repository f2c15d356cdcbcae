using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// A timing value of one SRDO (refresh time, SCT or SRVT) that does not fit its bus cycle or
    /// the other values; the timing corrector fixes it through the SRDO.
    /// </summary>
    public class SRDOTimingError : TimingError
    {
        private readonly SRDO _srdo;

        internal SRDOTimingError(SRDO srdo, string stValueName)
            : base(TimingErrorType.SRDO, srdo.DeviceGuid, srdo.Name, stValueName)
        {
            _srdo = srdo;
        }

        public SRDO SRDO
        {
            get { return _srdo; }
        }

        public override string ErrorText
        {
            get { return string.Format("{0}: {1}", Params[0], Params[1]); }
        }
    }
}
