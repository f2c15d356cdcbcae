// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.Utilities
{
    public class ElementImageCreator
    {
        public static Image LoadOrCreatePreviewImage(int iPreferedImageSize, IVisualizationStyle style, out List<string> list)
        {
            throw new NotImplementedException();
        }
    }
}
