// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Collections
{
    public interface ITargetTaskInfo8 : PELTELOR.ElreVia.Core.Objects.ITargetTaskInfo7
    {
        System.Collections.Generic.IList<int> MultiCoreCores { get; }
    }
}
