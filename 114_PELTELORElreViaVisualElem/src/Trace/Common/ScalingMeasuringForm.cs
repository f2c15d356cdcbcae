using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    /// <summary>
    /// This class provides accessor for a scaling factor depending on font size.
    /// It uses the pixel ratio of a dummy with fixed width and height.
    /// so that the measured factor is available device-independent under current font configuration.
    /// </summary>
    internal sealed partial class ScalingMeasuringForm : Form
    {
        static SizeF _scalingFactors;
        static bool _bScalingFactorsDetermined = false;
        private TextBox _tbDummyForScaleWithFixedSize100x20Under96dpi;

        private ScalingMeasuringForm()
        {
            InitializeComponent();
        }

        internal static SizeF ScalingFactors
        {
            get
            {
                if (!_bScalingFactorsDetermined)
                {
                    // Never shown; created only to be measured.
                    using (ScalingMeasuringForm frm = new ScalingMeasuringForm()) 
                    {
                        // Designed at 100x20 under 96 dpi and already resized by font autoscaling,
                        // so a width of 125 gives 1.25.
                        float w = frm._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Width / 100.0f;
                        float h = frm._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Height / 20.0f;
                        _scalingFactors = new SizeF(w, h);
                    }
                    // Measured once; later font or display changes are not picked up.
                    _bScalingFactorsDetermined = true;
                }
                return _scalingFactors;
            }
        }
    }
}
