// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemInitData
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISubElementType SubElementType { get; }

        bool InitByDefault { get; }

        System.Guid OwningObjectGuid { get; }

        string Identifier { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }
    }
}
