// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemMemberProvider
    {
        IVisualElemMember GetVisualElemMember(string memberPath, bool arg1, object initValue);

        IVisualElemMember GetVisualElemMember(long cRCIdNumber, string stCompletePath, bool arg2, object value);

        string GetCompletePath(IPropertyViewNode propertyViewNode);
    }
}
