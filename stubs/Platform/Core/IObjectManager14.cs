// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IObjectManager14 : IObjectManager13
    {

        bool UpgradeStorageProfileWithUserInteraction(int nProj, Guid gd);

        Guid[] GetAllObjects(object projectHandle);

        void ForceUpgradeStorageProfile(object projectHandle);
    }
}
