namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// Decodes the 16-bit alarm specifier word. The low 11 bits hold the sequence number, for
    /// example 0x2805 gives sequence 5 with the channel and submodule flags set.
    /// </summary>
    class AlarmSpecifier
    {
        private ushort _alarmSpecifier;

        internal AlarmSpecifier(ushort alarmSpecifier)
        {
            _alarmSpecifier = alarmSpecifier;
        }

        public ushort SequenceNumber
        {
            get
            {
                // The mask 0x7FF keeps the range at 0..2047.
                return (ushort)(_alarmSpecifier & 0x7FF);
            }
        }

        public bool ChannelDiagnosis
        {
            get
            {
                return (_alarmSpecifier & 0x0800) == 0x0800;
            }
        }

        public bool ManufacturerSpecificDiagnosis
        {
            get
            {
                return (_alarmSpecifier & 0x1000) == 0x1000;
            }
        }

        public bool SubmoduleDiagnosisState
        {
            get
            {
                return (_alarmSpecifier & 0x2000) == 0x2000;
            }
        }

        public bool ARDiagnosisState
        {
            get
            {
                return (_alarmSpecifier & 0x8000) == 0x8000;
            }
        }
    }
}
