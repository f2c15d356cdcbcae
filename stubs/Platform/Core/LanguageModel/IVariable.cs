// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable
    {
        IExpression Initial { get; }

        string Name { get; }

        string OrgName { get; }

        IType Type { get; }

        string Comment { get; }

        ICompiledType CompiledType { get; }

        IDataLocation DataLocation { get; }

        IDirectVariable Address { get; }

        ISourcePosition SourcePosition { get; }

        string[] Attributes { get; }

        IOriginalType OriginalType { get; }

        Func<string, string> GetAttributeValue { get; }

        bool HasAttribute(object attributeName);

        bool HasFlag(VarFlag layoutFlags);

        bool GetFlag(VarFlag persistent);
        void WriteValue(object preparedValue, IGlobalContext globalContext);

        void WriteValueAsString(string stVariableValue, IGlobalContext globalContext);
    }
}
