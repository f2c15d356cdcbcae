// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualManagerObject2 : PELTELOR.ElreVia.VisualObject.IVisualManagerObject
    {
        PELTELOR.ElreVia.Core.Objects.ITargetProperties TargetProperties { get; }

        PELTELOR.ElreVia.Core.IVisualManagerViewSettings ViewSettings { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }
    }
}
