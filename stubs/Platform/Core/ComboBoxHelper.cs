// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ComboBoxHelper
    {
        public static void SetDropdownWithAutoAdjustment(System.Windows.Forms.ComboBox combobox, bool dropDownWidthAsPreferredWidth)
        {
            throw new System.NotImplementedException();
        }
    }
}
