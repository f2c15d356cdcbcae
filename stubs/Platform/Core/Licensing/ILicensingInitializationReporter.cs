// Stand-in for the platform (declared from what its implementers use): asked by the plug-in cache
// whether the licence of a protected plug-in is there, and told which are missing.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Licensing
{
    public interface ILicensingInitializationReporter
    {
        bool CheckLicense(PlugInInformation plugInInfo);

        bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos);
    }
}
