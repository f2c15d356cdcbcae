/*
 * Encodes an extended property access as an ExtPropertyAddress complex tag. The instance address
 * is written first as a nested child. A frame data tag follows, holding the force flags, an
 * interface-call flag, the size, the getter and setter VF table offsets and, for a write, the
 * value. Reads are refused when there is no getter, writes also when there is no setter, and
 * reference-type properties are refused on runtimes older than RTS_VERSION_3560. Unlike the plain
 * property writer, the variable id is not written into the frame; it is used only for the nested
 * instance node.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    class ExtendedPropertyAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2, IAddressInfoWriter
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
            var prop = (IPropertyAddressInfoExtended) addrInfo;
            // A negative getter offset means no getter exists. It is checked first, so even a read
            // fails without one.
            if (prop.VFTableOffsetGet < 0)
            {
                stErrorMsg = Strings.Err_ReadPropNoGet;
                return false;
            }
            // The setter check applies only when a value is being written; reads pass with a
            // negative VFTableOffsetSet.
            if (rawDataToWrite != null && prop.VFTableOffsetSet < 0)
            {
                stErrorMsg = Strings.Err_WritePropNoSet;
                return false;
            }

            // The fixed id 4711 is used for the instance node when nVarId is null.
            int nInstanceNodeId = (nVarId != null) ? (int)nVarId : 4711;

            IComplexNodeWriter PropertyNodeW = tagList.AddComplexTag((int)MonitoringTags.ExtPropertyAddress);
            // The instance is written first, as a nested child of PropertyNodeW by its own writer.
            // On failure, its error message is returned and no frame tag is added.
            if (!AddAddressInfo(PropertyNodeW, RuntimeVersion, bByteSupport, prop.InfoInstance, nInstanceNodeId, out stErrorMsg))
                return false;

            //extended property frame
            IDataNodeWriter ExtPropertyFrameW;
            //R3.5.6.0: reference type - only 3.5.6.0 of the runtime
            if (addrInfo is IPropertyAddressInfoAdditional &&
                ((IPropertyAddressInfoAdditional)addrInfo).IsReferenceType)
            {
                // Reference-type properties need RTS_VERSION_3560 or later; older runtimes get a
                // generic invalid-expression error.
                if (RuntimeVersion < OnlineDevice.RTS_VERSION_3560)
                {
                    stErrorMsg = Strings.Monitoring_InvalidExpression;
                    return false;
                }
                // The reference-call tag is followed by the same frame fields as the plain frame
                // below.
                ExtPropertyFrameW = PropertyNodeW.AddDataTag((int)MonitoringTags.ExtPropertyFrameRefCall, ContentAlignment.Align40);
                
            }
            else
            {
                ExtPropertyFrameW = PropertyNodeW.AddDataTag((int)MonitoringTags.ExtPropertyFrame, ContentAlignment.Align40);
            }
            // Missing force flags are written as 0, so the frame layout is the same for reads and
            // writes.
            ExtPropertyFrameW.Write(usForceFlags ?? 0);
            //interface call
            if (prop.InterfaceCall)
                ExtPropertyFrameW.Write((short)1);//1
            else
                ExtPropertyFrameW.Write((short)0);//0
            // Size is narrowed to 16 bits, and a zero ushort follows it before the two int
            // offsets.
            ExtPropertyFrameW.Write((short)prop.Size);
            ExtPropertyFrameW.Write((ushort)0);//pseudoAlign
            ExtPropertyFrameW.Write(prop.VFTableOffsetGet);
            ExtPropertyFrameW.Write(prop.VFTableOffsetSet);    //soll auf -1 gesetzt werden, falls get_f verwendet wird
            
            if (rawDataToWrite != null)
            {
                // For a write, the value comes after both offsets and is padded with fill bytes.
                ExtPropertyFrameW.Write(rawDataToWrite);
                ExtPropertyFrameW.AlignWithFillByte(0);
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
