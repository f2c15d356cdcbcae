/*
 * Holds the time-axis flag passed in by the factory and exposes it read-only through TimeAxis, so
 * it stays fixed after construction.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription.Implementations
{
    internal sealed class AxisSettingsAssignmentDescription : IAxisSettingsAssignmentDescription
    {
        private bool _bTimeAxis;
        #region Constructors/Destructors
        internal AxisSettingsAssignmentDescription(bool bTimeAxis)
        {
            _bTimeAxis = bTimeAxis;
        }
        #endregion
        #region IAxisSettingsAssignmentDescription Member
        public bool TimeAxis { get { return _bTimeAxis; } }
        #endregion
    }
}
