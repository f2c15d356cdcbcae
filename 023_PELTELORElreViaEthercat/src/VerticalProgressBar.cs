/*
 * A ProgressBar whose native window is created with one extra style bit.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
    public class VerticalProgressBar : ProgressBar
    {

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams params1 = base.CreateParams;
                // The bit is ORed into the base style before the handle exists, so the inherited
                // style bits are kept.
                params1.Style |= 0x04;
                return params1;
            }
        }
    }
}
