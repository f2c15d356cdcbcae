namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	using System;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceEditor;

	/// <summary>
	/// Finds or adds parameter sections by name, at top level or below a given section.
	/// </summary>
	public class SectionHelper
	{
        #region Methods

        /// <summary>
        /// Goes through all sections (array parameter) named like parameter stName.
        /// </summary>
        /// <param name="sections">Array of Sections</param>
        /// <param name="stName">Name of searched section</param>
        /// <returns>IParameterSection2 if found, else null</returns>
        static IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            // Returns the first section whose name matches. Duplicates after it are ignored, and
            // the comparison is case-sensitive.
            foreach (IParameterSection2 sect in sections)
            {
                if (sect.Name == stName)
                    return sect;
            }
            return null;
        }

        /// <summary>
        /// Return section named stName from parameter set,
        /// else creates a new section
        /// </summary>
        /// <param name="param">ISpecialParameterSet to search for topSection</param>
        /// <param name="subsection">May be a top-level section (set this to null) or a specific section to search for subsection</param>
        /// <param name="stName">Name of the new section</param>
        /// <param name="stDescription">Description of the new section</param>
        /// <returns>Name of created or found section</returns>
        public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName, string stDescription)
        {
            IParameterSection2 sectionAdded = null;
            IParameterSection2[] sections;
            // A null subsection means top-level sections of the set. Otherwise only the direct
            // children of the subsection are searched.
            if (subsection == null)
                sections = param.GetTopLevelSections();
            else
                sections = subsection.SubSections;

            sectionAdded = FindSection(sections, stName);

            // Without a string table no section can be created, so null is returned when nothing
            // is found.
            if (sectionAdded == null && param.StringTable != null)
            {
                IStringTable StringTable = param.StringTable;
                // Creates the section with empty string-table keys and -1 as the last argument.
                if (subsection == null)
                    sectionAdded = param.AddParameterSection(StringTable.CreateStringRef("", "", stName), StringTable.CreateStringRef("", "", stDescription), -1);
                else
                    sectionAdded = subsection.AddSubSection(StringTable.CreateStringRef("", "", stName), StringTable.CreateStringRef("", "", stDescription), -1);
            }

            return sectionAdded;
        }
        #endregion
    }
}
