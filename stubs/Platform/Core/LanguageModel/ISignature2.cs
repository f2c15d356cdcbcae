// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISignature2 : PELTELOR.ElreVia.Core.LanguageModel.ISignature
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] AllInputs { get; }

        PELTELOR.ElreVia.Core.LanguageModel.Operator POUType { get; }

        System.Guid ObjectGuid { get; }

        System.Guid ParentObjectGuid { get; }

        int Size { get; }

        string OrgName { get; }

        int Id { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression[] InterfaceExpressions { get; }

        string LibraryPath { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] All { get; }

        System.Collections.Generic.IEnumerable<string> Attributes { get; }

        PELTELOR.ElreVia.Core.LanguageModel.INameExpression NameExpression { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression BaseExpression { get; }

        System.Collections.Generic.IEnumerable<object> Messages { get; }

        string Name { get; }

        object Constant { get; }

        object IterateNull(object getBaseSignature);

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag method);

        string GetAttributeValue(object stAttr);

        bool HasAttribute(string arg0);
    }
}
