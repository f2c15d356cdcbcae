using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// A library protected by a CodeMeter dongle licence of the firm and product code. No
	/// licence server runs on this machine, so no licence is ever found.
	/// </summary>
	internal class CodeMeterLibraryLicenseInfo : ICodeMeterLibraryLicenseInfo, ILibraryLicenseInfo
	{
		private readonly string _stDisplayName;

		public CodeMeterLibraryLicenseInfo(string stDisplayName, uint firmCode, uint productCode, string stActivationUrl, string stActivationMail)
		{
			_stDisplayName = stDisplayName;
			FirmCode = firmCode;
			ProductCode = productCode;
			ActivationUrl = stActivationUrl;
			ActivationMail = stActivationMail;
		}

		public uint FirmCode { get; private set; }

		public uint ProductCode { get; private set; }

		public string ActivationUrl { get; private set; }

		public string ActivationMail { get; private set; }

		public bool CheckLicense()
		{
			return false;
		}

		public string NoLicenseText
		{
			get { return string.Format(Strings.ManagedLibraryNotLicensedException, _stDisplayName); }
		}

		public string DetailsText
		{
			get { return string.Format(Strings.LibraryLicenseProtectionDongleException, _stDisplayName); }
		}
	}

	/// <summary>
	/// A library protected by the OEM's licence provider; without a provider (none is selected
	/// here) it is not licensed.
	/// </summary>
	internal class OEMLibraryLicenseInfo : ILibraryLicenseInfo
	{
		private readonly string _stDisplayName;

		public OEMLibraryLicenseInfo(string stDisplayName)
		{
			_stDisplayName = stDisplayName;
		}

		public bool CheckLicense()
		{
			return false;
		}

		public string NoLicenseText
		{
			get { return string.Format(Strings.LibraryLicenseProtectionProviderException, _stDisplayName); }
		}

		public string DetailsText
		{
			get { return NoLicenseText; }
		}
	}

	/// <summary>A library that needs no licence.</summary>
	internal class EmptyLibraryLicenseInfo : ILibraryLicenseInfo
	{
		public EmptyLibraryLicenseInfo(string stDisplayName)
		{
		}

		public bool CheckLicense()
		{
			return true;
		}

		public string NoLicenseText
		{
			get { return string.Empty; }
		}

		public string DetailsText
		{
			get { return string.Empty; }
		}
	}
}
