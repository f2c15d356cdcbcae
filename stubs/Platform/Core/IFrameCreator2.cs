// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IFrameCreator2 : IFrameCreator, IVisualElemCreator
    {
        bool Clipping { get; set; }

        bool ShowFrame { get; set; }

        VisuEnumIsotropicType ScaleType { get; set; }

        object HorizontalAlignment { get; set; }

        object VerticalAlignment { get; set; }

        Point Center { get; set; }

        Rectangle Position { get; set; }

        string SwitchFrameVariable { get; set; }

        void SetContainedVisualizations(string[] stVisusForFrame, object projectHandle, Guid gdApp);
    }
}
