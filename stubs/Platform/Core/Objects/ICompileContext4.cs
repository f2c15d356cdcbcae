// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICompileContext4 : PELTELOR.ElreVia.Core.Objects.ICompileContext3
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ISignature> AllSignatures { get; }

        string[] InstancePaths(PELTELOR.ElreVia.Core.LanguageModel.ISignature curSignature, ref PELTELOR.ElreVia.Core.LanguageModel.IVariable[] foundVar, ref PELTELOR.ElreVia.Core.LanguageModel.ISignature[] foundSignature);

        PELTELOR.ElreVia.Core.LanguageModel.IScope CreateGlobalIScope();
    }
}
