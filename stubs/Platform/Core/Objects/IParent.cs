// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IParent
    {
        System.Guid ObjectGuid { get; }

        int ChildCount { get; }

        int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node);
    }
}
