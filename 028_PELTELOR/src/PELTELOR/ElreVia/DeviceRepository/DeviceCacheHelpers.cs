using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// The files a device names, by language, gathered while a device is written to the cache.
	/// </summary>
	internal class FileTypeNameSpace
	{
		internal string stNameSpace = string.Empty;
		internal LList<FileTypeLanguageList> languages = new LList<FileTypeLanguageList>();
	}

	internal class FileTypeLanguageList
	{
		internal string stLanguage;
		internal LList<DeviceCacheClass.FileType> filelist = new LList<DeviceCacheClass.FileType>();
	}

	/// <summary>
	/// The strings of one namespace, by language hash, gathered while a device is written to the
	/// cache.
	/// </summary>
	internal class DescriptionDevicesStrings
	{
		internal string stNamespace;
		internal LDictionary<int, DescriptionDevicesStringsLanguage> dictLanguages = new LDictionary<int, DescriptionDevicesStringsLanguage>();
	}

	internal class DescriptionDevicesStringsLanguage
	{
		internal string stLanguage;
		internal LDictionary<int, DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguageString> dictLanguageStrings = new LDictionary<int, DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguageString>();
	}
}
