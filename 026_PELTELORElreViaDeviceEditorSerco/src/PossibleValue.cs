using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// One possible value of a parameter: its number, bytes or text, the IDNs it stands for and
    /// the conditions it depends on.
    /// </summary>
    public class PossibleValue
    {
        public long lEnumValue;
        public long lMinimum;
        public long lMaximum;
        public byte[] abyValue;
        public string stEnumString;
        public bool bValueEditable;
        public bool bIsEIDN;
        public bool bStringUsed;
        public bool bIsBigEndian;
        public List<PossibleValueAsEIDN> liEIDN = new List<PossibleValueAsEIDN>();
        public List<Condition> conditionList = new List<Condition>();
        public List<string> liConditions = new List<string>();
    }
}
