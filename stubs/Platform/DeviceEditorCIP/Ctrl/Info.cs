// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class Info
    {
        public Info()
        {
        }
        public void ShowDialog()
        {
            throw new NotImplementedException();
        }

        public void SetForm(object arg0)
        {
            throw new NotImplementedException();
        }
    }
}
