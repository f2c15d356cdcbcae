// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IReferencedImagePool
    {
        ICollection<IImagePoolItemDescription> ImagePoolItems { get; }

        IImagePoolObject ImagePool { get; }
    }
}
