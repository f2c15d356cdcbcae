// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class BoxTreeAssign
    {
        public BoxTreeAssign()
        {
        }
        public long Id { get; set; }

        public IBoxTreeBox RValue { get; set; }

        public PELTELOR.ElreVia.NWLObject.IOutputs Outputs { get; set; }

        public void SetInputTree(int arg0, BoxTreeOperand toLeft)
        {
            throw new NotImplementedException();
        }
    }
}
