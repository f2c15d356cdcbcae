// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAddressCalculator
    {
        void CalculateAddress(ref object msg, ref bool error, ref bool noContext, object position, PELTELOR.ElreVia.Core.LanguageModel.ICompileContext context, object directAddress, object arg6);
    }
}
