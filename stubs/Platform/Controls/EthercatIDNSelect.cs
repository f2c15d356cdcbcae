// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class EthercatIDNSelect
    {
        public EthercatIDNSelect()
        {
        }
        public void GetFormData(object[] newItem)
        {
            throw new System.NotImplementedException();
        }

        public int GetNumberSelected()
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public void LoadXMLFile(object xmlHelper, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void SetFormData(object entry, object nbrChannels)
        {
            throw new System.NotImplementedException();
        }
    }
}
