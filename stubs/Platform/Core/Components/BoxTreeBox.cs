// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Components
{
    public class BoxTreeBox
    {
        public BoxTreeBox()
        {
        }
        public PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; set; }

        public string BoxType { get; set; }

        public void AppendInputItem(BoxTreeOperand param2)
        {
            throw new NotImplementedException();
        }
        public Operator CallType { get; set; }
    }
}
