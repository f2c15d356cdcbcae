// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor8 : ISingleLineIECTextEditor7
    {

        bool ConsiderIntelliSenseOptions { get; set; }
    }
}
