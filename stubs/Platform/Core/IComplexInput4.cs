// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core
{
    public interface IComplexInput4 : IComplexInput3
    {
        IPropertyViewNode GetPropertyViewNode(object cRCIdNumber);
    }
}
