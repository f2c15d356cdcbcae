/*
 * Encodes a property access as one PropertyAddress data tag, or as a PropertyAddressRefCall tag
 * for reference types. The tag holds the instance and property areas, the instance offset, the
 * getter and setter offsets and the size. It then ends with the value to write or, for a read, the
 * variable id. Reads fail when no getter offset exists, and writes also fail when no setter offset
 * exists. Reference-type properties need RTS_VERSION_3560 or later. Unlike the extended writer,
 * the instance is written inline as area and offset rather than as a nested address info.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// tag writer for property address infos
    /// </summary>
    class PropertyAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2, IAddressInfoWriter
    {

        #region + IAddressInfoWriter members

        public bool WriteAddressInfo(IComplexNodeWriter tagList, 
                                     Version RuntimeVersion, 
                                     bool bByteSupport, 
                                     IAddressInfo addrInfo, 
                                     int? nVarId, 
                                     byte[] rawDataToWrite, 
                                     ushort? usForceFlags, 
                                     out string stErrorMsg)
        {
            IPropertyAddressInfo prop = (IPropertyAddressInfo)addrInfo;
            // A negative getter offset rejects reads and writes alike, before any tag is added.
            if (prop.OffsetGet < 0)
            {
                stErrorMsg = Strings.Err_ReadPropNoGet;
                return false;
            }
            else if (rawDataToWrite != null && prop.OffsetSet < 0)
            {
                // Only writes need a setter; a read passes even when OffsetSet is negative.
                stErrorMsg = Strings.Err_WritePropNoSet;
                return false;
            }
            IDataNodeWriter ValuesW = null;
            //R3.5.6.0: Referenz property call info
            if (addrInfo is IPropertyAddressInfoAdditional &&
                ((IPropertyAddressInfoAdditional)addrInfo).IsReferenceType)
            {
                // Older runtimes get a generic invalid-expression error for a reference-type
                // property, and no tag is added.
                if (RuntimeVersion < OnlineDevice.RTS_VERSION_3560)
                {
                    stErrorMsg = Strings.Monitoring_InvalidExpression;
                    return false;
                }
                // The reference-call tag uses the same field layout as the plain tag below.
                ValuesW = tagList.AddDataTag((int)MonitoringTags.PropertyAddressRefCall, ContentAlignment.Align40);
                
            }
            else
            { 
               ValuesW = tagList.AddDataTag((int)MonitoringTags.PropertyAddress, ContentAlignment.Align40);
            }
            // Missing force flags are written as 0, so the field layout stays the same for reads
            // and writes.
            ValuesW.Write(usForceFlags ?? 0);
            ValuesW.Write((short)prop.AreaInstance);
            ValuesW.Write((short)prop.AreaProperty);
            // A zero ushort follows the two 16-bit areas, before the 32-bit offsets.
            ValuesW.Write((ushort)0);
            ValuesW.Write(prop.OffsetInstance);
            ValuesW.Write(prop.OffsetGet);
            ValuesW.Write(prop.OffsetSet);//soll auf -1 gesetzt werden, falls get_f verwendet wird
            // Size is narrowed to 16 bits.
            ValuesW.Write((short)prop.Size);
            if (rawDataToWrite != null)
            {
                // For a write, the value takes the place of the variable id at the end and is
                // padded with fill bytes.
                ValuesW.Write(rawDataToWrite);
                ValuesW.AlignWithFillByte(0);
            }
            else
            {
                // For a read, the variable id closes the tag.
                ValuesW.Write((short)(int)nVarId);
            }
            stErrorMsg = "";
            return true;
        }
        public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            stErrorMsg = string.Empty;
            return WriteAddressInfo(tagList, OnlineDevice.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags,  out stErrorMsg); ;
        } 

        /// <summary>
        /// query whether this address supports a "Write" access on runtime
        /// </summary>
        /// <returns></returns>
        public bool CanWrite
        {
            get { return true; }
        }
        /// <summary>
        /// query whether this address supports a "Force/PeekWrite" access on runtime
        /// </summary>
        /// <returns></returns>
        public override bool CanForce
        {
            get { return true; } 
        }
        /// <summary>
        /// returns true iff the address info supports Force/PeekWrite access on runtime
        /// </summary>
        /// <param name="addrInfo"></param>
        /// <returns></returns>
        public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion)
        {
            // This returns true for every address info, because CanForce is overridden here to
            // return true.
            return CanForce;
        }
        #endregion IAddressInfoWriter members
    }
}
