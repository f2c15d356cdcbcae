// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleReferenceObject : IObject, IModuleConnection
    {
        IModuleInstance Target { get; }

        string TargetPath { get; }

        IModuleSlotObject ParentSlotObject { get; }

        IMetaObject MetaObject { get; set; }

        IModuleInstanceObject GetTarget(int nProj, Guid gdParent);

        void SetTargetPath(IList<string> path);
    }
}
