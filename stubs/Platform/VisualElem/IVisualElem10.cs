// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem10 : PELTELOR.ElreVia.VisualElem.IVisualElem9
    {
        int Id { get; set; }

        string InstanceName { get; }

        string Text { get; }

        System.Guid Identification { get; set; }

        System.Guid OwningObjectGuid { get; set; }

        PELTELOR.ElreVia.VisualElem.IVisualElemMemberList GetMemberList(object createArguments, object visualObject);

        void Update(PELTELOR.ElreVia.Core.VisualUpdateFlags visualUpdateResource);
    }
}
