// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IScope
    {
        IVariable[] FindVariable(string identifier);

        ISignature this[int signIdOfUdtType] { get; }

        ISignature[] FindSignature(string sName);

        bool IsDefined(string arg0);
    }
}
