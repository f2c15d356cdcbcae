// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IMethodBuilder
    {
        string Name { get; set; }

        void AddStatement(object arg0, object ifStatement);

        void SetReturnType(TypeClass returnType);

        void Initialize(ILanguageModelBuilder lmbuilder, Guid fbGetInitializeVersionInstanceGuid, object objectGuid);

        void AddVariableDeclaration(object arg0, VarFlag local, string arg2, object iNT);
    }
}
