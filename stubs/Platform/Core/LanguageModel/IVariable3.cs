// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable3 : PELTELOR.ElreVia.Core.LanguageModel.IVariable2
    {
        string Comment { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition SourcePosition { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        string OrgName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Initial { get; }

        object Address { get; }

        string Name { get; }

        string[] Attributes { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation DataLocation { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CompiledType { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IOriginalType OriginalType { get; }

        string GetAttributeValue(string stAttr);

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag var);

        bool HasAttribute(object aTTRIBUTE_PROPERTY);

        bool HasFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag attribute);
    }
}
