// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable3 : IVariable2
    {
        string Comment { get; }

        ISourcePosition SourcePosition { get; }

        IType Type { get; }

        string OrgName { get; }

        IExpression Initial { get; }

        object Address { get; }

        string Name { get; }

        string[] Attributes { get; }

        IDataLocation DataLocation { get; }

        ICompiledType CompiledType { get; }

        IOriginalType OriginalType { get; }

        string GetAttributeValue(string stAttr);

        bool GetFlag(VarFlag var);

        bool HasAttribute(object aTTRIBUTE_PROPERTY);

        bool HasFlag(VarFlag attribute);
    }
}
