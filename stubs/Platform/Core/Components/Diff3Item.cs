// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class Diff3Item
    {
        public Diff3Item(object left, object basei, object right, PELTELOR.ElreVia.ProjectCompare.DiffState leftOnly, PELTELOR.ElreVia.ProjectCompare.DiffState leftOnly4, PELTELOR.ElreVia.ProjectCompare.DiffState leftRightState, PELTELOR.ElreVia.Core.Components.Diff3ItemState leftEqualsRightButDifferFromBase, object equalRange)
        {
        }
        public PELTELOR.ElreVia.Core.Components.Diff3SequenceState SequenceState { get; set; }
    }
}
