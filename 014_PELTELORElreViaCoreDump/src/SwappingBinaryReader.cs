/*
 * Routes each multi-byte read through one of two swappers built from separate byte-order flags.
 * This lets metadata and native data in the same stream use different byte orders. Single bytes
 * and byte arrays are returned unchanged. Position reads and sets the underlying stream's position
 * directly, so callers can jump to an offset before reading.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
  /// <summary>
  /// Provides functionality for reading primitive data from a stream. Metadata is swapped if it is 
  /// of different byte order as the current platform. The methods are the same as BinaryReader.
  /// </summary>
  class SwappingBinaryReader
  {
    private BinaryReader _binReader;
    /// <summary>
    /// Applied by every Meta* read.
    /// </summary>
    private Swapper _metaDataSwapper;
    /// <summary>
    /// Applied by every Native* read; its byte order is independent of the metadata swapper.
    /// </summary>
    private Swapper _nativeDataSwapper;

		internal SwappingBinaryReader( BinaryReader binReader, bool bMetadataMotorolaByteOrder, bool bNativeDataMotorolaByteOrder)
    {
      _binReader = binReader;
      _metaDataSwapper = new Swapper(bMetadataMotorolaByteOrder);
      _nativeDataSwapper = new Swapper(bNativeDataMotorolaByteOrder);
    }

    internal BinaryReader BinReader
    {
      get
      {
        return _binReader;
      }
    }

    internal Swapper MetaSwapper
    {
      get
      {
        return _metaDataSwapper;
      }
    }

    internal Swapper NativeSwapper
    {
      get
      {
        return _nativeDataSwapper;
      }
    }

    internal long Position
    {
      get
      {
        return _binReader.BaseStream.Position;
      }
      // Setting this moves the wrapped stream, so the next read of either kind continues from the
      // new position.
      set
      {
        _binReader.BaseStream.Position = value;
      }
    }

    internal byte ReadByte()
    {
      return _binReader.ReadByte();
    }

    internal byte[] ReadBytes(int count)
    {
      return _binReader.ReadBytes(count);
    }

    internal UInt16 MetaReadUInt16()
    {
      return _metaDataSwapper.Swap(_binReader.ReadUInt16());
    }

    internal Int32 MetaReadInt32()
    {
      return _metaDataSwapper.Swap(_binReader.ReadInt32());
    }

    internal UInt32 MetaReadUInt32()
    {
      return _metaDataSwapper.Swap(_binReader.ReadUInt32());
    }

    internal UInt64 MetaReadUInt64()
    {
      return _metaDataSwapper.Swap(_binReader.ReadUInt64());
    }

		internal UInt32 NativeReadUInt32()
		{
			return _nativeDataSwapper.Swap(_binReader.ReadUInt32());
		}

    internal UInt64 NativeReadUInt64()
		{
			return _nativeDataSwapper.Swap(_binReader.ReadUInt64());
		}
	}
}
