using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    internal static class InputIcons
    {
        public static Icon InputBoxSmallIcon
        {
            get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(
                    typeof(InputIcons), "PELTELOR.ElreVia.VisualElem.Resources.VarInputSmall.ico"); }
        }
        public static Icon VarSmallIcon
        {
            get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(
                    typeof(InputIcons), "PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico"); }
        }
        public static Icon VarInOutSmallIcon
        {
            get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(
                    typeof(InputIcons), "PELTELOR.ElreVia.VisualElem.Resources.VarInOutSmall.ico"); }
        }
        public static Icon VarOutputSmallIcon
        {
            get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(
                    typeof(InputIcons), "PELTELOR.ElreVia.VisualElem.Resources.VarOutputSmall.ico"); }
        }
    }
}
