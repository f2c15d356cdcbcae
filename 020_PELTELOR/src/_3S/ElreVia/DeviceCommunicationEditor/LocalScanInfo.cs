/*
 * Holds the strings that describe one scanned device. It is filled either all at once by the
 * constructor or field by field through the settable properties, and every field starts as an
 * empty string.
 */
using System;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal class LocalScanInfo : IScanInformation
	{
		private string _stDeviceName = String.Empty;
		private string _stIPAddressAndPort = String.Empty;
		private string _stTargetID = String.Empty;
		private string _stTargetName = String.Empty;
		private string _stTargetType = String.Empty;
		private string _stTargetVendor = String.Empty;
		private string _stTargetVersion = String.Empty;

		internal LocalScanInfo()
		{}

		internal LocalScanInfo(string stDeviceName, string stIPAddressAndPort,
								string stTargetID, string stTargetName, string stTargetType,
								string stTargetVendor, string stTargetVersion)
		{
			// When the target ID starts with "1010 ", the vendor string is passed through
			// DeviceCommunicationHelper.FixCorruptVendorName before it is stored. stTargetID must
			// not be null here. This step runs only in this constructor; setting TargetVendor
			// later stores the value unchanged.
			if (stTargetID.StartsWith("1010 ")) {
				stTargetVendor	= DeviceCommunicationHelper.FixCorruptVendorName("1010 ", stTargetVendor);
			}
			_stDeviceName			= stDeviceName;
			_stIPAddressAndPort		= stIPAddressAndPort;
			_stTargetID				= stTargetID;
			_stTargetName 			= stTargetName;
			_stTargetType			= stTargetType;
			_stTargetVendor			= stTargetVendor;
			_stTargetVersion		= stTargetVersion;
		}

		#region IScanInformation members

		public string DeviceName
		{
			get	{ return _stDeviceName; }
			set	{ _stDeviceName = value; }
		}

		public string IPAddressAndPort
		{
		get	{ return _stIPAddressAndPort; }
			set	{ _stIPAddressAndPort = value; }
		}

		public string TargetID
		{
			get	{ return _stTargetID; }
			set	{ _stTargetID = value; }
		}

		public string TargetName
		{
			get	{ return _stTargetName; }
			set	{ _stTargetName = value; }
		}

		public string TargetType
		{
			get	{ return _stTargetType; }
			set	{ _stTargetType = value; }
		}

		public string TargetVendor
		{
			get	{ return _stTargetVendor; }
			set	{ _stTargetVendor = value; }
		}

		public string TargetVersion
		{
			get	{ return _stTargetVersion; }
			set	{ _stTargetVersion = value; }
		}

		#endregion
	}
}
