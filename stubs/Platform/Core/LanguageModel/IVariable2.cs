// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable2 : PELTELOR.ElreVia.Core.LanguageModel.IVariable
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        string OrgName { get; }

        object Initial { get; }

        string Comment { get; }

        object Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation DataLocation { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDirectVariable Address { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CompiledType { get; }

        System.Collections.Generic.IEnumerable<string> Attributes { get; }

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag input);

        bool HasAttribute(object aTTRIBUTE_PROPERTY);

        string GetAttributeValue(string sT_DEFAULT_NUMBER);

        bool HasFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag anyLengthArray1);
        void AddAttribute(string arg0, string arg1);
    }
}
