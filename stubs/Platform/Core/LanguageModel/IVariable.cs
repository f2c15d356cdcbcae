// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression Initial { get; }

        string Name { get; }

        string OrgName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        string Comment { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CompiledType { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation DataLocation { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDirectVariable Address { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition SourcePosition { get; }

        string[] Attributes { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IOriginalType OriginalType { get; }

        System.Func<string, string> GetAttributeValue { get; }

        bool HasAttribute(object aTTRIBUTE_MESSAGE_GUID);

        bool HasFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag layoutFlags);

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag persistent);
        void WriteValue(object preparedValue, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void WriteValueAsString(string stVariableValue, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
