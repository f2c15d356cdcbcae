/*
 * Models the SDO information messages as byte layouts: a four-byte header with an opcode and a
 * fragment count, an ODList of indexes, an object description and an entry description. Each class
 * has a constructor that parses a received array at an offset and one that takes request values,
 * and a ToByteList property that serializes only the request fields. Multi-byte values go through
 * BitConverter, so they follow the host byte order. An array too short for the fixed read
 * positions makes BitConverter or indexing throw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Ethercat
{
    internal class ETCStructCanSdoInfoHeader
    {
        private byte _byOpCode;
        private ushort _wFragmentsLeft;

        internal ETCStructCanSdoInfoHeader(Byte[] byArray, Int32 iOffset)
        {
            // Byte iOffset is the opcode, iOffset + 1 is skipped, and the fragment count is the
            // ushort at iOffset + 2.
            _byOpCode = byArray[iOffset];
            _wFragmentsLeft = BitConverter.ToUInt16(byArray, iOffset + 2);
        }
        internal ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE byOpCode, ushort wFragmentsLeft)
        {
            _byOpCode = (byte)byOpCode;
            _wFragmentsLeft = wFragmentsLeft;
        }

        #region Properties
        internal ETC_SDO_INFO_REQUESTRESPONSE OpCode
        {
            get
            {
                // The low seven bits are the opcode; for example a stored 0x83 gives opcode 3 with
                // FragmentsFollow true.
                return (ETC_SDO_INFO_REQUESTRESPONSE)(_byOpCode & 0x7F);
            }
        }
        internal bool FragmentsFollow
        {
            get
            {
                return (_byOpCode & 0x80) != 0;
            }
        }
        internal ushort FragmentsLeft
        {
            get
            {
                return _wFragmentsLeft;
            }
        }
        internal LList<Byte> ToByteList
        {
            get
            {
                LList<Byte> byBufferList = new LList<Byte>();
                byBufferList.Add(_byOpCode);
                // Zero pad for the skipped byte keeps the count at offset 2, the same four-byte
                // layout the array constructor reads.
                byBufferList.Add(0);
                byBufferList.AddRange(BitConverter.GetBytes(_wFragmentsLeft));
                return byBufferList;
            }
        }
        #endregion
    }
    internal class ETCStructCanSdoInfoODList
    {
        private ushort _wListType;
        private LList<ushort> _liIndexList = new LList<ushort>();

        internal ETCStructCanSdoInfoODList(Byte[] byArray, Int32 iOffset, Int32 iNbrIndexList)
        {
            // The list type is the first ushort and the iNbrIndexList indexes follow it; for 3
            // entries they are read at iOffset + 2, + 4 and + 6.
            _wListType = BitConverter.ToUInt16(byArray, iOffset);
            for (Int32 x = 0; x < iNbrIndexList; x++)
            {
                _liIndexList.Add(BitConverter.ToUInt16(byArray, iOffset + x * 2 + 2));
            }

        }
        /// <summary>
        /// Request form: the index list stays empty.
        /// </summary>
        internal ETCStructCanSdoInfoODList(ETC_SDO_INFO_LIST_TYPE wListType)
        {
            _wListType = (ushort)wListType;
        }

        #region Properties
        internal ETC_SDO_INFO_LIST_TYPE ListType
        {
            get
            {
                return (ETC_SDO_INFO_LIST_TYPE)_wListType;
            }
        }
        internal LList<ushort> IndexList
        {
            get
            {
                return _liIndexList;
            }
        }
        internal LList<Byte> ToByteList
        {
            get
            {
                LList<Byte> byBufferList = new LList<Byte>();
                // Only the list type is serialized; IndexList entries are not written.
                byBufferList.AddRange(BitConverter.GetBytes(_wListType));
                return byBufferList;
            }
        }
        #endregion
    }
    internal class ETCStructCanSdoInfoObjectDescription
    {
        private ushort _wIndex;
        private ushort _wDataType;
        private byte _byMaxSubIndex;
        private byte _byCurrentSubIndex;
        private byte _byObjectCode;
        private String _stName;

        internal ETCStructCanSdoInfoObjectDescription(Byte[] byArray, Int32 iOffset)
        {
            // Layout: index at 0–1, data type at 2–3, max subindex at 4, object code at 5, then
            // the ASCII name from 6.
            _wIndex = BitConverter.ToUInt16(byArray, iOffset);
            _wDataType = BitConverter.ToUInt16(byArray, iOffset + 2);
            _byMaxSubIndex = byArray[iOffset + 4];
            _byObjectCode = byArray[iOffset + 5];
            // The name length defaults to the array length minus 12; the first zero byte at or
            // after iOffset + 6 replaces it with that byte's array position minus 12, both
            // measured from the whole array rather than from iOffset. With iOffset 6 and a zero at
            // position 20, the name is the 8 bytes at 12 to 19.
            Int32 iNameLength = byArray.Length - 12;
            for (Int32 x = iOffset + 6; x < byArray.Length; x++)
            {
                if (byArray[x] == 0)
                {
                    iNameLength = x - 12;
                    break;
                }
            }
            _stName = Encoding.ASCII.GetString(byArray, iOffset + 6, iNameLength);
        }
        /// <summary>
        /// Request form: only the index is set, and the other fields keep their defaults of zero
        /// and a null name.
        /// </summary>
        internal ETCStructCanSdoInfoObjectDescription(ushort wIndex)
        {
            _wIndex = wIndex;
        }

        #region Properties
        internal ushort Index
        {
            get
            {
                return _wIndex;
            }
        }
        internal ushort DataType
        {
            get
            {
                return _wDataType;
            }
        }
        internal byte MaxSubIndex
        {
            get
            {
                return _byMaxSubIndex;
            }
        }
        /// <summary>
        /// Neither constructor sets this; it starts at 0 and changes only through the setter.
        /// </summary>
        internal byte CurrentSubIndex
        {
            get
            {
                return _byCurrentSubIndex;
            }
            set
            {
                _byCurrentSubIndex = value;
            }
        }
        internal byte ObjectCode
        {
            get
            {
                return _byObjectCode;
            }
        }
        internal String Name
        {
            get
            {
                return _stName;
            }
        }
        internal LList<Byte> ToByteList
        {
            get
            {
                LList<Byte> byBufferList = new LList<Byte>();
                byBufferList.AddRange(BitConverter.GetBytes(_wIndex));
                return byBufferList;
            }
        }
        #endregion
    }
    internal class ETCStructCanSdoInfoEntryDescription
    {
        private ushort _wIndex;
        private byte _bySubIndex;
        private byte _byValueInfo;
        private ushort _wDataType;
        private ushort _wBitLength;
        private ushort _wObjectAccess;
        private String _stName;

        internal ETCStructCanSdoInfoEntryDescription(Byte[] byArray, Int32 iOffset)
        {
            // Layout: index at 0–1, subindex at 2, value info at 3, data type at 4–5, bit length
            // at 6–7, object access at 8–9, then the ASCII name from 10.
            _wIndex = BitConverter.ToUInt16(byArray, iOffset);
            _bySubIndex = byArray[iOffset + 2];
            _byValueInfo = byArray[iOffset + 3];
            _wDataType = BitConverter.ToUInt16(byArray, iOffset + 4);
            _wBitLength = BitConverter.ToUInt16(byArray, iOffset + 6);
            _wObjectAccess = BitConverter.ToUInt16(byArray, iOffset + 8);
            // The name is read only when the array is longer than 16 bytes, with length array
            // length minus 16 and no search for a zero terminator; otherwise Name stays null. A
            // 24-byte array yields 8 name characters starting at iOffset + 10.
            if (byArray.Length > 16)
            {
                _stName = Encoding.ASCII.GetString(byArray, iOffset + 10, byArray.Length - 16);
            }
        }
        internal ETCStructCanSdoInfoEntryDescription(ushort wIndex, byte bySubIndex, byte byValueInfo)
        {
            _wIndex = wIndex;
            _bySubIndex = bySubIndex;
            _byValueInfo = byValueInfo;
        }

        #region Properties
        internal ushort Index
        {
            get
            {
                return _wIndex;
            }
        }
        internal byte SubIndex
        {
            get
            {
                return _bySubIndex;
            }
        }
        internal byte ValueInfo
        {
            get
            {
                return _byValueInfo;
            }
        }
        internal ushort DataType
        {
            get
            {
                return _wDataType;
            }
        }
        internal ushort BitLength
        {
            get
            {
                return _wBitLength;
            }
        }
        internal ushort ObjectAccess
        {
            get
            {
                return _wObjectAccess;
            }
        }
        internal String Name
        {
            get
            {
                return _stName;
            }
        }
        internal LList<Byte> ToByteList
        {
            get
            {
                // Serializes the request fields in the parsed order: two index bytes, subindex,
                // value info, four bytes in all.
                LList<Byte> byBufferList = new LList<Byte>();
                byBufferList.AddRange(BitConverter.GetBytes(_wIndex));
                byBufferList.Add(_bySubIndex);
                byBufferList.Add(_byValueInfo);
                return byBufferList;
            }
        }
        #endregion
    }
}
