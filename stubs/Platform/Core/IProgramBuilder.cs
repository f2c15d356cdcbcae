// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IProgramBuilder
    {
        string Name { get; set; }

        void AddStatement(object arg0, IStatement arg1);

        void AddAttribute(CompileAttributes aTTRIBUTE_SIGNATURE_FLAG, string arg1);

        void Initialize(ILanguageModelBuilder3 builder, Guid lmGuid, Guid gdMessage);
    }
}
