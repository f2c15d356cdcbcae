// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IFrame2 : IFrame
    {
        Image GetComplexIconForObject(IMetaObjectStub mos, bool arg1);
    }
}
