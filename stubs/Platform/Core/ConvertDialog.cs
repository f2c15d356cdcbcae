// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ConvertDialog
    {
        public ConvertDialog()
        {
        }
        public System.Guid FactoryGuid { get; set; }

        public bool Convert { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.Core.Views.IWinFormWrapper frameForm)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(string stPath, bool bEnable23Device)
        {
            throw new System.NotImplementedException();
        }
    }
}
