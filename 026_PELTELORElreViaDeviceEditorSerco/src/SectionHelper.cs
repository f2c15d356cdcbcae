/*
 * Finds a parameter section by name among either the top-level sections of a parameter set or the
 * sub-sections of a given section, and adds one when it is missing. GetOrCreateSection picks which
 * list to search, uses FindSection for a linear name match, and only falls back to adding a
 * section when that search returns null.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    class SectionHelper
    {

        /// <summary>
        /// Returns the first section whose Name equals stName by exact, case-sensitive string
        /// comparison, or null when no entry matches or the array is empty.
        /// </summary>
        internal static IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 ps in sections)   //go through all subsections
            {
                if (ps.Name == stName)   //if found return
                    return ps;
            }
            return null;  //not found
        }

        internal static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)    //return a subsection, create a new one if needed
        {
            IParameterSection2 psResult = null;
            IParameterSection2[] sections;
            // A null subsection means both the search and any creation happen at the top level of
            // the parameter set.
            if (null == subsection)
            {
                sections = param.GetTopLevelSections();
            }
            else
            {
                sections = subsection.SubSections;
            }
            psResult = FindSection(sections, stName);
            // A section is only added when the set has a string table; without one, a missing name
            // yields null to the caller.
            if (null == psResult && null != param.StringTable)
            {
                IStringTable st = param.StringTable;
                if (null == subsection)
                    psResult = param.AddParameterSection(st.CreateStringRef("", "", stName), st.CreateStringRef("", "", ""), -1);
                else
                    psResult = subsection.AddSubSection(st.CreateStringRef("", "", stName), st.CreateStringRef("", "", ""), -1);
            }
            return psResult;
        }
    }
}
