// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPropertyModelProvider2 : PELTELOR.ElreVia.Controls.Controls.IPropertyModelProvider
    {
    }
}
