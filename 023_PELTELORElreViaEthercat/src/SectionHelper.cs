using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Finds a parameter section by name, at top level or below a given section, and adds it when
	/// it is missing.
	/// </summary>
	internal static class SectionHelper
	{
		internal static IParameterSection2 GetOrCreateSection(IParameterSet2 paramSet, IParameterSection2 parent, string stName)
		{
			IParameterSection2[] sections = parent == null ? paramSet.GetTopLevelSections() : parent.SubSections;
			foreach (IParameterSection2 section in sections)
			{
				if (section.Name == stName)
					return section;
			}
			if (paramSet.StringTable == null)
				return null;
			IStringTable stringTable = paramSet.StringTable;
			if (parent == null)
				return paramSet.AddParameterSection(stringTable.CreateStringRef("", "", stName), stringTable.CreateStringRef("", "", string.Empty), -1);
			return parent.AddSubSection(stringTable.CreateStringRef("", "", stName), stringTable.CreateStringRef("", "", string.Empty), -1);
		}
	}
}
