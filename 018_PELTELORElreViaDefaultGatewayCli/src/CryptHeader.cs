// The header of an encrypted request or reply of a channel: the id
// of the secure request, the number of TLS records and the length of the service they carry,
// followed by the TLS bytes; Utils.CRYPT_HEADER_SIZE bytes, little endian.
using System;
using System.IO;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	internal class CryptHeader
	{
		internal uint SecureRequestID { get; set; }

		internal int TlsBlockCount { get; set; }

		internal int ServiceLength { get; set; }

		internal int TlsLength { get; set; }

		internal void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(SecureRequestID);
			writer.Write(TlsBlockCount);
			writer.Write(ServiceLength);
			writer.Write(TlsLength);
			writer.Write(new byte[Utils.CRYPT_HEADER_SIZE - 16]);
			writer.Flush();
		}

		internal static CryptHeader Read(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			CryptHeader header = new CryptHeader();
			header.SecureRequestID = reader.ReadUInt32();
			header.TlsBlockCount = reader.ReadInt32();
			header.ServiceLength = reader.ReadInt32();
			header.TlsLength = reader.ReadInt32();
			reader.ReadBytes(Utils.CRYPT_HEADER_SIZE - 16);
			return header;
		}
	}
}
