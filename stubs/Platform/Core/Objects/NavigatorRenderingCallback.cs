// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void NavigatorRenderingCallback(INavigatorControl control, IMetaObjectStub mos, object data, string stText, Color foreColor, Color backColor, FontStyle fontStyle, System.Drawing.Icon[] decoratingIcons);
}
