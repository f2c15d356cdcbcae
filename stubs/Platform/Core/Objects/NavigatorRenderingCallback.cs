// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void NavigatorRenderingCallback(PELTELOR.ElreVia.NavigatorControl.INavigatorControl control, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, object data, string stText, System.Drawing.Color foreColor, System.Drawing.Color backColor, System.Drawing.FontStyle fontStyle, System.Drawing.Icon[] decoratingIcons);
}
