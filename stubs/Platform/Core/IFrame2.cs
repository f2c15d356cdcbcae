// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFrame2 : PELTELOR.ElreVia.Core.Views.IFrame
    {
        System.Drawing.Image GetComplexIconForObject(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, bool arg1);
    }
}
