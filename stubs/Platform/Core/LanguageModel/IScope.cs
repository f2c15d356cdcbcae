// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IScope
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] FindVariable(string arg0);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature this[int signIdOfUdtType] { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] FindSignature(string sName);

        bool IsDefined(string arg0);
    }
}
