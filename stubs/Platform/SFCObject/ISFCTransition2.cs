// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCTransition2 : PELTELOR.ElreVia.SFCObject.ISFCTransition
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.IObjectProperty> EmbeddedTransitionProperties { get; }

        PELTELOR.ElreVia.Core.Objects.IObject EmbeddedTransition { get; set; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute Name { get; }
    }
}
