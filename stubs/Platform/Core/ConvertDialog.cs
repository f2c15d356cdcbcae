// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// ShowDialog and Initialize throw NotImplementedException here, unlike the platform's.
    /// </summary>
    public class ConvertDialog
    {
        public ConvertDialog()
        {
        }
        public Guid FactoryGuid { get; set; }

        public bool Convert { get; set; }

        public DialogResult ShowDialog(IWinFormWrapper frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(string stPath, bool bEnable23Device)
        {
            throw new NotImplementedException();
        }
    }
}
