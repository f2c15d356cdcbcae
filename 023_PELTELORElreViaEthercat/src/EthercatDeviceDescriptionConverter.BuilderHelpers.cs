/*
 * Helpers for building an EtherCAT device description: they register image and icon files with the
 * builder, write an icon to a temp file, hash a file with SHA-1, derive a short numeric ID from a
 * string, detect FSoE safety PDOs and add localized group subcategories. CreateDeviceIconFile
 * yields the path that BuildDeviceIcon registers, and only if that file exists.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;
using System.Text;
using System.Security.Cryptography;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
	public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter4
	{
		#region methods

		private IBuilderFileRef BuildDeviceImage(IBuilder builder, ETCDevice dev)
		{
			string stFileImage = "test";
			IBuilderFileRef fileRef = null;
			// The file reference is added only when the path exists; otherwise null is returned.
			if (stFileImage != null && AuthFile.Exists(stFileImage))
			{
				fileRef = builder.AddFileRef("", "local", FILEID_DEVICEIMAGE, stFileImage);
			}
			return fileRef;
		}

		private string SHA1StringHash(string strString)
		{
			SHA1CryptoServiceProvider sha1Hasher = new SHA1CryptoServiceProvider();
			string sha1String = string.Empty;
			string snippet = string.Empty;

			AuthFileStream inputFile = new AuthFileStream(strString, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read, 8192);
			byte[] data = sha1Hasher.ComputeHash(inputFile);
			inputFile.Close();
			// Hash holds the same 20 bytes that ComputeHash returned, giving 40 hex characters.
			foreach (byte hashByte in sha1Hasher.Hash)
			{
				// Convert.ToString with base 16 gives lowercase hex without padding, so 0x0a
				// becomes "a" and is padded to "0a".
				snippet = Convert.ToString(hashByte, 16);
				if (snippet.Length == 1)
				{
					snippet = "0" + snippet;
				}
				sha1String += snippet;
			}
			return (sha1String);
		}

		public static string genProductID(string input)
		{
			StringBuilder sbCharCodes = new StringBuilder(String.Empty);
			if (input != null)
			{
				for (int i = 0; i < input.Length; i++)
				{
					// Each character's ASCII code is appended as decimal text, so "AB" yields
					// "6566".
					sbCharCodes.AppendFormat("{0}",  UTF8Encoding.ASCII.GetBytes(input.Substring(i, 1))[0]);
				}
			}

			// Longer results keep the first digit plus the last four, always five digits: "ABC"
			// gives "656667", and removing one digit at index 1 leaves "66667".
			if(sbCharCodes.Length > 5)
			{
				sbCharCodes.Remove(1, sbCharCodes.Length - 5);
			}
			return (sbCharCodes.ToString());
		}


		private string CreateDeviceIconFile(Icon icon, string stIcon)
		{
			string stFile = null;

			if(icon != null)
			{
				// The file is named by stIcon inside the temp folder and is overwritten if
				// present.
				stFile = Path.GetTempPath() + stIcon;
				AuthFileStream stream = AuthFile.Open(stFile, FileMode.Create, FileAccess.Write);
				try
				{
					icon.Save(stream);
				}
				catch
				{
					// A failed save returns null, though the created file stays on disk; the
					// stream is still closed in finally.
					stFile = null;
				}
				finally
				{
					stream.Close();
				}
			}

			return(stFile);
		}


		private IBuilderFileRef BuildDeviceIcon(IBuilder builder, string stFile, bool bModule, bool bSaftey)
		{
			IBuilderFileRef fileRef = null;
			if (stFile != null && AuthFile.Exists(stFile))
			{
				// The ID gains suffixes in order, so a safety module gets FILEID_DEVICEICON +
				// ".Module.Safety".
				string FileImageType = FILEID_DEVICEICON;

				if (bModule == true)
					FileImageType = FileImageType + ".Module";

				if (bSaftey == true)
					FileImageType = FileImageType + ".Safety";

				fileRef = builder.AddFileRef("", "local", FileImageType, stFile);
			}
			return fileRef;
		}

		private bool IsSafetyChannel(ETCDevice dev, RXTXPDO pdo)
		{
			bool bSafety = false;
			// A PDO name containing "fsoe" in any case is enough; the dictionary is read only when
			// the name does not match.
			if (pdo.sName != null && pdo.sName.ToLowerInvariant().Contains("fsoe"))
				bSafety = true;
			else if (dev.descriptionDevice != null && dev.descriptionDevice.Profile != null)
			{
				XMLFileHelper helper = new XMLFileHelper(dev.ethercatInfo);
				// SdoArray is reset before reading so that only this device's profiles fill it;
				// each entry is a list of SDOITEM.
				helper.SdoArray = new ArrayList();

				foreach (EtherCATInfoClass.DeviceTypeProfile profile in dev.descriptionDevice.Profile)
				{
					if (profile.Item is string)
						helper.ReadDictDescription();

					if (profile.Item is EtherCATInfoClass.DictionaryType)
					{
						EtherCATInfoClass.DictionaryType obj = (EtherCATInfoClass.DictionaryType)profile.Item;
						helper.ReadDictionary(obj);
					}
				}
				if (helper.SdoArray != null)
				{
					foreach (ArrayList list in helper.SdoArray)
					{
						foreach (SDOITEM item in list)
						{
							// A dictionary object counts only if its index equals the PDO index
							// and its name contains "fsoe".
							if (pdo.uiIndex == item.uiIndex)
							{
								if (item.sName.ToLowerInvariant().Contains("fsoe"))
								{
									bSafety = true;
									break;
								}
							}
						}
						// Stops at the first match, since one FQuameVik entry is enough.
						if (bSafety == true)
							break;
					}
				}
			}
			return bSafety;
		}

		/// <param name="builder">Builder</param>
		/// <param name="di">DeviceDescriptionBuilder.IBuilderDeviceInfo</param>
		/// <param name="dev">Ethercat Device</param>
		internal void AddSubCategory(IBuilder3 builder, IBuilderDeviceInfo di, ETCDevice dev)
		{
			if (dev.descriptionDevice != null && dev.ethercatInfo != null && dev.ethercatInfo.Descriptions != null && dev.ethercatInfo.Descriptions.Groups != null)
			{
				// Only IBuilderDeviceInfo2 can take a subcategory, and devices without a group
				// type are skipped.
				if (!string.IsNullOrEmpty(dev.descriptionDevice.GroupType) && di is IBuilderDeviceInfo2)
				{
					try
					{
						string type = dev.descriptionDevice.GroupType;
						string stId = BuildStringIdentifier(type);

						foreach (PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsGroup group in dev.ethercatInfo.Descriptions.Groups)
						{
							if(group.Type == type)
							{
								IBuilderStringRef sRef = null;
								IBuilderStringRef sRef_English = null;

								foreach (EtherCATInfoClass.NameType name in group.Name)
								{
									// LCID 1033 is English and 1031 German; both are registered
									// under the same identifier, and English wins when both exist.
									if (name.LcId == "1033")
									{
										sRef_English = ((IBuilder)builder).AddStringRef(ETCConstants.LANG_E, stId, dev.sVendorName + " - " + name.Value);
									}
									if (name.LcId == "1031")
									{
										sRef = ((IBuilder)builder).AddStringRef(ETCConstants.LANG_DE, stId, dev.sVendorName + " - " + name.Value);
									}
								}
								if (sRef_English != null)
									sRef = sRef_English;

								// Each group whose Type matches adds a subcategory; any exception
								// is swallowed so building continues without one.
								if (sRef != null)
									(di as IBuilderDeviceInfo2).AddSubCategory(sRef, type);
							}
						}
					}
					catch
					{
					}
				}
			}
		}

		#endregion
	}
}
