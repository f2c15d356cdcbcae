/*
 * Holds the variable index passed in by the factory and exposes it read-only through Index; the
 * value is stored as given, without a range check.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription.Implementations
{
    internal sealed class TraceMgrVariableAssignmentDescription : ITraceMgrVariableAssignmentDescription
    {
        private int _iIndex;
        #region Constructors/Destructors
        internal TraceMgrVariableAssignmentDescription(int iIndex)
        {
            _iIndex = iIndex;
        }
        #endregion
        #region ITraceMgrVariableAssignmentDescription Member
        public int Index { get { return _iIndex; } }
        #endregion
    }
}
