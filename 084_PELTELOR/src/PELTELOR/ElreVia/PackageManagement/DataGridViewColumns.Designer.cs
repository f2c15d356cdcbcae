using System;

namespace PELTELOR.ElreVia.PackageManagement
{

	[Serializable]
	public enum SerializationType
	{
		Attribute,
		Explicit
	}

	/// <summary>
	/// Artet vom Datentyp her des Wert einer Property; entsprechend werden also ValuePropertyAttribute
	/// unterschiedlich verarbeitet
	/// </summary>
	[Serializable]
	public enum MandatoryCheckType
	{
		Null,
		String,
		Enumeration,
		Guid,
		Version,
		PathDefined,
		FileExists,
		DirectoryExits
	}

	internal enum DataGridViewValueColumnTypes
	{
		TextBox,
		Button
	}
}
