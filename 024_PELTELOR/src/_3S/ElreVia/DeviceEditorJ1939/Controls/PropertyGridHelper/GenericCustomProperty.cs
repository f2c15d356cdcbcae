/*
 * Value-type property whose Convert adds an optional range check after the base conversion; until
 * SetRange is called, every converted value passes.
 */
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// A property of a value type, optionally kept within a range.
    /// </summary>
    public class GenericCustomProperty : CustomProperty
    {
        private bool _bRange;
        private double _dMin;
        private double _dMax;

        public GenericCustomProperty(uint uiKey, string stName, string stDescription, string stCategory, object value, Type type)
            : base(uiKey, stName, stDescription, stCategory, value, type)
        {
        }

        /// <summary>
        /// Values outside the range are refused.
        /// </summary>
        public void SetRange(int nMin, int nMax)
        {
            // Each call replaces the earlier bounds.
            _bRange = true;
            _dMin = nMin;
            _dMax = nMax;
        }

        protected override object Convert(object value)
        {
            object converted = base.Convert(value);
            // A null result skips the check.
            if (_bRange && converted != null)
            {
                double dValue = System.Convert.ToDouble(converted, CultureInfo.InvariantCulture);
                // The bounds are inclusive: after SetRange(0, 255), 255 passes and 256 throws with
                // the message "0..255".
                if (dValue < _dMin || dValue > _dMax)
                    throw new ArgumentOutOfRangeException("value", string.Format(CultureInfo.InvariantCulture, "{0}..{1}", _dMin, _dMax));
            }
            return converted;
        }
    }
}
