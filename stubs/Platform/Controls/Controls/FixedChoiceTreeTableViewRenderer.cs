// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class FixedChoiceTreeTableViewRenderer
    {
        public FixedChoiceTreeTableViewRenderer(object vs)
        {
        }
        public virtual int GetPreferredWidth(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) { throw new System.NotImplementedException(); }

        public string ConvertToString(object arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
