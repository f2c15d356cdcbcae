// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine5 : IEngine4
    {

        void EndSuppressUpdateLanguageModel();

        void BeginSuppressUpdateLanguageModel();
    }
}
