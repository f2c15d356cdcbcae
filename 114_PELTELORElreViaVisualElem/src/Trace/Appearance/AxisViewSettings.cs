using PELTELOR.ElreVia.TraceObject;
namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// View settings of an axis: scale mode and value range.
    /// </summary>
    internal class AxisViewSettings
    {
        /// <summary>
        /// Plain mutable fields; the copy constructor exists so a copy can be changed without
        /// affecting the source.
        /// </summary>
        public EAxisScaleMode mode;
        public double         dTMin;
        public double         dTMax;
        /// <summary>
        /// The range is stored next to min and max; which of them applies depends on the scale
        /// mode.
        /// </summary>
        public double         dTRange;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="m">
        /// The axis scale mode.
        /// </param>
        /// <param name="dTMin_">
        /// The minimum value.
        /// </param>
        /// <param name="dTMax_">
        /// The maximum value.
        /// </param>
        /// <param name="dTRange_">
        /// The range.
        /// </param>
        public AxisViewSettings(EAxisScaleMode m, double dTMin_, double dTMax_, double dTRange_)
        {
            mode    = m;
            dTMin   = dTMin_;
            dTMax   = dTMax_;
            dTRange = dTRange_;
        }


        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="avs">
        /// The axis view settings to copy.
        /// </param>
        public AxisViewSettings(AxisViewSettings avs)
            : this(avs.mode, avs.dTMin, avs.dTMax, avs.dTRange)
        {
        }
    }
}
