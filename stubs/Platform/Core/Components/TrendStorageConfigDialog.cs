// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.Core.Components
{
    public class TrendStorageConfigDialog
    {
        public TrendStorageConfigDialog(ITrendRecordingObject2 trendRecordingObject)
        {
        }
        public DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException();
        }
    }
}
