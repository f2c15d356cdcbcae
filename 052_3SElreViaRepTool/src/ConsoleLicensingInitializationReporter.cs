/*
 * Console version of the licensing reporter. CheckLicense treats a plug-in as licensed only when
 * its protection data starts with "CodeMeter", has parseable firm and product codes, and a dongle
 * lookup with those codes succeeds. ReportMissingLicenses does nothing unless the flag given to
 * the constructor is set. When it is set, it prints a table of the CodeMeter plug-ins and ends the
 * process with exit code 1.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.CodeMeter;

namespace PELTELOR.ElreVia.RepTool
{
	internal sealed class ConsoleLicensingInitializationReporter : ILicensingInitializationReporter
	{
		internal ConsoleLicensingInitializationReporter(bool bReportMissingPlugins)
		{
			_bReportMissingPlugins = bReportMissingPlugins;
		}

		public bool CheckLicense(PlugInInformation plugInInfo)
		{
			if (plugInInfo == null)
			{
				throw new ArgumentNullException("plugInInfo");
			}
			if (plugInInfo.LicenseProtectionData == null)
			{
				throw new ArgumentNullException("plugInInfo.LicenseProtectionData");
			}

			if (plugInInfo.LicenseProtectionData.Length > 0)
			{
				if (plugInInfo.LicenseProtectionData[0] == "CodeMeter")
				{
					uint firmCode, productCode;
					try
					{
						// Entries 1 and 2 hold the codes as decimal text. A missing entry or
						// non-numeric text lands in the catch and counts as unlicensed.
						firmCode = uint.Parse(plugInInfo.LicenseProtectionData[1]);
						productCode = uint.Parse(plugInInfo.LicenseProtectionData[2]);
					}
					catch
					{
						return false;
					}

					try
					{
						// A successful lookup alone grants the license; the dongle is disposed at
						// once. Any exception from the lookup falls through to return false.
						using (CodeMeterDongle dongle = CodeMeterDongle.FindByProductCode(firmCode, productCode, false, false))
						{
							return true;
						}
					}
					catch { }
				}
			}
			return false;
		}

		public bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos)
		{
			if (plugInInfos != null)
			{
				if (_bReportMissingPlugins)
				{
					bool headerShown = false;
					foreach (PlugInInformation info in plugInInfos)
					{
						if (info.LicenseProtectionData.Length > 0)
						{
							if (info.LicenseProtectionData[0] == "CodeMeter")
							{
								// The header prints once, just before the first CodeMeter entry,
								// so non-CodeMeter plug-ins never trigger it.
								if (!headerShown)
								{
									Console.WriteLine("Some of your plug-ins require a license. However, no dongle with the suitable licenses could be found on your computer");
									Console.WriteLine();
									Console.WriteLine("Name / Company / Description / FirmCode / ProductCode");
									Console.WriteLine("-------------------------------------------------------------------------------------------------------------------------------------------------");
									headerShown = true;
								}
								try
								{
									uint firmCode = uint.Parse(info.LicenseProtectionData[1]);
									uint productCode = uint.Parse(info.LicenseProtectionData[2]);
									// An entry whose codes fail to parse is skipped without
									// output, while the header stays printed.
									Console.WriteLine(String.Format("{0} / {1} / {2} / {3} / {4}", info.Title, info.Company, info.Description, firmCode, productCode));
								}
								catch { }
							}
						}
					}
					// Exit happens whenever reporting is on and the sequence is non-null, even if
					// no row was printed.
					Environment.Exit(1);	// Abort repository generation.
				}
			}

			// Reached only when reporting is off or the sequence is null.
			return false;
		}

		private bool _bReportMissingPlugins;
	}
}
