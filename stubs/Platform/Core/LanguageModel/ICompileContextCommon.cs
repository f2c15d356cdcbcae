// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContextCommon
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] AllSignatures { get; }

        System.Guid ApplicationGuid { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignature(string objectGuid);
    }
}
