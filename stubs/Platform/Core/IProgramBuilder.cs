// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProgramBuilder
    {
        string Name { get; set; }

        void AddStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IStatement arg1);

        void AddAttribute(PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes aTTRIBUTE_SIGNATURE_FLAG, string arg1);

        void Initialize(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder3 builder, System.Guid lmGuid, System.Guid gdMessage);
    }
}
