using System;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// The dongle a project is encrypted for: stored in front of the encrypted data. The secret
	/// comes from the dongle itself; without the dongle there is none, and the project cannot be
	/// opened.
	/// </summary>
	class DongleEncryption : IDongleEncryption, ICloneable
	{
		public int FirmCode { get; private set; }

		public int ProductCode { get; private set; }

		/// <summary>The key read from the dongle; null when the dongle is not present.</summary>
		public byte[] SecretData { get; private set; }

		public void Read(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			FirmCode = reader.ReadInt32();
			ProductCode = reader.ReadInt32();
			SecretData = null;
		}

		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(FirmCode);
			writer.Write(ProductCode);
			writer.Flush();
		}

		public object Clone()
		{
			DongleEncryption copy = (DongleEncryption)MemberwiseClone();
			return copy;
		}
	}
}
