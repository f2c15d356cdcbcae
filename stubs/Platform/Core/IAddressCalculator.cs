// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IAddressCalculator
    {
        void CalculateAddress(ref PELTELOR.ElreVia.Core.Messages.IMessage msg, ref bool error, ref bool noContext, object position, ICompileContext context, object directAddress, object arg6);
    }
}
