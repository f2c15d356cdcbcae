// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable2 : IVariable
    {
        IType Type { get; }

        string OrgName { get; }

        object Initial { get; }

        string Comment { get; }

        object Name { get; }

        IDataLocation DataLocation { get; }

        IDirectVariable Address { get; }

        ICompiledType CompiledType { get; }

        IEnumerable<string> Attributes { get; }

        bool GetFlag(VarFlag input);

        bool HasAttribute(object aTTRIBUTE_PROPERTY);

        string GetAttributeValue(string sT_DEFAULT_NUMBER);

        bool HasFlag(VarFlag anyLengthArray1);
        void AddAttribute(string arg0, string arg1);
    }
}
