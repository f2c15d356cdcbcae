// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem6 : PELTELOR.ElreVia.VisualElem.IVisualElem5
    {
        int Id { get; set; }

        string ElementName { get; }

        PELTELOR.ElreVia.Core.IVisualFrameInfo FrameInformation { get; }

        PELTELOR.ElreVia.VisualElem.IVisualElem[] NestedElements { get; set; }

        string TypeName { get; }

        string InstanceName { get; set; }

        bool Selected { get; set; }

        PELTELOR.ElreVia.VisualElem.IVisualElemEditState EditState { get; set; }

        System.Guid Identification { get; }

        object GetPropertyRootNode();

        void GetRect(ref System.Drawing.Rectangle elemRect, bool arg1, bool arg2);

        PELTELOR.ElreVia.VisualElem.IVisualElemMember GetVisualElemMember(string iSOTROPIC_TYPE);
    }
}
