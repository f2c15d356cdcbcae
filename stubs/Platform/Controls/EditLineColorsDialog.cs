// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls
{
    /// <summary>
    /// Each method of this stub throws NotImplementedException.
    /// </summary>
    public class EditLineColorsDialog
    {
        public EditLineColorsDialog()
        {
        }
        public LDictionary<TypeClass, Color> GetDefinedColors()
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog(object frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(LDictionary<TypeClass, Color> lineColors)
        {
            throw new NotImplementedException();
        }
    }
}
