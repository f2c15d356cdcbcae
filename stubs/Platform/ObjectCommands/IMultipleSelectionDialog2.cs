// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ObjectCommands
{
    public interface IMultipleSelectionDialog2 : IMultipleSelectionDialog
    {
    }
}
