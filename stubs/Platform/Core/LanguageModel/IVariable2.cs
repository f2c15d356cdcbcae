// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable2 : IVariable
    {

        IExpression Initial { get; }

        string Name { get; }

        string GetAttributeValue(string sT_DEFAULT_NUMBER);
        void AddAttribute(string arg0, string arg1);
    }
}
