/*
 * Encodes a component access as an ArrayElementAccess complex tag. The base address info is
 * written first as a nested child by whichever writer AddressInfoWriterCollection picks for it. An
 * OffsetMemberVarAlias data tag then follows with the member offset and, for a write, the raw
 * value. Write size and support checks are delegated to the base address info. This means a
 * component is only as writable as the address it sits on.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	class CompoAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2, IAddressInfoWriter
	{

		#region + IAddressInfoWriter Members

        public bool WriteAddressInfo(IComplexNodeWriter tagList, 
                                     Version RuntimeVersion,
                                     bool bByteSupport, 
                                     IAddressInfo addrInfo, 
                                     int? nVarId, 
                                     byte[] rawDataToWrite, 
                                     ushort? usForceFlags, 
                                     out string stErrorMsg)
        {
            ICompoAddressInfo comp = (ICompoAddressInfo)addrInfo;
            IComplexNodeWriter OffsetW = tagList.AddComplexTag((int)MonitoringTags.ArrayElementAccess);

            // When no variable id is given, the fixed id 4711 is handed to the nested base writer
            // instead.
            int varid = nVarId == null ? 4711 : (int)nVarId;
            
            // The base must be written before the offset tag, because the nested writer adds its
            // own tag to OffsetW. If it fails, its error message is passed up and no offset tag is
            // added.
            if (!this.AddAddressInfo(OffsetW, RuntimeVersion, bByteSupport, comp.Base, varid, out stErrorMsg))
                return false;
            IDataNodeWriter OffsetWV = OffsetW.AddDataTag((int)MonitoringTags.OffsetMemberVarAlias, ContentAlignment.Align40);
            // The offset is written as a 4-byte int.
            OffsetWV.Write((int)comp.Offset);
            if (rawDataToWrite != null)
            {
                // For a write, the value follows the offset directly, and fill bytes then pad the
                // tag to its alignment.
                OffsetWV.Write(rawDataToWrite);
                OffsetWV.AlignWithFillByte(0);
            }

            stErrorMsg = "";
            return true;
        }
        public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            stErrorMsg = string.Empty;
            return WriteAddressInfo(tagList, OnlineDevice.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags,  out stErrorMsg); ;
        } 
        public bool CanWrite
        {
            get { return  true; }
        }
        /// <summary>
        /// returns the real data size for this address info if it would write data
        /// </summary>
        /// <param name="bByteSupport"></param>
        /// <param name="adrinfo"></param>
        /// <returns></returns>
        public override int GetNecessaryWriteSize(bool bByteSupport, IAddressInfo adrinfo)
        {
            var comp = (ICompoAddressInfo)adrinfo;
            // The component adds no data of its own, so the size is whatever the base's writer
            // reports; for example, 1 or 2 for a bit in an absolute base, or the full Size for a
            // whole absolute value.
            return AddressInfoWriterCollection.GetAddressInfoWriter(comp.Base).GetNecessaryWriteSize(
                bByteSupport, 
                comp.Base);
        }

        /// <summary>
        /// In case of "dynamic decomposition" the address information already contains its total size. See TestMon/DemoApp for more details.
        /// </summary>
        /// <param name="addrInfoOuter"></param>
        /// <returns></returns>
        protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
        {
            ICompoAddressInfo cai = (ICompoAddressInfo)addrInfoOuter;
            // Returning the base makes IsSupported in AddressInfoWriterBase check the base's
            // writer recursively. An unsupported base, or one with no writer, therefore makes the
            // component unsupported.
            return new IAddressInfo[] {cai.Base};
        }

        /// <summary>
        /// returns true iff the address info supports Force/PeekWrite access on runtime
        /// </summary>
        /// <param name="addrInfo"></param>
        /// <returns></returns>
        public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion)
        {
            // CanForce is not overridden in this class, so this returns the base class value,
            // false, for any address info and runtime version.
            return CanForce;
        }

		#endregion IAddressInfoWriter Members
    }
}
