using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class PossibleValue
    {
        public PossibleValue()
        {
        }
        public long lEnumValue { get; set; }

        public List<PossibleValueAsEIDN> liEIDN { get; set; }

        public byte[] abyValue { get; set; }

        public string stEnumString { get; set; }

        public bool bValueEditable { get; set; }

        public object conditionList { get; set; }

        public object liConditions { get; set; }

        public bool bIsEIDN { get; set; }

        public bool bStringUsed { get; set; }

        public bool bIsBigEndian { get; set; }

        public long lMaximum { get; set; }

        public long lMinimum { get; set; }
    }
}
