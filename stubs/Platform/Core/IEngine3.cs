// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine3 : IEngine2
    {

        void UpdateLanguageModel(object handle);
    }
}
