// Stand-in helper of the simulated devices: one tag of a service request or reply on the wire, an
// MBUI id and an MBUI content length, then the content; the content of a tag whose id has bit 0x80
// set is a sequence of subtags. Values are little-endian, as the local channel reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class ServiceTag
    {
        public ServiceTag(uint uiId, byte[] data)
        {
            Id = uiId;
            Data = data ?? new byte[0];
            Children = new List<ServiceTag>();
        }

        public ServiceTag(uint uiId, IEnumerable<ServiceTag> children)
        {
            Id = uiId;
            Data = new byte[0];
            Children = new List<ServiceTag>(children);
        }

        public uint Id { get; private set; }

        public byte[] Data { get; private set; }

        public List<ServiceTag> Children { get; private set; }

        public bool IsComplex
        {
            get { return (Id & 0x80) != 0; }
        }

        /// <summary>The first subtag with the id, or null.</summary>
        public ServiceTag this[uint uiId]
        {
            get { return Children.FirstOrDefault(t => t.Id == uiId); }
        }

        public BinaryReader OpenData()
        {
            return new BinaryReader(new MemoryStream(Data), Encoding.ASCII);
        }

        /// <summary>The data read as a string up to its terminating zero.</summary>
        public string ReadString(Encoding encoding)
        {
            string st = encoding.GetString(Data);
            int nEnd = st.IndexOf('\0');
            return nEnd < 0 ? st : st.Substring(0, nEnd);
        }

        public static List<ServiceTag> ReadAll(byte[] content, int nStart, int nEnd)
        {
            List<ServiceTag> tags = new List<ServiceTag>();
            int nPos = nStart;
            while (nPos < nEnd)
            {
                uint uiId = ReadMbui(content, ref nPos);
                int nLength = (int)ReadMbui(content, ref nPos);
                if (nPos + nLength > nEnd)
                    throw new InvalidDataException("A tag runs past the end of its parent.");
                if ((uiId & 0x80) != 0)
                    tags.Add(new ServiceTag(uiId, ReadAll(content, nPos, nPos + nLength)));
                else
                {
                    byte[] data = new byte[nLength];
                    Array.Copy(content, nPos, data, 0, nLength);
                    tags.Add(new ServiceTag(uiId, data));
                }
                nPos += nLength;
            }
            return tags;
        }

        public void WriteTo(BinaryWriter writer)
        {
            byte[] content = IsComplex ? ContentOf(Children) : Data;
            WriteMbui(writer, Id);
            WriteMbui(writer, (uint)content.Length);
            writer.Write(content);
        }

        public static byte[] ContentOf(IEnumerable<ServiceTag> tags)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            foreach (ServiceTag tag in tags)
                tag.WriteTo(writer);
            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>Seven value bits a byte, lowest first; bit 0x80 says another byte follows.</summary>
        private static uint ReadMbui(byte[] content, ref int nPos)
        {
            uint uiValue = 0;
            int nShift = 0;
            byte by;
            do
            {
                by = content[nPos++];
                uiValue |= (uint)(by & 0x7F) << nShift;
                nShift += 7;
            } while ((by & 0x80) != 0);
            return uiValue;
        }

        private static void WriteMbui(BinaryWriter writer, uint uiValue)
        {
            do
            {
                byte by = (byte)(uiValue & 0x7F);
                uiValue >>= 7;
                writer.Write(uiValue != 0 ? (byte)(by | 0x80) : by);
            } while (uiValue != 0);
        }

        public static ServiceTag Of(uint uiId, params object[] values)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            foreach (object value in values)
            {
                if (value is string)
                    writer.Write(Encoding.ASCII.GetBytes((string)value + "\0"));
                else if (value is byte[])
                    writer.Write((byte[])value);
                else if (value is byte)
                    writer.Write((byte)value);
                else if (value is ushort)
                    writer.Write((ushort)value);
                else if (value is short)
                    writer.Write((short)value);
                else if (value is uint)
                    writer.Write((uint)value);
                else if (value is int)
                    writer.Write((int)value);
                else if (value is long)
                    writer.Write((long)value);
                else
                    throw new ArgumentException("A tag value of the type " + value.GetType().Name + " cannot be written.");
            }
            writer.Flush();
            return new ServiceTag(uiId, stream.ToArray());
        }
    }
}
