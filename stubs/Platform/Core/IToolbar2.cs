// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IToolbar2 : IToolbar
    {
        string DefaultName { get; }

        void SetDefaultName(string arg0);
    }
}
