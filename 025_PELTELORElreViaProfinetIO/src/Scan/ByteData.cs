/*
 * Reads values one after another from a byte array, with Pos as a shared cursor that every read
 * advances by the number of bytes it consumed. Multi-byte integers are assembled low byte first
 * and then handed to a Swapper built from the target byte order. The signed reads reinterpret the
 * unsigned results. Align4 skips padding so the next read starts on a four-byte boundary.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Scan {
    using System;
    using System.Text;
    using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.Online;
	
	public class ByteData
	{
		private Swapper _swapper;
		
		private uint pos;
		private byte[] bytes;
		
		public uint Pos { get { return pos; } set { pos = value; } }
		public byte[] Bytes { get { return bytes; } internal set { bytes = value; } }
		
		public ByteData(byte[] bytes, TargetByteOrder byteOrder) {
			this.bytes = bytes;
			// Swapper receives true only for BigEndian; any other byte order gives false.
			_swapper = new Swapper(byteOrder == TargetByteOrder.BigEndian);
		}

		public byte ReadByte() {
            return bytes[pos++];
        }

        public byte[] ReadBytes(uint len) {
            byte[] ret = new byte[len];
           // A read past the array's end throws in Array.Copy before pos is advanced, so the
           // cursor stays where it was.
           Array.Copy(bytes, pos, ret, 0, len);
            pos += len;
            return ret;
        }

        public ushort ReadUInt16() {
            ushort value = (ushort)(bytes[pos] | (bytes[pos + 1] << 8));
            pos += 2;
            return _swapper.Swap(value);
        }

        public short ReadInt16() {
            ushort value = ReadUInt16();
            // The cast keeps the bits, so 0xFFFF becomes -1.
            return (short)value;
        }

        public uint ReadUInt32() {
            uint value = (uint)(bytes[pos] | (bytes[pos + 1] << 8) | (bytes[pos + 2] << 16) | (bytes[pos + 3] << 24));
            pos += 4;
            return _swapper.Swap(value);
        }

        public Int32 ReadInt32() {
            uint value = ReadUInt32();
            return (Int32)value;
        }

        public ulong ReadUInt64() {
            // The bytes are assembled low byte first before _swapper adjusts the whole value for the
            // target byte order given to the constructor.
            ulong ret = 0;
            for (uint i = 0; i < 8; i++) ret |= (ulong)bytes[pos + i] << (int)(8 * i);
            pos += 8;
            return _swapper.Swap(ret);
        }

        public long ReadInt64() {
            ulong value = ReadUInt64();
            return (long)value;
        }

        public string ReadString(uint len) {
            byte[] data = ReadBytes(len);
            // Each byte becomes one ASCII character, and a zero byte is kept in the string rather
            // than ending it.
            return Encoding.ASCII.GetString(data);
        }

        internal void Align4() {
            // Skips to the next multiple of 4: at Pos 5 it reads 3 bytes to reach 8. At Pos 8 the
            // outer % 4 turns 4 into 0, so nothing is read.
            ReadBytes((4 - this.Pos % 4) % 4);
        }
    }
}
