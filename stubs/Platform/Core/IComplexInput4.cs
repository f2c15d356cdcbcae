// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IComplexInput4 : PELTELOR.ElreVia.Core.IComplexInput3
    {
        PELTELOR.ElreVia.PropertyView.IPropertyViewNode GetPropertyViewNode(object cRCIdNumber);
    }
}
