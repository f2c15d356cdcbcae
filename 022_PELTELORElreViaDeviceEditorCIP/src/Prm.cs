/*
 * Reads and writes parameter values in a byte buffer. DataType describes either a whole-byte
 * little-endian value by name, byte count and sign, or a bitfield given by its first and last bit
 * within one byte. GetValue and SetValue branch on IsBitfield.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    abstract class PrmDataUtil
    {
        /// <summary>
        /// Bitfields are read from the single byte at lOffset and shifted down to bit 0. Other
        /// types are read as type.Size little-endian bytes without sign extension; for example
        /// bytes 34 12 with size 2 give 0x1234.
        /// </summary>
        public static long GetValue(byte[] data, long lOffset, DataType type)
        {
            int nTmp, nMask;
            
            // bitfields need bit operations
            if (type.IsBitfield)
            {
                nTmp = 0;
                nMask = 0;

                if (lOffset >= data.Length)
                    return 0;

                nTmp = data[lOffset];

                nMask = CreateBitMask(type.FirstBit, type.LastBit);

                nTmp = nTmp & nMask;

                return (byte)(nTmp >> type.FirstBit);
            }

            // all others can be grouped to > 1 bytes
            long nValue = 0;
            for (int i = 0; i < type.Size; i++)
            {
                long nByteValue = 0;
                try
                {
                    // A byte past the end of the buffer is caught and contributes 0.
                    nByteValue = (long)data[lOffset + i] << (i * 8);
                }
                catch
                {
                    
                }
                nValue |= nByteValue;
            }
            return nValue;
        }

        /// <summary>
        /// Returns the same array. Unlike GetValue, an out-of-range offset throws.
        /// </summary>
        public static byte[] SetValue(byte[] data, long lOffset, DataType type, long nValue)
        {
            if (type.IsBitfield)
            {
                int nTmp = 0;
                int nMask = 0;
                
                int nByteValue = (byte) nValue;

                if (lOffset >= data.Length)
                    throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");

                nTmp = data[lOffset];

                nMask = CreateBitMask(type.FirstBit, type.LastBit);

                // Clears the field's bits, then ORs in nValue shifted to FirstBit and masked, so
                // higher bits of the value and neighbouring bits of the byte are left unchanged.
                nTmp = nTmp & (~nMask);
                nTmp = nTmp | ((nByteValue << type.FirstBit) & nMask);
                data[lOffset] = (byte) nTmp;
            }
            else
            {
                if (lOffset + type.Size > data.Length)
                    throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset + size has to be smaller than size of data");

                long nTmp = nValue;
                for (int i = 0; i < type.Size; i++)
                {
                    data[lOffset + i] = (byte) (nTmp & 0xFF);

                    nTmp = nTmp >> 8;
                }
                Debug.Assert(nTmp == 0, "Overflow. Value cannot have passed data type.");
            }

            return data;
        }

        /// <summary>
        /// Sets ones from nFirstBit to nLastBit inclusive; bits 2 to 4 give 0x1C.
        /// </summary>
        public static int CreateBitMask(int nFirstBit, int nLastBit)
        {
            return ((1 << (nLastBit - nFirstBit + 1)) - 1) << nFirstBit;
        }
    }
    public class DataType
    {
        private string _stIecDataType;
        private int _nSize;
        private bool _bSigned;

        private int _nFirstBit = -1;
        private int _nLastBit = -1;

        public DataType(string stIecDataType, int nSize, bool bSigned)
        {
            _stIecDataType = stIecDataType;
            _nSize = nSize;
            _bSigned = bSigned;
        }

        /// <summary>
        /// Leaves the name null, which is what IsBitfield tests, and leaves Size at 0.
        /// </summary>
        public DataType(int nFirstBit, int nLastBit)
        {
            _stIecDataType = null;
            _nFirstBit = nFirstBit;
            _nLastBit = nLastBit;
        }

        public string IecDataType
        {
            get { return _stIecDataType != null ? _stIecDataType : ""; }
        }

        public int Size
        {
            get { return _nSize; }
        }

        public bool IsSigned
        {
            get { return _bSigned; }
        }

        public int FirstBit
        {
            get { return _nFirstBit; }
        }

        public int LastBit
        {
            get { return _nLastBit; }
        }

        public bool IsBitfield
        {
            get { return _stIecDataType == null; }
        }

        public DataType Duplicate()
        {

            return new DataType(_stIecDataType, _nSize, _bSigned) { _nFirstBit = _nFirstBit, _nLastBit = _nLastBit };
        }
    }
}
