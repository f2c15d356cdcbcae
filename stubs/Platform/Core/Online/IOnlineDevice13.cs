// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice13 : IOnlineDevice12
    {
        System.Collections.Generic.IList<byte> CreateMonitoring2ReadByteCode(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef, out uint uiByteSize);
    }
}
