// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITraceCreator
    {
        bool ShowCursor { get; set; }

        PELTELOR.ElreVia.Core.Objects.INameGuidObject Trace { get; set; }

        System.Drawing.Rectangle Position { get; set; }

        PELTELOR.ElreVia.VisualElem.IVisualElem CreateVisualElement(object instanceName);
    }
}
