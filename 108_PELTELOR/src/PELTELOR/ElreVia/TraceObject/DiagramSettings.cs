/*
 * Keeps a diagram's plain and selected background colors as ARGB integers, converted to Color on
 * each get and set. A new instance starts with white and beige.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The background colors of a trace diagram, plain and selected.
    /// </summary>
    [TypeGuid("{61889F9A-966B-4cce-8523-BDFA9A5AB097}")]
    [StorageVersion("3.3.0.0")]
    public class DiagramSettings : GenericObject2, IDiagramSettings
    {
        [DefaultSerialization("BgColor")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nBgColor = Color.White.ToArgb();
        [DefaultSerialization("BgColorSel")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nBgColorSel = Color.Beige.ToArgb();

        public DiagramSettings()
        {
        }

        /// <summary>
        /// Goes through the setters, so the colors are stored as their ARGB values and come back
        /// unnamed.
        /// </summary>
        public DiagramSettings(Color bgColor, Color bgColorSel)
        {
            BgColor = bgColor;
            BgColorSel = bgColorSel;
        }

        public Color BgColor { get { return Color.FromArgb(_nBgColor); } set { _nBgColor = value.ToArgb(); } }
        public Color BgColorSel { get { return Color.FromArgb(_nBgColorSel); } set { _nBgColorSel = value.ToArgb(); } }
    }
}
