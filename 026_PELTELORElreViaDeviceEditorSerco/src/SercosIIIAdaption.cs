using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Allows settings for the SercosIII-Editor via OEM customization
	/// </summary>
	public class SercosIIIAdaption
	{
		/// <summary>
		/// The section name every key below is looked up under; both the reader and the vendor
		/// provider compare against it.
		/// </summary>
		protected const string SERCOSIIISECTION = "SERCOSIII";
		/// <summary>
		/// This key is never read as a value; its mere presence in the section decides whether the
		/// vendor defaults apply, and the vendor provider never reports it itself.
		/// </summary>
		protected const string BRCEXTERNAL = "PELVITIXExternal";
		protected const string ISCCSUPPORTED = "IsCCSupported";
		protected const string SUPPRESSAUTOMATICADDRESS = "SuppressAutomaticAddress";
		protected const string HIDESLAVEPARAMPAGE = "HideSlaveParamPage";
		protected const string HIDEMODULEPARAMPAGE = "HideModuleParamPage";
		protected const string HIDEDRIVEOPMODE = "HideDriveOpMode";
		protected const string HIDECHECKLABELS = "HideCheckLabels";
		protected const string SUPPORTOPTIONALSLAVES = "SupportOptionalSlaves";
		protected const string SUPPORTCYCLETIMEFACTOR = "SupportCycletimeFactor";
		protected const string SUPPORTCONFIGURATIONPARAMETER = "SupportConfigurationParameter";
		protected const string USEADDRESSESNUMERICAL = "UseAddressesNumerical";
		protected const string HIDEERRORCOLUMNS = "HideErrorColumns";
		protected const string SELECTONLYIDNFROMDIRECTORY = "SelectOnlyIDNFromDirectory";
		protected const string SUPPORTDISABLINGFG = "SupportDisablingFG";
		protected const string REDUCEDPARAMSFORDRIVE = "ReducedParamsForDrive";
		protected const string SKIPSERCOS3LIBRARY = "SkipSercos3Library";
		protected const string PARAMDIALOGSWITCH = "ParamDialogSwitch";
		protected const string DOWNLOADEXTENDEDFUNCTIONSGROUP = "DownloadExtendedFunctionsGroup";
		protected const string USENEWMODULETYPE = "UseNewModuleType";
		protected const string GETEDITORPAGES = "GetEditorPages";
		protected const string SKIPINSERTAUTOINDEX = "SkipInsertAutoIndex";
		protected const string HIDETOPOLGYADDRESS = "HideTopologyAddress";


		/// <summary>
		/// IDN of the primary operation mode, S-0-0032
		/// </summary>
		public static readonly uint PrimaryModeParameterNumber = 0x20;

		/// <summary>
		/// Getter for IsCCSupported
		/// </summary>
		public static bool IsCCSupported
		{
			// Defaults to true when the key is absent or holds a non-bool; only an explicit bool
			// false turns the feature off.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.ISCCSUPPORTED);
				if (false == (oValue is bool))
				{
					return true;
				}
				else
				{
					return (bool)oValue;
				}
			}
		}

		/// <summary>
		/// Getter for SuppressAutomaticAddressing
		/// </summary>
		public static bool SuppressAutomaticAddressing
		{
			// Defaults to false when the key is absent or its value is not a bool.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.SUPPRESSAUTOMATICADDRESS);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for HideSlaveParamPage
		/// </summary>
		public static bool HideSlaveParamPage
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.HIDESLAVEPARAMPAGE);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for HideModuleParamPage
		/// </summary>
		public static bool HideModuleParamPage
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.HIDEMODULEPARAMPAGE);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for HideCheckLabels
		/// </summary>
		public static bool HideCheckLabels
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.HIDECHECKLABELS);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for HideDriveOpMode
		/// </summary>
		public static bool HideDriveOpMode
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.HIDEDRIVEOPMODE);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for SupportOptionalSlaves
		/// </summary>
		public static bool SupportOptionalSlaves
		{
			// Defaults to true; a value of another type, such as an int, is treated as absent
			// rather than as false.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.SUPPORTOPTIONALSLAVES);
				if (false == (oValue is bool))
				{
					return true;
				}
				else
				{
					return (bool)oValue;
				}
			}
		}

		/// <summary>
		/// Getter for SupportCycletimeFactor
		/// </summary>
		public static bool SupportCycletimeFactor
		{
			// Defaults to true unless the customization holds a bool.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.SUPPORTCYCLETIMEFACTOR);
				if (false == (oValue is bool))
				{
					return true;
				}
				else
				{
					return (bool)oValue;
				}
			}
		}

		/// <summary>
		/// Getter for SupportConfigurationParameter
		/// </summary>
		public static bool SupportConfigurationParameter
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.SUPPORTCONFIGURATIONPARAMETER);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for UseAddressesNumerical
		/// </summary>
		public static bool UseAddressesNumerical
		{
			// Defaults to true unless the customization holds a bool.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.USEADDRESSESNUMERICAL);
				if (false == (oValue is bool))
				{
					return true;
				}
				else
				{
					return (bool)oValue;
				}
			}
		}

		/// <summary>
		/// Getter for SelectOnlyIDNFromDirectory
		/// </summary>
		public static bool SelectOnlyIDNFromDirectory
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.SELECTONLYIDNFROMDIRECTORY);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for HideErrorColumns
		/// </summary>
		public static bool HideErrorColumns
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.HIDEERRORCOLUMNS);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for SupportDisablingFG
		/// </summary>
		public static bool SupportDisablingFG
		{
			// Defaults to true unless the customization holds a bool.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.SUPPORTDISABLINGFG);
				if (false == (oValue is bool))
				{
					return true;
				}
				else
				{
					return (bool)oValue;
				}
			}
		}

		/// <summary>
		/// Getter for ReducedParamsForDrive
		/// </summary>
		public static bool ReducedParamsForDrive
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.REDUCEDPARAMSFORDRIVE);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for SkipSercos3Library
		/// </summary>
		public static bool SkipSercos3Library
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.SKIPSERCOS3LIBRARY);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for SkipInsertAutoIndex
		/// </summary>
		public static bool SkipInsertAutoIndex
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.SKIPINSERTAUTOINDEX);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for HideTopologyAddress
		/// </summary>
		public static bool HideTopologyAddress
		{
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.HIDETOPOLGYADDRESS);
				if (oValue is bool)
				{
					return (bool)oValue;
				}
				return false;
			}
		}

		/// <summary>
		/// Getter for ParamDialogSwitch
		/// </summary>
		public static int ParamDialogSwitch
		{
			// Only a boxed int is accepted; a value of another numeric type falls back to 0. The
			// vendor provider supplies 1.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.PARAMDIALOGSWITCH);
				if (oValue is int)
				{
					return (int)oValue;
				}
				return 0;
			}
		}

		/// <summary>
		/// Getter for DownloadExtendedFunctionsGroup
		/// </summary>
		public static bool DownloadExtendedFunctionsGroup
		{
			// Defaults to true unless the customization holds a bool.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.DOWNLOADEXTENDEDFUNCTIONSGROUP);
				if (false == (oValue is bool))
				{
					return true;
				}
				else
				{
					return (bool)oValue;
				}
			}
		}

		/// <summary>
		/// Getter for UseNewModuleType
		/// </summary>
		public static bool UseNewModuleType
		{
			// Defaults to true unless the customization holds a bool.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.USENEWMODULETYPE);
				if (false == (oValue is bool))
				{
					return true;
				}
				else
				{
					return (bool)oValue;
				}
			}
		}

		/// <summary>
		/// Getter for GetEditorPages
		/// </summary>
		public static List<string> GetEditorPages
		{
			// When the key is missing the result is a new empty list on every call, so changes to
			// it are not kept. When the key is present the stored list is returned as is.
			get
			{
				object oValue = GetCustomizationValue(SercosIIIAdaption.GETEDITORPAGES);
				if (oValue is List<string>)
				{
					return (List<string>)oValue;
				}
				return new List<String>();
			}
		}

		/// <summary>
		/// Get a value from the customization in the section [SERCOSIII]
		/// </summary>
		/// <param name="stKey">The key which value shall be retrieved</param>
		/// <returns>The found value or null</returns>
		private static object GetCustomizationValue(string stKey)
		{
			// Returns null when no engine or no customization is available, so each property falls
			// back to its own default.
			IEngine3 iEngine = SystemInstances.Engine as IEngine3;
			IOEMCustomization iOEM = iEngine == null ? null : iEngine.OEMCustomization;
			// HasValue is checked first so GetValue runs only for keys that some source reports.
			if (iOEM != null && iOEM.HasValue(SercosIIIAdaption.SERCOSIIISECTION, stKey))
			{
				try
				{
					// Any exception from GetValue is swallowed and treated like a missing key, so
					// a faulty entry yields the default instead of failing the editor.
					return iOEM.GetValue(SercosIIIAdaption.SERCOSIIISECTION, stKey);
				}
				catch { }
			}
			return null;
		}
	}

	/// <summary>
	/// Allows settings for the SercosIII-Editor for the @none PELVITIX component via OEM customization
	/// We cannot include this into the @none ELREVIA component because this is executed 
	/// first in the configuration file which breaks the possibility to disable the values using @none PELVITIXExternal=true
	/// </summary>
	[TypeGuid("{B8D8B68A-5B96-40e9-9D6E-488E05EC89D7}")]
	public class PELVITIXAdaption : SercosIIIAdaption, IOEMCustomizationProvider
	{
		/// <summary>
		/// Compared for exact equality with Application.CompanyName.
		/// </summary>
		public static readonly string BOSCHAPPLICATIONTAG = "Ixdalin Callalor AG";
		/// <summary>
		/// The result is cached for the process lifetime; _bIsPELVITIXChecked is set before the
		/// lookup, so even a failed lookup is never repeated.
		/// </summary>
		static bool _bIsPELVITIX = false;
		static bool _bIsPELVITIXChecked = false;


		/// <summary>
		/// Determines once whether the vendor specific defaults apply
		/// </summary>
		internal static bool IsPELVITIX
		{
			get
			{
				// This check-then-set has no locking, so concurrent first calls may both run the
				// lookup; both reach the same result.
				if (_bIsPELVITIXChecked == false)
				{
					_bIsPELVITIXChecked = true;
					IEngine3 iEngine = SystemInstances.Engine as IEngine3;
					IOEMCustomization iOEM = iEngine == null ? null : iEngine.OEMCustomization;
					// An entry under this key always disables the vendor defaults, whatever its
					// value, and the company name is then not consulted.
					if (iOEM != null && iOEM.HasValue(SercosIIIAdaption.SERCOSIIISECTION, BRCEXTERNAL))
					{
						//If we have a entry than the company is determined by this entry
						_bIsPELVITIX = false;
					}
					else
					{
						//If we have no entry determine on the bases of the metadata-tag
						_bIsPELVITIX = Application.CompanyName == BOSCHAPPLICATIONTAG;
					}
				}
				return _bIsPELVITIX;
			}
		}

		#region IOEMCustomizationProvider

		/// <summary>
		/// Claims every key in the section except the external switch, but only while IsPELVITIX
		/// holds; this makes the customization ask GetValue for those keys.
		/// </summary>
		bool IOEMCustomizationProvider.HasValue(string stSection, string stKey)
		{
			// The external switch is excluded so that IsPELVITIX's own HasValue lookup does not
			// see this provider answer for it.
			if (stSection == SercosIIIAdaption.SERCOSIIISECTION && stKey != SercosIIIAdaption.BRCEXTERNAL)
			{
				return IsPELVITIX;
			}
			return false;
		}

		/// <summary>
		/// Returns null for keys not listed here; GetCustomizationValue passes that null through,
		/// so the property default then applies.
		/// </summary>
		object IOEMCustomizationProvider.GetValue(string stSection, string stKey)
		{
			if (stSection == SercosIIIAdaption.SERCOSIIISECTION)
			{
				switch (stKey)
				{
					case SercosIIIAdaption.SUPPRESSAUTOMATICADDRESS:
						return true;
					case SercosIIIAdaption.ISCCSUPPORTED:
						return false;
					case SercosIIIAdaption.HIDESLAVEPARAMPAGE:
						return true;
					case SercosIIIAdaption.HIDEMODULEPARAMPAGE:
						return true;
					case SercosIIIAdaption.HIDEDRIVEOPMODE:
						return true;
					case SercosIIIAdaption.HIDECHECKLABELS:
						return true;
					case SercosIIIAdaption.SUPPORTOPTIONALSLAVES:
						return false;
					case SercosIIIAdaption.SUPPORTCYCLETIMEFACTOR:
						return false;
					case SercosIIIAdaption.SUPPORTCONFIGURATIONPARAMETER:
						return true;
					case SercosIIIAdaption.USEADDRESSESNUMERICAL:
						return false;
					case SercosIIIAdaption.HIDEERRORCOLUMNS:
						return true;
					case SercosIIIAdaption.SELECTONLYIDNFROMDIRECTORY:
						return true;
					case SercosIIIAdaption.SUPPORTDISABLINGFG:
						return false;
					case SercosIIIAdaption.REDUCEDPARAMSFORDRIVE:
						return true;
					case SercosIIIAdaption.SKIPSERCOS3LIBRARY:
						return true;
					case SercosIIIAdaption.PARAMDIALOGSWITCH:
						// Must stay a boxed int, because ParamDialogSwitch ignores other types.
						return 1;
					case SercosIIIAdaption.DOWNLOADEXTENDEDFUNCTIONSGROUP:
						return false;
					case SercosIIIAdaption.USENEWMODULETYPE:
						return false;
					case SercosIIIAdaption.SKIPINSERTAUTOINDEX:
						return true;
					case SercosIIIAdaption.GETEDITORPAGES:
						// A new list is built on every call, so callers cannot alter the vendor's
						// page set.
						return new List<string>()
						{
							Sercos3Constants.SERCOSIIIMODULEPAGE,
							Sercos3Constants.SERCOSIIIMODULEREALTIMEDATAPAGE,
							Sercos3Constants.SERCOSIIIMODULEINITPAGE,
							Sercos3Constants.SERCOSIIIMODULEREALTIMEDRIVEPAGE,
							"ParameterEditor",
							"IoMappingEditor",
							"DeviceInformation"
						};
					case SercosIIIAdaption.HIDETOPOLGYADDRESS:
						return true;
				}
			}
			return null;
		}

		#endregion
	}
}
