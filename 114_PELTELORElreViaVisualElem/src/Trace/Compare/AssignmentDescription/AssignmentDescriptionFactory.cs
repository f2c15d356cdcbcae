/*
 * Hands out assignment-description objects through one lazily created shared instance. Callers
 * read Instance, then call one of the two Create methods, which wrap the given index or time-axis
 * flag in a new read-only description.
 */
using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription.Implementations;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription
{
    /// <summary>
    /// Simple factory used to generate the corresponding assignment description of a given snippet.
    /// </summary>
    internal sealed class AssignmentDescriptionFactory
    {
        #region Singleton Stuff
        private static AssignmentDescriptionFactory s_Instance = null;
        private AssignmentDescriptionFactory() { }
        internal static AssignmentDescriptionFactory Instance
        {
            get
            {
                // The instance is built on the first read of Instance and reused for every later
                // read.
                if (s_Instance == null)
                {
                    s_Instance = new AssignmentDescriptionFactory();
                }
                return s_Instance;
            }
        }
        #endregion
        /// <summary>
        /// Each call returns a new object, even for an index already used.
        /// </summary>
        internal ITraceMgrVariableAssignmentDescription CreateTraceMgrVariableAssignmentDescription(int iIndex)
        {
            return new TraceMgrVariableAssignmentDescription(iIndex);
        }
        internal IAxisSettingsAssignmentDescription CreateAxisSettingsAssignmentDescription(bool bTimeAxis)
        {
            return new AxisSettingsAssignmentDescription(bTimeAxis);
        }
    }
}
