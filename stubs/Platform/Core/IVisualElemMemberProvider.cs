// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemMemberProvider
    {
        PELTELOR.ElreVia.VisualElem.IVisualElemMember GetVisualElemMember(string aRRAY_TYPE_MEMBER, bool arg1, object initValue);

        PELTELOR.ElreVia.VisualElem.IVisualElemMember GetVisualElemMember(long cRCIdNumber, string stCompletePath, bool arg2, object value);

        string GetCompletePath(PELTELOR.ElreVia.PropertyView.IPropertyViewNode propertyViewNode);
    }
}
