// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFrameCreator2 : PELTELOR.ElreVia.Core.IFrameCreator, PELTELOR.ElreVia.VisualElem.IVisualElemCreator
    {
        bool Clipping { get; set; }

        bool ShowFrame { get; set; }

        PELTELOR.ElreVia.Core.VisuEnumIsotropicType ScaleType { get; set; }

        object HorizontalAlignment { get; set; }

        object VerticalAlignment { get; set; }

        System.Drawing.Point Center { get; set; }

        System.Drawing.Rectangle Position { get; set; }

        string SwitchFrameVariable { get; set; }

        void SetContainedVisualizations(string[] stVisusForFrame, object projectHandle, System.Guid gdApp);
    }
}
