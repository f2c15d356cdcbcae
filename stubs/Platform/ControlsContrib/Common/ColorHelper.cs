// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.Common
{
    public class ColorHelper
    {
        public static System.Drawing.Color GetVSNetSelectionColor()
        {
            throw new System.NotImplementedException();
        }

        public static System.Drawing.Color CalculateColor(System.Drawing.Color highlight, System.Drawing.Color window, int arg2)
        {
            throw new System.NotImplementedException();
        }
    }
}
