// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable4 : IVariable3
    {
        ISourcePosition SourcePosition { get; }

        string OrgName { get; }

        IDirectVariable Address { get; }

        IDataLocation DataLocation { get; }

        ICompiledType CompiledType { get; }

        int PrecompileId { get; }

        IType Type { get; }

        string GetAttributeValue(string aTTRIBUTE_MONITORING);

        bool HasAttribute(object aTTRIBUTE_SET);

        bool GetFlag(VarFlag bLOCKVAR);
    }
}
