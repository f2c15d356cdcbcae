/*
 * Holds the station name, IP address, subnet mask and MAC used to name and address a device, and
 * serializes them as separate data tags. Write adds nothing itself; the request content comes from
 * WriteParameters, which appends four tags in the order name, IP address, subnet mask, MAC. Read
 * keeps only the single ushort result from the reply.
 */
using System.Text;

using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	class DeviceNominateCommand
	{
		private byte[]			_IPAdress;
		private byte[]			_SubnetMask;
		private byte[]			_MAC;
		private string			_stationName;
		internal ushort			serviceResult;

		#region Properties

		public byte[] IPAddress
		{
			get { return _IPAdress; }
			set { _IPAdress = value; }
		}

		public byte[] SubnetMask
		{
			get { return _SubnetMask; }
			set { _SubnetMask = value; }
		}

		public byte[] MAC
		{
			get { return _MAC; }
			set { _MAC = value; }
		}

		public string StationName
		{
			get { return _stationName; }
			set { _stationName = value; }
		}

		#endregion

		#region IOnlineDataNodeOperation Members

		public void Write(IDataNodeWriter writer, ProfinetOnlineService pnService)
		{ }

		/// <summary>
		/// Every tag has the same layout: a block number, a length value, a further ushort, the
		/// payload, then zero fill bytes up to the tag's Align40 alignment. StationName must be set
		/// before this call, because its Length is read.
		/// </summary>
		internal void WriteParameters(IComplexNodeWriter list)
		{
			// Set Station Name
			IDataNodeWriter dataSetName = list.AddDataTag(3, ContentAlignment.Align40);
			dataSetName.Write(10);													// IP block
			// The length grows with the name; a 6-character name gives (6 + 1) * 8 = 56.
			dataSetName.Write((ushort)((StationName.Length + 1) * 8));				// Block length
			dataSetName.Write((ushort)0x0010);										// Padding
			// Encoding.ASCII turns any non-ASCII character of the name into '?'.
			dataSetName.Write(StationName, System.Text.Encoding.ASCII);				// Station Name
			dataSetName.AlignWithFillByte(0x00);

			// Set IP parameter
			IDataNodeWriter dataSetIPparameter = list.AddDataTag(3, ContentAlignment.Align40);
			dataSetIPparameter.Write(12);											// IPBlock
			dataSetIPparameter.Write((ushort)32);									// Block length
			dataSetIPparameter.Write((ushort)26);									// Padding
			dataSetIPparameter.Write(IPAddress);									// IP address
			dataSetIPparameter.AlignWithFillByte(0x00);

			IDataNodeWriter dataSetSubnetMask = list.AddDataTag(3, ContentAlignment.Align40);
			dataSetSubnetMask.Write(13);											// IPBlock
			dataSetSubnetMask.Write((ushort)32);									// Block length
			dataSetSubnetMask.Write((ushort)26);									// Padding
			dataSetSubnetMask.Write(SubnetMask);									// Subnet mask
			dataSetSubnetMask.AlignWithFillByte(0x00);

			// Set MAC address (for replacement device)
			IDataNodeWriter dataSetMACAddress = list.AddDataTag(3, ContentAlignment.Align40);
			dataSetMACAddress.Write(11);												// IPBlock
			dataSetMACAddress.Write((ushort)48);										// Block length
			dataSetMACAddress.Write((ushort)26);										// Padding

			dataSetMACAddress.Write(MAC);												// MAC address
			dataSetMACAddress.AlignWithFillByte(0x00);
		}

		public bool Read(IServiceTagReader reader, ProfinetOnlineService pnService)
		{
			// Only the service result is kept; anything after it in the reply is not read.
			serviceResult = reader.ReadUShort();
			return true;
		}

		#endregion
	}
}
