using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A bit field of a proprietary parameter set: where it lies, its type, its possible values
    /// and whether the user may see and change it.
    /// </summary>
    public class SercosPropritaryParameter : SercosParameter
    {
        public string stParameterName = string.Empty;
        public string stDatatype = string.Empty;
        public DataType DataType;
        public uint uiOffset;
        public uint uiBitSize;
        public long lMinimum;
        public long lMaximimum;
        public bool bIsBigEndian;
        public bool bReadOnly;
        public bool bVisible = true;
        public SDDML.BitDescriptionType bitDescription;
        public List<PossibleValue> possibleValueList = new List<PossibleValue>();

        public bool IsSection
        {
            get { return false; }
        }

        public bool IsBigEndian
        {
            get { return bIsBigEndian; }
        }

        public bool IsVisible
        {
            get { return bVisible; }
        }

        /// <summary>
        /// Copies all values of the original; the list of possible values is a new list.
        /// </summary>
        public void Clone(SercosPropritaryParameter original)
        {
            stParameterName = original.stParameterName;
            stDatatype = original.stDatatype;
            DataType = original.DataType;
            uiOffset = original.uiOffset;
            uiBitSize = original.uiBitSize;
            lMinimum = original.lMinimum;
            lMaximimum = original.lMaximimum;
            bIsBigEndian = original.bIsBigEndian;
            bReadOnly = original.bReadOnly;
            bVisible = original.bVisible;
            bitDescription = original.bitDescription;
            possibleValueList = new List<PossibleValue>(original.possibleValueList);
        }
    }
}
