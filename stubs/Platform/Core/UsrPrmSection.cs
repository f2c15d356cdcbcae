// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UsrPrmSection
    {
        public UsrPrmSection(PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel arg0, PELTELOR.ElreVia.DeviceEditor.SercosParameter arg1, PELTELOR.ElreVia.Core.UsrPrmSection parent)
        {
        }
        public PELTELOR.ElreVia.DeviceObject.ISection Section { get; set; }

        public int GetIndex(PELTELOR.ElreVia.Core.UsrPrmSection section)
        {
            throw new System.NotImplementedException();
        }
    }
}
