// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable4 : PELTELOR.ElreVia.Core.LanguageModel.IVariable3
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition SourcePosition { get; }

        string OrgName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDirectVariable Address { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation DataLocation { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CompiledType { get; }

        int PrecompileId { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        string GetAttributeValue(string aTTRIBUTE_MONITORING);

        bool HasAttribute(object aTTRIBUTE_SET);

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag bLOCKVAR);
    }
}
