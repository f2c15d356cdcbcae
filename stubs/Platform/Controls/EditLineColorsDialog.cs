// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class EditLineColorsDialog
    {
        public EditLineColorsDialog()
        {
        }
        public PELTELOR.ElreVia.Utilities.LDictionary<PELTELOR.ElreVia.Core.LanguageModel.TypeClass, System.Drawing.Color> GetDefinedColors()
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog(object frameForm)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.Utilities.LDictionary<PELTELOR.ElreVia.Core.LanguageModel.TypeClass, System.Drawing.Color> lineColors)
        {
            throw new System.NotImplementedException();
        }
    }
}
