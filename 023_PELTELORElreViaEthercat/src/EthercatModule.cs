/*
 * Holds object dictionary entries and Sercos-style parameter identifiers for EtherCAT
 * configuration. SDOITEM carries one entry's index, subindex, size, value and error-jump settings,
 * and its data type setter normalises type names and fills boolean enum texts. IDN converts an
 * identifier between its text form, such as S-0-0015, and a packed 16-bit value. Parse and the Bin
 * setter write the same three fields, so a value set in one form can be read back in the other.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// One object dictionary entry, together with a line number and settings for aborting or
    /// jumping to another line on error.
    /// </summary>
    public class SDOITEM
    {
        public uint uiLine;
        public uint uiIndex;
        public ushort usSubIndex;
        public uint uiSize;
        public string sName;
        private string _sDataType;
        public ushort wDataType;
        public string sValue;
        public string sDefaultValue;
        public string sDefault;
        public string sFlags;
        public string sComment;
        public string sTransition;
        public bool bAbortWhenError;
        public bool bJumpLineWhenError;
        public uint uiJumpLine;
        public bool bReadOnly;
        public uint uiStartBit;
        public uint uiEndBit;
        /// <summary>
        /// Maps integer enum values to display texts, sorted by key; the sDataType setter adds 0
        /// False and 1 True here for bool types.
        /// </summary>
        public System.Collections.SortedList htEnumTexts = new System.Collections.SortedList();
        public bool bIsMappable;
        public bool bIsWritable;
        public bool bCompleteAccess;
        public bool bDependsOnSlot;
        public bool bDependsOnSlotGroup;
        public bool bIsSercos3;
        public int iSercosChannel;
        public bool bIsSafetyMapping;

        public SDOITEM()
        {
            uiLine = 0;
            uiIndex = 0;
            usSubIndex = 0;
            uiSize = 0;
            sName = "";
            // Goes through the property setter, so the empty string is stored unchanged and no
            // enum texts are added.
            sDataType = "";
            sValue = "";
            sDefault = "";
            sFlags = "";
            sComment = "";
            bAbortWhenError = false;
            bJumpLineWhenError = false;
            uiJumpLine = 0;
            bReadOnly = false;
            uiStartBit = 0;
            uiEndBit = 0;
            bIsMappable = false;
            bIsWritable = false;
            sTransition = "PS";
            bCompleteAccess = false;
            bIsSercos3 = false;
            iSercosChannel = 0;
        }
        public string sDataType
        {
            get
            {
                return _sDataType;
            }
            set
            {
                _sDataType = value;
                // The comparison ignores case, so "Double" and "DOUBLE" are both stored as
                // "LREAL"; the value must not be null, because it is lowercased here.
                if (_sDataType.ToLowerInvariant() == "double")
                {
                    _sDataType = "LREAL";
                }

                // Bool types get the two texts only when the list is empty, so texts added earlier
                // are kept and setting bool again does not hit SortedList.Add's duplicate-key
                // rejection.
                if (_sDataType.ToLowerInvariant() == "bool" && htEnumTexts.Count == 0)
                {
                    htEnumTexts.Add(0, "False");
                    htEnumTexts.Add(1, "True");
                }                
            }

        }

        /// <summary>
        /// Equal means the same index, subindex, name, value, size, comment and error-jump
        /// settings; data type, flags, bit range, defaults and enum texts are not compared. compare
        /// must not be null.
        /// </summary>
        public bool IsEqual(SDOITEM compare)
        {
            if (uiIndex != compare.uiIndex)
                return false;
            if (sName != compare.sName)
                return false;
            if (usSubIndex != compare.usSubIndex)
                return false;
            if (sValue != compare.sValue)
                return false;
            if (uiSize != compare.uiSize)
                return false;
            if (bAbortWhenError != compare.bAbortWhenError)
                return false;
            if (bJumpLineWhenError != compare.bJumpLineWhenError)
                return false;
            if (uiJumpLine != compare.uiJumpLine)
                return false;
            if (sComment != compare.sComment)
                return false;
            return true;
        }

    }

    /// <summary>
    /// Identifier made of an S or P flag, a parameter set from 0 to 7 and a number from 0 to 4095.
    /// </summary>
    public class IDN
    {
        public ushort uiIDN;
        public bool bPParameter;
        public ushort usParamSet;

        public IDN()
        {
            uiIDN = 0;
            usParamSet = 0;
            bPParameter = false;
        }
        /// <summary>
        /// Integer representation of the binary format of the IDN
        /// Header (MSB->LSB)  0..Bit12: IDN High nibble
        ///                    1..Bit12: IDN low nibble
        ///                       Bit12: Parameter set high nibble
        ///                       Bit13: Parameter set low nibble
        ///                       Bit14: Parameter set bit2
        ///                       Bit15: 0x0000 -> S-xx-xxxx
        ///                              0x8000 -> P-xx-xxxx
        /// </summary>
        public ushort Bin
        {
            // Bit 15 holds the P flag, bits 12 to 14 the parameter set and bits 0 to 11 the
            // number; P-3-0100 gives 0x8000 | 0x3000 | 0x0064 = 0xB064. Parts too wide for their
            // field are masked, not rejected.
            get { return (ushort)(((usParamSet & 0x07) << 12 | (uiIDN & 0xFFF)) | (bPParameter ? 0x8000 : 0)); }
            set
            {
                // Inverse of the getter: 0xB064 yields P, set 3 and number 100.
                this.bPParameter = (value & 0x8000) == 0 ? false : true;
                this.usParamSet = (ushort)(value >> 12 & 0x07);
                this.uiIDN = (ushort)(value & 0xFFF);
            }
        }
        /// <summary>
        /// Parse a string in the format P-xx-xxxx or S-xx-xxxx
        /// Separator for the three parts may be '-' or '.'
        /// Throw exception if parsing fails
        /// </summary>
        /// <param name="stValue">String to parse</param>
        public void Parse(string stValue)
        {
            char[] cSeparator = { '-', '.' };
            // "P-3-100" and "s.0.15" both split into three parts; any other part count throws.
            string[] stParts = stValue.Split(cSeparator);
            if (stParts.Length == 3)
            {
                if (stParts[0].ToUpperInvariant() == "P")
                    bPParameter = true;
                else if (stParts[0].ToUpperInvariant() == "S")
                    bPParameter = false;
                else
                    throw new FormatException();
                // Fields are assigned as parsing goes, so a later failure leaves the flag and the
                // parts already read changed.
                if (!ushort.TryParse(stParts[1], out usParamSet))
                {
                    throw new FormatException();
                }
                // These limits match the 3-bit and 12-bit fields packed by Bin.
                if (usParamSet > 7)
                {
                    throw new FormatException();
                }
                if (!ushort.TryParse(stParts[2], out uiIDN))
                {
                    throw new FormatException();
                }
                if (uiIDN > 4095)
                {
                    throw new FormatException();
                }
            }
            else
                throw new FormatException();
        }
        /// <summary>
        /// Return string in the format P-xx-xxxx or S-xx-xxxx
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            // Only the number is zero-padded to four digits, so P, set 3 and number 100 give
            // "P-3-0100".
            return (String.Format("{0:S}-{1:D}-{2:D04}", bPParameter ? "P" : "S", usParamSet, uiIDN));
        }
    }
}
