// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor7 : ISingleLineIECTextEditor6
    {

        string CueText { get; set; }

        bool CueEvenIfFocused { get; set; }
    }
}
