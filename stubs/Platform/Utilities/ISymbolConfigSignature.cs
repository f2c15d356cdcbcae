// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ISymbolConfigSignature
    {
        string LibraryId { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ISymbolConfigVariable> Variables { get; }

        System.Guid SignatureGuid { get; }

        object Name { get; }

        PELTELOR.ElreVia.Utilities.ISymbolConfigVariable CreateVariable(object name, string typeId, object currentValue, object arg3, PELTELOR.ElreVia.Core.LanguageModel.Operator variableType);
    }
}
