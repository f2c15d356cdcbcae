/*
 * Codec contract: Encode and WriteZero write through a BinaryWriter, and Decode reads into a
 * caller buffer and returns a uint.
 */
using System.IO;

namespace PELTELOR.ElreVia.CoreDump
{
    internal interface ICompression
    {
        void Encode(BinaryWriter binWriter, byte[] data, int dataLength);

        void WriteZero(BinaryWriter binWriter, int count);

        uint Decode(byte[] data, BinaryReader binReader);
    }
}
