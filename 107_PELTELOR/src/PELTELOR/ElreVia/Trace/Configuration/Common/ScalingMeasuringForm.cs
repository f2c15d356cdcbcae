using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
    /// <summary>
    /// The factors by which the current font scales the dialogs: a form that is never shown holds
    /// a text box of 100x20 pixels at 96 dpi and scales it by its font; the ratio of its size is
    /// measured once.
    /// </summary>
    internal sealed class ScalingMeasuringForm : Form
    {
        static SizeF s_scalingFactors;
        static bool s_bScalingFactorsDetermined;
        private readonly TextBox _tbDummy = new TextBox();

        private ScalingMeasuringForm()
        {
            SuspendLayout();
            _tbDummy.Size = new Size(100, 20);
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_tbDummy);
            ResumeLayout(false);
            PerformLayout();
        }

        internal static SizeF ScalingFactors
        {
            get
            {
                if (!s_bScalingFactorsDetermined)
                {
                    using (ScalingMeasuringForm frm = new ScalingMeasuringForm())
                        s_scalingFactors = new SizeF(frm._tbDummy.Width / 100.0f, frm._tbDummy.Height / 20.0f);
                    s_bScalingFactorsDetermined = true;
                }
                return s_scalingFactors;
            }
        }
    }
}
