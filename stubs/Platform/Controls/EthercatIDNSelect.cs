// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls
{
    public class EthercatIDNSelect
    {
        public EthercatIDNSelect()
        {
        }
        public void GetFormData(object[] newItem)
        {
            throw new NotImplementedException();
        }

        public int GetNumberSelected()
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog(object arg0)
        {
            throw new NotImplementedException();
        }

        public void LoadXMLFile(object xmlHelper, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void SetFormData(object entry, object nbrChannels)
        {
            throw new NotImplementedException();
        }
    }
}
