// Stand-in for the platform's compiled help file reader: lists the files a compiled HTML help file
// (.chm, an ITSF container) holds, read from its directory chunks (PMGL).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class ITStorageWrapper
    {
        readonly List<FileObject> _files = new List<FileObject>();

        /// <summary>Reads the directory of the help file; a file that is no help file throws InvalidDataException.</summary>
        public ITStorageWrapper(string stFile, bool bEnumerateFiles)
        {
            using (var reader = new BinaryReader(File.OpenRead(stFile)))
            {
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "ITSF")
                    throw new InvalidDataException(stFile + " is no compiled help file.");
                reader.BaseStream.Position = 0x48;
                long directoryOffset = reader.ReadInt64();
                reader.BaseStream.Position = directoryOffset;
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "ITSP")
                    throw new InvalidDataException(stFile + " has no directory.");
                reader.BaseStream.Position = directoryOffset + 0x08;
                int headerLength = reader.ReadInt32();
                reader.BaseStream.Position = directoryOffset + 0x10;
                int chunkSize = reader.ReadInt32();
                reader.BaseStream.Position = directoryOffset + 0x2C;
                int chunkCount = reader.ReadInt32();
                if (!bEnumerateFiles)
                    return;
                for (int i = 0; i < chunkCount; i++)
                {
                    reader.BaseStream.Position = directoryOffset + headerLength + (long)i * chunkSize;
                    byte[] chunk = reader.ReadBytes(chunkSize);
                    if (chunk.Length == chunkSize && Encoding.ASCII.GetString(chunk, 0, 4) == "PMGL")
                        ReadListingChunk(chunk);
                }
            }
        }

        /// <summary>The files of the help file, without the internal ones.</summary>
        public IEnumerable<FileObject> foCollection
        {
            get { return _files; }
        }

        void ReadListingChunk(byte[] chunk)
        {
            int end = chunk.Length - BitConverter.ToInt32(chunk, 4);
            int pos = 0x14;
            while (pos < end)
            {
                int nameLength = (int)ReadEncInt(chunk, ref pos);
                string name = Encoding.UTF8.GetString(chunk, pos, nameLength);
                pos += nameLength;
                ReadEncInt(chunk, ref pos);     // content section
                ReadEncInt(chunk, ref pos);     // offset
                ReadEncInt(chunk, ref pos);     // length
                if (name.StartsWith("/") && !name.StartsWith("/#") && !name.StartsWith("/$") && !name.EndsWith("/"))
                    _files.Add(new FileObject(name.Substring(1)));
            }
        }

        /// <summary>A number of 7-bit groups, most significant first, the high bit set on all but the last.</summary>
        static long ReadEncInt(byte[] data, ref int pos)
        {
            long value = 0;
            byte b;
            do
            {
                b = data[pos++];
                value = (value << 7) | (uint)(b & 0x7F);
            } while ((b & 0x80) != 0);
            return value;
        }
    }
}
