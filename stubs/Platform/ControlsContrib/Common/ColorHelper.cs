// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.ControlsContrib.Common
{
    public class ColorHelper
    {
        public static Color GetVSNetSelectionColor()
        {
            throw new NotImplementedException();
        }

        public static Color CalculateColor(Color highlight, Color window, int arg2)
        {
            throw new NotImplementedException();
        }
    }
}
