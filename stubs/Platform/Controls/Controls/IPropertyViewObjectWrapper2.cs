// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyViewObjectWrapper2 : PELTELOR.ElreVia.PropertyView.IPropertyViewObjectWrapper
    {
        bool IsAllowedValueObject(object value);
    }
}
