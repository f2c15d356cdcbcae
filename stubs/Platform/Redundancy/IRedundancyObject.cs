// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancyObject
    {
        IMetaObject MetaObject { get; }

        IEnumerable<Guid> OrderedRegisteredAreas { get; }

        IList<IRedundantAreas> RedundantAreas { get; }

        void RegisterRedundantArea(string startOutputAddress, long size);
    }
}
