// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public class FixedChoiceTreeTableViewEditor
    {
        public FixedChoiceTreeTableViewEditor(object vs)
        {
        }
    }
}
