// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Components
{
    public class Diff3Item
    {
        public Diff3Item(object left, object basei, object right, DiffState leftOnly, DiffState leftOnly4, DiffState leftRightState, Diff3ItemState leftEqualsRightButDifferFromBase, object equalRange)
        {
        }
        public Diff3SequenceState SequenceState { get; set; }
    }
}
