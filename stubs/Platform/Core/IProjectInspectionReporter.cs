// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Tells the user of the types a project uses that no loaded plug-in has.</summary>
    public interface IProjectInspectionReporter
    {
        /// <summary>Whether loading goes on.</summary>
        bool ReportMissingTypes(IEnumerable<MissingTypeInformation2> missingTypes, string stProjectPath, string stStorageProfileName);
    }
}
