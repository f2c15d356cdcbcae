// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.ControlsContrib.Common
{
    public class ColorHelper
    {
        /// <summary>The highlight colour laid over the window colour, as a selected row is drawn.</summary>
        public static Color GetVSNetSelectionColor()
        {
            return CalculateColor(SystemColors.Highlight, SystemColors.Window, 70);
        }

        /// <summary>The first colour laid over the second with the given opacity (0..255).</summary>
        public static Color CalculateColor(Color highlight, Color window, int arg2)
        {
            return Color.FromArgb((highlight.R * arg2 + window.R * (255 - arg2)) / 255,
                (highlight.G * arg2 + window.G * (255 - arg2)) / 255, (highlight.B * arg2 + window.B * (255 - arg2)) / 255);
        }
    }
}
