// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IProgramBuilder : IHasVarDeclaration
    {
        string Name { get; set; }

        void AddStatement(object arg0, IStatement arg1);

        void AddAttribute(string stAttribute, string stValue);

        void Initialize(ILanguageModelBuilder3 builder, Guid lmGuid, Guid gdMessage);
    }
}
