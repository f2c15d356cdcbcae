using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    /// <summary>
    /// Visualization element delegate for <code>VisualAlarmBannerElem</code>.
    /// </summary>
    [TypeGuid("{07F4BD45-60EC-4376-8CD1-D24D8BCD655E}")]
    sealed class VisualAlarmBannerElemDelegate : AlarmTablularElemDelegate
    {
        #region constructor

        public VisualAlarmBannerElemDelegate()
        {
            // Parameterless constructor * Do not remove! *
        }
        #endregion

        #region AlarmTablularElemDelegate Members

        /// <summary>
        /// Interface <see cref="AlarmTablularElemDelegate"/>
        /// </summary>
        internal override int DefaultElementHeight
        {
            get 
            { 
                // A single-row height for the banner. The width and the default columns come from
                // the base class.
                return 25;
            }
        }

        #endregion
    }
}
