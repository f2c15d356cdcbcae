/*
 * Encodes an absolute area-plus-offset address into one monitoring data tag. For a read, the tag
 * carries the byte size and a variable id. For a write or force, it carries the value instead. A
 * BitOffset of 255 writes the whole value with a length prefix; any other BitOffset writes a
 * single bit within a byte or 16-bit word, depending on byte support. GetNecessaryWriteSize
 * follows the same rule, so callers can size rawDataToWrite before calling WriteAddressInfo.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    class AbsoluteAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
    {
        #region IAddressInfoWriter
        public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            IAbsoluteAddressInfo aai = (IAbsoluteAddressInfo)addrInfo;
            int size = MonH.GetByteSize(aai, bByteSupport);
            
            // The forceable-bit tag is chosen only for a single-bit write; reads and whole-value
            // writes both use the plain absolute address tag.
            MonitoringTags tagType = (rawDataToWrite != null) && (aai.BitOffset != 255) ? MonitoringTags.ForceableBitAddress : MonitoringTags.AbsoluteAddress;
            // Align40 is chosen when a write also carries the 16-bit force flags at the front;
            // every other case uses Align42.
            ContentAlignment algn = (rawDataToWrite != null && usForceFlags != null) ? ContentAlignment.Align40 : ContentAlignment.Align42;//force flags are short
            IDataNodeWriter addri = tagList.AddDataTag((int)tagType,algn);

            // When present, the force flags come before area and offset in the tag.
            if (usForceFlags != null)
                addri.Write((ushort)usForceFlags);

            addri.Write((short)(aai.Area));
            addri.Write(aai.Offset);
            if (rawDataToWrite != null)
            {
                if (aai.BitOffset == 255)
                {
                    addri.Write((ushort)rawDataToWrite.Length);
                    addri.Write(rawDataToWrite);
                    addri.AlignWithFillByte(0);
                }
                else
                {
                    int nBitOffset = aai.BitOffset;
                    int nBits = (bByteSupport ? 8 : 16);
                    // Example: with byte support, BitOffset 13 becomes 5 (13 % 8); without it, 13
                    // stays 13 (13 % 16) and 19 becomes 3.
                    nBitOffset = nBitOffset % nBits;  // Auf Bitpositionen reduzieren
                    // Only the first byte of the buffer is looked at, and any nonzero value writes
                    // bit 1.
                    byte bit = (byte)((rawDataToWrite[0] == 0) ? 0 : 1);
                    addri.Write((byte)nBitOffset);
                    addri.Write(bit);
                    addri.Write((ushort)0);
                }
            }
            else
            {
                // For a read, the size comes from MonH.GetByteSize, and the variable id lets the
                // reply be matched back to this address.
                addri.Write((short)size);
                addri.Write((short)(int)nVarId);
            }

            stErrorMsg = "";
            return true;
        }
        /// <summary>
        /// query whether this address supports a write access on runtime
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
        /// returns the real data size for this address info if it would write data
        /// </summary>
        /// <param name="bByteSupport"></param>
        /// <param name="addrInfo"></param>
        /// <returns></returns>
        public override int GetNecessaryWriteSize(bool bByteSupport, IAddressInfo addrInfo)
        {
            IAbsoluteAddressInfo aai = (IAbsoluteAddressInfo)addrInfo;
            // A BitOffset of 255 needs the full Size; a bit write still needs one unit, which is 2
            // bytes without byte support and 1 with it.
            if (aai.BitOffset == 255)
                return addrInfo.Size;
            if (!bByteSupport)
                return 2;
            else return 1;

        }
        #endregion
    }
}
