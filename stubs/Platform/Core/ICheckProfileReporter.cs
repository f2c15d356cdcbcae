// Stand-in for the platform: told by ComponentManager.CheckProfile of each problem of a profile;
// an answer false stops the check.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public interface ICheckProfileReporter
    {
        bool CheckMissingPlugInVersions { get; }

        bool CheckMissingPlugInKeys { get; }

        bool CheckInvalidPlugInKeys { get; }

        bool OnPlugInVersionIsMissing(Guid plugInGuid);

        bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo);

        bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo);
    }
}
