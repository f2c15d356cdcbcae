using System;
using System.IO;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// Run length coding of area data: blocks of a status byte and a length, a literal block
	/// followed by its bytes, a run block by the one byte it repeats.
	/// </summary>
	internal class RLECompression : ICompression
	{
		private const byte LITERAL = 0;
		private const byte RUN = 1;
		// Shorter runs are cheaper as part of a literal block.
		private const int MIN_RUN = 8;

		public void Encode(BinaryWriter binWriter, byte[] data, int dataLength)
		{
			int literalStart = 0;
			int i = 0;
			while (i < dataLength)
			{
				int run = 1;
				while (i + run < dataLength && data[i + run] == data[i])
					run++;
				if (run >= MIN_RUN)
				{
					WriteLiteral(binWriter, data, literalStart, i - literalStart);
					WriteRun(binWriter, data[i], run);
					literalStart = i + run;
				}
				i += run;
			}
			WriteLiteral(binWriter, data, literalStart, dataLength - literalStart);
		}

		public void WriteZero(BinaryWriter binWriter, int count)
		{
			if (count > 0)
				WriteRun(binWriter, 0, count);
		}

		/// <summary>Decodes blocks until data is full; returns the count of bytes decoded.</summary>
		public uint Decode(byte[] data, BinaryReader binReader)
		{
			int count = 0;
			while (count < data.Length)
			{
				byte status = binReader.ReadByte();
				int length = binReader.ReadInt32();
				if (length < 0 || length > data.Length - count)
					throw new InvalidDataException("The compressed data is longer than its area.");
				if (status == LITERAL)
				{
					if (binReader.Read(data, count, length) != length)
						throw new EndOfStreamException();
				}
				else if (status == RUN)
				{
					byte value = binReader.ReadByte();
					for (int i = 0; i < length; i++)
						data[count + i] = value;
				}
				else
				{
					throw new InvalidDataException("Unknown block in the compressed data.");
				}
				count += length;
			}
			return (uint)count;
		}

		private static void WriteLiteral(BinaryWriter binWriter, byte[] data, int start, int length)
		{
			if (length <= 0)
				return;
			binWriter.Write(LITERAL);
			binWriter.Write(length);
			binWriter.Write(data, start, length);
		}

		private static void WriteRun(BinaryWriter binWriter, byte value, int count)
		{
			binWriter.Write(RUN);
			binWriter.Write(count);
			binWriter.Write(value);
		}
	}
}
