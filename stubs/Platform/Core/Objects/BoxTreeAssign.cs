// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class BoxTreeAssign
    {
        public BoxTreeAssign()
        {
        }
        public long Id { get; set; }

        public PELTELOR.ElreVia.NWLObject.IBoxTreeBox RValue { get; set; }

        public PELTELOR.ElreVia.NWLObject.IOutputs Outputs { get; set; }

        public void SetInputTree(int arg0, PELTELOR.ElreVia.Core.Objects.BoxTreeOperand toLeft)
        {
            throw new System.NotImplementedException();
        }
    }
}
