// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPromptUpdateModelColumns
    {
        int Name { get; }

        int Version { get; }

        int Current { get; }
    }
}
