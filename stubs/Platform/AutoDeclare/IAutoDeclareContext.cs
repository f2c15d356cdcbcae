// Stand-in for the platform: where an object that provides its own auto declaration information
// (IAutoDeclareInformationProvider) has its unknown identifiers parsed.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclareContext
    {
        Guid ApplicationGuid { get; }

        string PouName { get; }

        string ActionName { get; }
    }
}
