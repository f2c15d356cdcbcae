// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolSearcher2 : IImagePoolSearcher
    {
        bool LookInLibraries { get; set; }

        bool LookInGlobalImagePool { get; set; }

        IMetaObjectStub[] GetImagePoolStubsInSearchOrder();
    }
}
