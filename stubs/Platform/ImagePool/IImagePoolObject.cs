// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolObject : IObject
    {
        int Count { get; }

        IImagePoolItem this[int i] { get; }

        Image GetImageFromID(string stId);

        IImagePoolItem GetImagePoolItem(int i);

        bool ContainsID(string stId, out int i);
    }
}
