using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// The texts and icons of the part.
	/// </summary>
	internal class Strings
	{
		public static string GetString(string stName)
		{
			return ResourceManager.Singleton.GetString(typeof(Strings), stName) ?? stName;
		}

		public static Icon GetIcon(string stName)
		{
			return ResourceManager.Singleton.GetIcon(typeof(Strings), "PELTELOR.ElreVia.SFCObject.Resources." + stName);
		}
	}
}
