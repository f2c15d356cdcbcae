// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public delegate object NavigatorControlFilterCallback(PELTELOR.ElreVia.NavigatorControl.INavigatorControl control, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObject, object data);
}
