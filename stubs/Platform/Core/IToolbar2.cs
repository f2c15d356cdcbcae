// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IToolbar2 : PELTELOR.ElreVia.Core.Views.IToolbar
    {
        string DefaultName { get; }

        void SetDefaultName(string arg0);
    }
}
