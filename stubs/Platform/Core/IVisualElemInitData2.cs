// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemInitData2 : PELTELOR.ElreVia.VisualElem.IVisualElemInitData
    {
        string TypeName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISubElementType SubElementType { get; }

        System.Guid OwningObjectGuid { get; }

        bool InitByDefault { get; }

        string Identifier { get; }
    }
}
