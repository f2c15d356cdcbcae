// Stand-in for the UtilityUI library: a numeric up-down box that knows the name of the parameter
// it edits.
using System.Windows.Forms;

namespace UtilityUI.Controls
{
    public class NumericUpDownExtended : NumericUpDown
    {
        public string ParameterName { get; private set; }

        public void SetParameterName(string parameterName)
        {
            ParameterName = parameterName;
        }
    }
}
