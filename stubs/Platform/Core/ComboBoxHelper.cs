// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class ComboBoxHelper
    {
        public static void SetDropdownWithAutoAdjustment(ComboBox combobox, bool dropDownWidthAsPreferredWidth)
        {
            throw new NotImplementedException();
        }
    }
}
