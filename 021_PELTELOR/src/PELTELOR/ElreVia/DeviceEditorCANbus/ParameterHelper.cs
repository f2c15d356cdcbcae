/*
 * Looks up parameter sections by name and creates a missing one either at top level or under a
 * given section.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class ParameterHelper
    {
        /// <summary>
        /// Searches linearly by exact, case-sensitive name; the first match wins, and null is
        /// returned if none matches.
        /// </summary>
        public static IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 section in sections)
            {
                if (section.Name == stName)
                    return section;
            }

            return null;
        }

        /// <summary>
        /// Same as the four-argument overload with an empty description.
        /// </summary>
        public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            return ParameterHelper.GetOrCreateSection(param, subsection, stName, "");
        }

        /// <summary>
        /// A null subsection means the search and any creation happen at top level. A section is
        /// created only when the parameter set has a string table, so without one a missing section
        /// yields null. The name and description are wrapped as string references from that table.
        /// </summary>
        public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName, string stDescription)
        {
            IParameterSection2 found;
            IParameterSection2[] parent;
            if (subsection == null)
            {
                parent = param.GetTopLevelSections();
            }
            else
            {
                parent = subsection.SubSections;
            }
            found = ParameterHelper.FindSection(parent, stName);
            if (found == null && param.StringTable != null)
            {
                // section not found; create it
                IStringTable st = param.StringTable;
                if (subsection == null)
                {
                    found = param.AddParameterSection(st.CreateStringRef("", "", stName), st.CreateStringRef("", "", stDescription), -1);
                }
                else
                {
                    found = subsection.AddSubSection(st.CreateStringRef("", "", stName), st.CreateStringRef("", "", stDescription), -1);
                }
            }

            return found;
        }
    }
}
