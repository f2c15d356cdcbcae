using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    /// <summary>
    /// Visualization element delegate for <code>VisualAlarmTableElem</code>.
    /// </summary>
    [TypeGuid("{0B9363A7-9A1A-4838-B320-C4948A5839D2}")]
    sealed class VisualAlarmTableElemDelegate : AlarmTablularElemDelegate
    {
        #region constructor

        public VisualAlarmTableElemDelegate()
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
                // A taller default height, so the table shows several rows. The width and the
                // default columns come from the base class.
                return 130;
            }
        }

        #endregion
    }
}
