// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public delegate void CompilerVersionChangingEventHandler(object sender, PELTELOR.ElreVia.Core.Components.CompilerVersionChangingEventArgs args);
}
